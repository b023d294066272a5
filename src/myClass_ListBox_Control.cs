/*
 * Handles file drag-and-drop onto a list box. DragEnter allows a copy only for file drops.
 * DragDrop adds the full path of each dropped existing .pdf file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace PDF_OCR
{
    /// <summary>
    /// リストボックスのドラッグ＆ドロップ操作
    /// </summary>
    public class myClass_ListBox_Control
    {
        //ドラッグ中　ファイルならコピー
        public void DragEnter(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
        }

        //ドロップ　PDFファイルのパスのみリストへ追加
        public void DragDrop(ListBox listBox, DragEventArgs e)
        {
            // A drop that is not a file list comes back null from the cast and is ignored.
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files == null) { return; }
            foreach (string file in files)
            {
                // The extension check ignores case, so "A.PDF" is accepted. File.Exists is false
                // for folders. Duplicates are not filtered.
                if (File.Exists(file) && string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    listBox.Items.Add(Path.GetFullPath(file));
                }
            }
        }
    }
}
