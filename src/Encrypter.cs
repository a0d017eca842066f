namespace DSS.App.FileDownloader
{
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using DSS.DssFormat;
    using DSSLogger;

    /// <summary>
    /// ディクテーションファイルを暗号化するクラスです。
    /// </summary>
    public class Encrypter
    {
        /// <summary>
        /// DSS Pro の暗号化フォーマット。
        /// </summary>
        public enum DssProEncryptionFormat
        {
            /// <summary>
            /// 標準の暗号化。
            /// </summary>
            Standard,

            /// <summary>
            /// 高強度の暗号化。
            /// </summary>
            High
        }

        /// <summary>
        /// The export that encrypts a file; strings are marshalled as UTF-16 to match the
        /// wide-character signature, the enums as their int values.
        /// </summary>
        [DllImport("DssFormat.dll", EntryPoint = "DssEncryptFileW", CharSet = CharSet.Unicode)]
        internal static extern DssHeaderResult DssEncryptFileW([In, MarshalAs(UnmanagedType.LPWStr)] string source, [In, MarshalAs(UnmanagedType.LPWStr)] string dest, DssFileFormat fileFormat, [In, MarshalAs(UnmanagedType.LPWStr)] string password, DssProEncryptionFormat encryptionFormat);

        /// <summary>
        /// ファイルを暗号化します。
        /// </summary>
        /// <param name="sourceFilePath">暗号化元ファイルパス。</param>
        /// <param name="destinationFilePath">暗号化先ファイルパス（拡張子は暗号化後のものに変わります）。</param>
        /// <param name="fileFormat">ファイルフォーマット。</param>
        /// <param name="password">暗号化パスワード。</param>
        /// <param name="encryptionFormat">暗号化フォーマット。</param>
        /// <returns>暗号化したファイルパス。失敗時は空文字。</returns>
        public string Encrypt(string sourceFilePath, string destinationFilePath, DssFileFormat fileFormat, string password, DssProEncryptionFormat encryptionFormat)
        {
            string encryptedFilePath = DictationFile.ConvertFilePath(destinationFilePath, fileFormat, true);
            if (string.IsNullOrEmpty(encryptedFilePath))
            {
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "format=[{0}]", fileFormat.ToString());
                return string.Empty;
            }

            DssHeaderResult result = DssEncryptFileW(sourceFilePath, encryptedFilePath, fileFormat, password, encryptionFormat);
            if (result != DssHeaderResult.Success)
            {
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "result=[{0}]", result.ToString());
                return string.Empty;
            }

            // The encrypted file keeps the source's last write time, the recording time of a file
            // without a header (DictationFile's duplicate check).
            File.SetLastWriteTime(encryptedFilePath, File.GetLastWriteTime(sourceFilePath));

            return encryptedFilePath;
        }
    }
}
