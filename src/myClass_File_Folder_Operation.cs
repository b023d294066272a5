/*
 * Wraps two file chores: picking a folder through the WPF dialog, and writing text as Shift-JIS.
 */
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace PDF_OCR
{
    /// <summary>
    /// ファイル・フォルダ操作
    /// </summary>
    public class myClass_File_Folder_Operation
    {
        //フォルダー選択ダイアログ（キャンセル時は空文字）
        public string FolderSelectDialog()
        {
            OpenFolderDialog dialog = new OpenFolderDialog();
            if (dialog.ShowDialog() == true)
            {
                return dialog.FolderName;
            }
            return "";
        }

        //Shift-JISでテキスト出力（出力先フォルダが無ければ作成）
        public void DataOutput_Shift_jis(string filePath, bool append, StringBuilder text)
        {
            // .NET Core has no Shift-JIS until the code pages provider is registered, so this runs
            // before the encoding is looked up on every call.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (StreamWriter sw = new StreamWriter(filePath, append, Encoding.GetEncoding("shift_jis")))
            {
                sw.Write(text);
            }
        }
    }
}
