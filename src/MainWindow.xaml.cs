/*
 * Turns PDF files dropped onto the list box into text files using the Windows Japanese OCR engine,
 * for a window with its own move, minimize, maximize and close controls. A drop fills the list and
 * enables Start. btnStart_Click copies the list items as paths, shows a busy message and blocks
 * Start and further drops. It then calls pdf_convert_with_OCR without awaiting it, so the window
 * stays responsive. That method renders each page to an image, runs OCR, writes the text under the
 * chosen output folder, and finally replaces the list with a completion line plus one line per
 * failed file and allows drops again.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Windows.Data.Pdf;
using Windows.Globalization;
using Windows.Media.Ocr;
using Size = Windows.Foundation.Size;
using Windows.Storage;
using Windows.Storage.Streams;

namespace PDF_OCR
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The output folder defaults to the desktop; btnStart_Click does nothing while this
            // text is empty.
            txtMain.Text = Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            // Start becomes usable only after a drop, which is what sets IsEnabled back to true.
            btnStart.IsEnabled = false;
        }

        //ウィンドウ移動
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //最小化
        private void btnFormMinimaized_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        //最大化再表示
        private void btnFormMaximaized_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Normal;
            }
            else
            {
                Application.Current.MainWindow.WindowState = WindowState.Maximized;
            }
        }

        //閉じる
        private void bntFormClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        //リストボックスクリア
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            listboxPDFfiles.Items.Clear();
        }

        //フォルダーを開くボタン
        private void btnFolderSelect_Click(object sender, RoutedEventArgs e)
        {
            myClass_File_Folder_Operation mcffo = new myClass_File_Folder_Operation();
            txtMain.Text = mcffo.FolderSelectDialog();
        }
        //ドラックドロップ　リストボックスイベント
        private void listboxPDFfiles_DragEnter(object sender, DragEventArgs e)
        {
            myClass_ListBox_Control myClass_ListBox_Control = new myClass_ListBox_Control();
            myClass_ListBox_Control.DragEnter(e);
        }

        private void listboxPDFfiles_Drop(object sender, DragEventArgs e)
        {
            // Start is disabled before the first drop and after a run, when the list holds only
            // status messages. Clearing it here keeps them from being read as file paths.
            if (btnStart.IsEnabled == false)
            {
                listboxPDFfiles.Items.Clear();
            }
            myClass_ListBox_Control myClass_ListBox_Control = new myClass_ListBox_Control();
            myClass_ListBox_Control.DragDrop(listboxPDFfiles, e);
            // Enabled whatever the drop added; btnStart_Click still returns early on an empty
            // list.
            btnStart.IsEnabled = true;

        }



        /// <summary>
        /// OCRで変換のワーキング処理
        /// </summary>
        private async void pdf_convert_with_OCR(List<string> filelist, string outputFolderPath)
        {
            // Failures are collected here per file and shown in the list only after every file has
            // been tried.
            List<string> errorList = new List<string>();
            // Files are converted one after another, each awaited in turn, so only one PDF is
            // rendered and recognized at a time.
            foreach (string file in filelist)
            {
                // Any exception for a file, such as a bad path, an unreadable PDF or the missing
                // OCR language below, is caught so the remaining files still run.
                try
                {

                    //  PDFドキュメントを読み込み
                    List<BitmapSource> imgList = new List<BitmapSource>();
                    var pdfFile = await StorageFile.GetFileFromPathAsync( file);
                    PdfDocument pdf = await PdfDocument.LoadFromFileAsync(pdfFile);
                    // If no document is returned, the file is skipped with neither output nor an
                    // entry in errorList.
                    if (pdf != null)
                    {
                        // ページ数分、画像化処理実施
                        for (uint pageNumber = 0; pageNumber < pdf.PageCount; pageNumber++)
                        {
                            // PDFファイルを1ページ読み込みます.
                            using (var page = pdf.GetPage(pageNumber))
                            using (var memoryStream = new Windows.Storage.Streams.InMemoryRandomAccessStream())
                            {
                                // PdfPage:PDFドキュメントのページ　⇒　MemoryStreamに出力　
                                PdfPageRenderOptions pdfOp = new PdfPageRenderOptions();
                                // Output width scales the ArtBox width by 300/180, e.g. an ArtBox
                                // 612 wide gives Math.Round(612 / 180 * 300) = 1020 pixels.
                                pdfOp.DestinationWidth = (uint)Math.Round((page.Dimensions.ArtBox.Width) / 180 * 300);
                                await page.RenderToStreamAsync(memoryStream, pdfOp);
                                // Every page of the file is rendered into imgList before any OCR
                                // starts, so a long PDF holds all its page bitmaps in memory at
                                // once.
                                var bmp = new WriteableBitmap(BitmapFrame.Create(memoryStream.AsStream()));
                                imgList.Add(bmp);
                            }
                        }

                        // PDFから画像化されたファイルからOCR処理実施のためにリストへ追加処理
                        StringBuilder wString = new StringBuilder();

                        // Each WPF bitmap is re-encoded as PNG so a WinRT BitmapDecoder can
                        // produce the SoftwareBitmap that OcrEngine.RecognizeAsync takes.
                        foreach (var img in imgList)
                        {
                            var encoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                            encoder.Frames.Add(BitmapFrame.Create(img));
                            MemoryStream ms = new MemoryStream();
                            encoder.Save(ms);
                            var ras = ms.AsRandomAccessStream();
                            var decoder = await Windows.Graphics.Imaging.BitmapDecoder.CreateAsync(ras);

                            //OCRのエンジンへ渡し
                            var bitmap = await decoder.GetSoftwareBitmapAsync();
                            // The streams are released only after GetSoftwareBitmapAsync, because
                            // the decoder reads from them until then.
                            ras.Dispose();
                            ms.Close();
                            //OCRのエンジン作成
                            var language = new Windows.Globalization.Language("ja-JP");
                            // A new engine is created for every page; a missing Japanese language
                            // fails on the first page and aborts that whole file.
                            var engine = OcrEngine.TryCreateFromLanguage(language);
                            // 日本語のOCR言語が無い環境ではエンジンが作成されない
                            if (engine == null) { throw new InvalidOperationException("日本語のOCR言語がインストールされていません"); }
                            //　OCRの呼び出し　
                            var result = await engine.RecognizeAsync(bitmap);
                            // Each recognized line gets its own newline, and nothing marks where
                            // one page ends and the next begins.
                            foreach (var n in result.Lines)
                            {
                                wString.AppendLine(n.Text);
                            }
                        }

                        //ファイルへの出力
                        //file から親フォルダの名称や、ファイル名（拡張子無し）を取得して、ファイル作成
                        //出力先
                        //  outputFolderPath + "テキスト変換済みファイル"+ 　親フォルダ　＋拡張子無しファイル名＋.txt

                        string parentFolderPath=Path.GetDirectoryName(file);
                        // For file C:\in\docs\a.pdf and output D:\out this gives
                        // D:\out\テキスト変換済みファイル\docs\a.txt, so same-named PDFs in folders with the
                        // same folder name map to one path.
                        string outputFilePath = $@"{outputFolderPath}\テキスト変換済みファイル\{Path.GetFileName( parentFolderPath)}\{Path.GetFileNameWithoutExtension(file)}.txt";
                        myClass_File_Folder_Operation mc=new myClass_File_Folder_Operation();
                        mc.DataOutput_Shift_jis(outputFilePath, true, wString);
                    }
                }
                catch (Exception ex)
                {
                    // 変換できないファイルは記録して次のファイルへ
                    errorList.Add($"変換失敗: {file} : {ex.Message}");
                }
            }
            //リストボックス内容初期化
            this.listboxPDFfiles.Items.Clear();
            // Start stays disabled here, so the next drop clears these status lines before adding
            // new paths.
            this.listboxPDFfiles.Items.Add("処理完了"); 
            foreach (string error in errorList) { this.listboxPDFfiles.Items.Add(error); }
            //画面禁止解除
            this.listboxPDFfiles.AllowDrop = true;
        }


        /// <summary>
        /// スタートボタン処理
        /// 処理中であることを明示
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // After a run the list holds status lines rather than being empty, but Start is
            // disabled then, so they are not read as files.
            if (listboxPDFfiles.Items.Count == 0) { return; }
            //保存先のフォルダが未設定であれば処理しない
            if (txtMain.Text == "") { return; }

            //リストへ格納
            List<string> list = new List<string>();

            foreach (var item in listboxPDFfiles.Items)
            {
                // Each item's ToString is taken as a file path; only paths from the drop belong
                // here at this point.
                list.Add(item.ToString());
            }
            //画面禁止
            this.listboxPDFfiles.Items.Clear();
            this.listboxPDFfiles.Items.Add("処理中です...少々お待ちください...");
            btnStart.IsEnabled = false;
            // 処理中はドロップを受け付けない（完了時のクリアで消えないように）
            this.listboxPDFfiles.AllowDrop = false;

             // Not awaited: this handler returns at the first await inside pdf_convert_with_OCR,
             // and the list is updated when that method finishes.
             pdf_convert_with_OCR(list, txtMain.Text);   

        }
    }
}
