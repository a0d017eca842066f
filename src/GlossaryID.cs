/*
 * Constant IDs passed to Glossary.GetString and GetStringWithTrimAmpersand to fetch localized UI
 * text. Each value must equal the ID of the matching entry in the glossary data, or the wrong or a
 * missing string is shown.
 */
namespace DSS.App.FileDownloader
{
    /// <summary>
    /// Glossary.xml の文字列 ID。
    /// </summary>
    public static class GlossaryID
    {
        public const int FolderSetting = 3301;
        public const int FolderAutomation = 3302;

        /// <summary>
        /// Property captions and their descriptions come in pairs of adjacent IDs, and
        /// PropertyBase's displayed property names draw from them.
        /// </summary>
        public const int Enabled = 3420;
        public const int Name = 3421;
        public const int NameDescription = 3422;
        public const int SameAsDeviceName = 3423;
        public const int SameAsDeviceNameDescription = 3424;
        public const int FolderPath = 3425;
        public const int FolderPathDescription = 3426;
        public const int Encryption = 3427;
        public const int EncryptionDescription = 3428;
        public const int EncryptionPassword = 3429;
        public const int EncryptionPasswordDescription = 3430;
        public const int AutoDownload = 3431;
        public const int AutoDownloadDescription = 3432;
        public const int FormatConversion = 3433;
        public const int FormatConversionDescription = 3434;

        public const int SelectFolder = 3440;
        public const int DefalutFolder = 3441;
        public const int GetFolderFailed = 3442;
        /// <summary>
        /// The group from Yes onward serves shared choices and the folder-name errors that
        /// FolderNameAndPathChecker reports.
        /// </summary>
        public const int Yes = 3460;
        public const int No = 3461;
        public const int FolderNameEmpty = 3462;
        public const int FolderNameInvalid = 3463;
        public const int FolderNameExists = 3464;

        /// <summary>
        /// This group supplies the captions, encryption choices and buttons of the password dialog,
        /// along with the decryption failure message.
        /// </summary>
        public const int DecryptionFailed = 80040;
        public const int FileNameLabel = 80041;
        public const int EncryptionStandard = 80042;
        public const int EncryptionHigh = 80043;
        public const int OK = 80044;
        public const int Cancel = 80045;
    }
}
