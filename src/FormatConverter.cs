/*
 * Converts one dictation file into the target format and attribute configured on its destination
 * folder, by calling a native conversion export. A caller builds it with the file, its source
 * path, any decryption password and an output folder, then checks IsConvertPossible before calling
 * StartConvert. Both methods read the target settings from file.DestinationFolder at call time,
 * not from the constructor.
 */
namespace DSS.App.FileDownloader
{
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using DSS.DssFormat;
    using DSSLogger;

    /// <summary>
    /// ディクテーションファイルをコピー先フォルダの指定フォーマットに変換するクラスです。
    /// </summary>
    public class FormatConverter
    {
        /// <summary>
        /// 変換対象のディクテーションファイル。
        /// </summary>
        private DictationFile file;

        /// <summary>
        /// 変換元ファイルパス。
        /// </summary>
        private string sourceFilePath;

        /// <summary>
        /// 復号パスワード（暗号化されていない場合は空文字）。
        /// </summary>
        private string decryptionPassword;

        /// <summary>
        /// 出力先フォルダ。
        /// </summary>
        private string outputFolder;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        /// <param name="file">変換対象のディクテーションファイル。</param>
        /// <param name="sourceFilePath">変換元ファイルパス。</param>
        /// <param name="decryptionPassword">復号パスワード。</param>
        /// <param name="outputFolder">出力先フォルダ。</param>
        public FormatConverter(DictationFile file, string sourceFilePath, string decryptionPassword, string outputFolder)
        {
            this.file = file;
            this.sourceFilePath = sourceFilePath;
            this.decryptionPassword = decryptionPassword;
            this.outputFolder = outputFolder;
        }

        /// <summary>
        /// The export that converts a file; strings are marshalled as UTF-16, the enums as their
        /// int values.
        /// </summary>
        [DllImport("DssFormat.dll", EntryPoint = "DssConvertFileW", CharSet = CharSet.Unicode)]
        internal static extern DssHeaderResult DssConvertFileW([In, MarshalAs(UnmanagedType.LPWStr)] string source, [In, MarshalAs(UnmanagedType.LPWStr)] string dest, [In, MarshalAs(UnmanagedType.LPWStr)] string password, DssFileFormat targetFormat, DictationFile.FormatAttribute formatAttribute);

        /// <summary>
        /// 変換できるかどうかを取得します。
        /// </summary>
        /// <returns>変換元フォーマットが分かり、変換先のフォーマットと属性が対応する場合はtrue。</returns>
        public bool IsConvertPossible()
        {
            // All three conditions must hold: the source format is known, a target format is set,
            // and the folder's attribute maps back to that same target format. This catches an
            // attribute that belongs to a different format.
            DictationTrayFolder folder = this.file.DestinationFolder;
            return (this.file.FileFormat != DssFileFormat.Invalid) &&
                (folder.TargetFormat != DssFileFormat.Invalid) &&
                (AudioFormatInformationConverter.GetFileFormat(AudioFormatInformationConverter.GetFileFormatString(folder.TargetFormatAttribute)) == folder.TargetFormat);
        }

        /// <summary>
        /// 変換を行います。
        /// </summary>
        /// <returns>変換したファイルパス。失敗時は空文字。</returns>
        public string StartConvert()
        {
            DictationFile.FormatAttribute attribute = this.file.DestinationFolder.TargetFormatAttribute;
            DssFileFormat targetFormat = this.file.DestinationFolder.TargetFormat;
            // The output keeps the source file name and is placed in outputFolder, then
            // DictationFile.ConvertFilePath adjusts it for the target format.
            string outputFilePath = Path.Combine(this.outputFolder, Path.GetFileName(this.sourceFilePath));
            outputFilePath = DictationFile.ConvertFilePath(outputFilePath, targetFormat, false);

            // A null password is sent as an empty string, so the native call never receives a null
            // pointer.
            DssHeaderResult result = DssConvertFileW(this.sourceFilePath, outputFilePath, this.decryptionPassword ?? string.Empty, targetFormat, attribute);
            if (result != DssHeaderResult.Success)
            {
                // The failure is logged with the result code, and an empty path is returned, so
                // callers must test for an empty string rather than null.
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "result=[{0}]", result.ToString());
                return string.Empty;
            }

            return outputFilePath;
        }
    }
}
