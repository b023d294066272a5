/*
 * Draws a fading dark ripple over the button on every left press. The press handler builds a
 * radius clock and a fading brush and hands them to a private adorner, which paints a clipped
 * circle. When the clock completes, the adorner is removed from the adorner layer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PDF_OCR
{
    /// <summary>
    /// 押した位置から波紋が広がるボタン
    /// </summary>
    public class RippleButton : Button
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The base call comes first, so normal press and click handling happens whether or not
            // a ripple can be drawn.
            base.OnMouseLeftButtonDown(e);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            // Without an adorner layer above the button there is nowhere to draw, so the press is
            // handled but no ripple appears.
            if (layer == null) { return; }

            //ボタン全体を覆う半径まで広げながら消す
            Duration duration = new Duration(TimeSpan.FromMilliseconds(500));
            // The diagonal reaches every corner from any press point inside the button; for
            // example, a 300 by 400 button gives a radius of 500.
            double radius = Math.Sqrt(ActualWidth * ActualWidth + ActualHeight * ActualHeight);
            AnimationClock radiusClock = new DoubleAnimation(0, radius, duration).CreateClock();
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(96, 0, 0, 0));
            brush.BeginAnimation(Brush.OpacityProperty, new DoubleAnimation(1, 0, duration));

            RippleAdorner adorner = new RippleAdorner(this, e.GetPosition(this), radiusClock, brush);
            // Each lambda captures its own adorner, so overlapping presses each remove only their
            // own ripple.
            radiusClock.Completed += (s, args) => layer.Remove(adorner);
            layer.Add(adorner);
        }

        //ボタンの上に波紋を描く（ボタンの範囲内）
        private class RippleAdorner : Adorner
        {
            private readonly Point center;
            private readonly AnimationClock radiusClock;
            private readonly Brush brush;

            public RippleAdorner(UIElement adornedElement, Point center, AnimationClock radiusClock, Brush brush)
                : base(adornedElement)
            {
                this.center = center;
                this.radiusClock = radiusClock;
                this.brush = brush;
                // Turning off hit testing stops the ripple from catching mouse input meant for the
                // button.
                IsHitTestVisible = false;
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                drawingContext.PushClip(new RectangleGeometry(new Rect(AdornedElement.RenderSize)));
                // Passing the clock as both radii makes the circle grow as the clock ticks,
                // without further render calls.
                drawingContext.DrawEllipse(brush, null, center, null, 0, radiusClock, 0, radiusClock);
                drawingContext.Pop();
            }
        }
    }
}
