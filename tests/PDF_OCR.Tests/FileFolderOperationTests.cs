/*
 * Checks that DataOutput_Shift_jis creates missing nested folders and appends successive writes in
 * Shift-JIS.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace PDF_OCR.Tests
{
    public class FileFolderOperationTests
    {
        //開始の出力：まだ無いフォルダへ、Shift-JISで追記
        [Fact]
        public void DataOutput_Shift_jis_CreatesFoldersAndAppendsShiftJisText()
        {
            // A GUID-named temp root keeps runs apart, and the finally block deletes all of it.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string filePath = Path.Combine(root, "テキスト変換済みファイル", "親", "doc.txt");
            try
            {
                myClass_File_Folder_Operation mc = new myClass_File_Folder_Operation();
                mc.DataOutput_Shift_jis(filePath, true, new StringBuilder("処理"));
                mc.DataOutput_Shift_jis(filePath, true, new StringBuilder("完了"));

                // 処理完了 in Shift-JIS
                byte[] expected = { 0x8F, 0x88, 0x97, 0x9D, 0x8A, 0xAE, 0x97, 0xB9 };
                // The exact byte match checks the encoding, and shows that the second write
                // followed the first instead of replacing it.
                Assert.Equal(expected, File.ReadAllBytes(filePath));
            }
            finally
            {
                if (Directory.Exists(root)) { Directory.Delete(root, true); }
            }
        }
    }
}
