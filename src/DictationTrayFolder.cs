/*
 * Holds one folder's settings as read from its node in the settings file, and moves edited values
 * between a property-grid object and that node. CreateInstance picks the concrete class from the
 * node's type, and the node-backed constructor copies every node value into fields through
 * ReadFolderInfo. UpdateFromProperty writes grid values into the node and then re-reads them, so
 * the fields mirror the node afterwards. Saving to disk is left to ConfigXml.Save. The property
 * setters change only the fields, never the node.
 */
using System;
using DSS.DssFormat;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ダウンロード先となるフォルダ。設定ファイルの１フォルダ分の設定を持つ。
    /// </summary>
    public class DictationTrayFolder : DictationFolder
    {
        /// <summary>
        /// Only the node-backed constructor sets these two fields; after the type-and-path
        /// constructor they stay null, so ReadFolderInfo and UpdateFromProperty cannot be used on
        /// such an instance.
        /// </summary>
        private ConfigXml configXml;
        private FolderInfoXml folderInfo;

        private bool enablesFolder;
        /// <summary>
        /// This defaults to an empty string so that folders built without a settings node do not
        /// expose null.
        /// </summary>
        private string aliasFolderName = string.Empty;
        private bool enablesFolderNameSynchronized;
        private bool enablesEncryption;
        private string encryptionPassword = string.Empty;
        /// <summary>
        /// Standard is the default for folders not read from a settings node.
        /// </summary>
        private Encrypter.DssProEncryptionFormat encryptionFormat = Encrypter.DssProEncryptionFormat.Standard;
        private bool enablesAutoDownload;
        private bool enablesFormatConvert;
        private DssFileFormat targetFormat;
        private DictationFile.FormatAttribute targetFormatAttribute;
        private bool deletesOriginalFileInFormatConversion;

        #region プロパティ

        /// <summary>フォルダの有効・無効。</summary>
        public bool EnablesFolder
        {
            get { return enablesFolder; }
            set { enablesFolder = value; }
        }

        /// <summary>フォルダ名。</summary>
        public string AliasFolderName
        {
            get { return aliasFolderName; }
            set { aliasFolderName = value; }
        }

        /// <summary>デバイス側のフォルダ名に追随するか。</summary>
        public bool EnablesFolderNameSynchronized
        {
            get { return enablesFolderNameSynchronized; }
            set { enablesFolderNameSynchronized = value; }
        }

        /// <summary>暗号化の有効・無効。</summary>
        public bool EnablesEncryption
        {
            get { return enablesEncryption; }
            set { enablesEncryption = value; }
        }

        /// <summary>暗号化のパスワード（平文）。</summary>
        public string EncryptionPassword
        {
            get { return encryptionPassword; }
            set { encryptionPassword = value; }
        }

        /// <summary>暗号化フォーマット。</summary>
        public Encrypter.DssProEncryptionFormat EncryptionFormat
        {
            get { return encryptionFormat; }
            set { encryptionFormat = value; }
        }

        /// <summary>自動ダウンロードの有効・無効。</summary>
        public bool EnablesAutoDownload
        {
            get { return enablesAutoDownload; }
            set { enablesAutoDownload = value; }
        }

        /// <summary>フォーマット変換の有効・無効。</summary>
        public bool EnablesFormatConvert
        {
            get { return enablesFormatConvert; }
            set { enablesFormatConvert = value; }
        }

        /// <summary>変換先フォーマット。</summary>
        public DssFileFormat TargetFormat
        {
            get { return targetFormat; }
            set { targetFormat = value; }
        }

        /// <summary>変換先のフォーマット属性。</summary>
        public DictationFile.FormatAttribute TargetFormatAttribute
        {
            get { return targetFormatAttribute; }
            set { targetFormatAttribute = value; }
        }

        /// <summary>フォーマット変換後に元ファイルを削除するか。</summary>
        public bool DeletesOriginalFileInFormatConversion
        {
            get { return deletesOriginalFileInFormatConversion; }
            set { deletesOriginalFileInFormatConversion = value; }
        }

        #endregion

        /// <summary>
        /// このフォルダを含む設定。
        /// </summary>
        protected ConfigXml ConfigXml
        {
            get { return configXml; }
        }

        /// <summary>
        /// このフォルダのノード。
        /// </summary>
        protected FolderInfoXml FolderInfo
        {
            get { return folderInfo; }
        }

        /// <summary>
        /// 設定ファイルのフォルダ ノードから初期化する。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        protected DictationTrayFolder(ConfigXml configXml, FolderInfoXml info)
            : base(info.Type, string.Empty)
        {
            // The base class starts with an empty path, and ReadFolderInfo fills it in from the
            // node.
            this.configXml = configXml;
            this.folderInfo = info;
            // This runs before any subclass constructor body, so subclasses see fields that are
            // already populated.
            ReadFolderInfo();
        }

        /// <summary>
        /// 設定ファイルによらずに初期化する。
        /// </summary>
        /// <param name="type">フォルダ種別</param>
        /// <param name="folderPath">フォルダのパス</param>
        protected DictationTrayFolder(FolderType type, string folderPath)
            : base(type, folderPath)
        {
        }

        /// <summary>
        /// フォルダ ノードの種別に合ったフォルダを作る。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        public static DictationTrayFolder CreateInstance(ConfigXml configXml, FolderInfoXml info)
        {
            // Folders A to G, along with any other unlisted type, fall through to DownloadFolder.
            switch (info.Type)
            {
                case FolderType.DownloadTray:
                    return new DownloadTray(configXml, info);
                case FolderType.CustomFolder:
                    return new CustomFolder(configXml, info);
                case FolderType.SubFolder:
                    return new SubFolder(configXml, info);
                default:
                    return new DownloadFolder(configXml, info);
            }
        }

        /// <summary>
        /// 編集されたプロパティの値をフォルダ ノードへ書き戻す。保存は呼び出し側が ConfigXml.Save() で行う。
        /// </summary>
        /// <param name="property">編集されたプロパティ</param>
        public virtual void UpdateFromProperty(DictationFolderProperty property)
        {
            // The grid holds Yes/No values, which YesNoToBool converts into the booleans the node
            // stores.
            folderInfo.Enabled = PropertyBase.YesNoToBool(property.Enabled);
            folderInfo.Name = property.NameDirect;
            folderInfo.SynchronizesName = PropertyBase.YesNoToBool(property.SynchronizeFolderName);
            // 変わっていなければ書かれたまま（[MyDocument] を含む形）を残す。
            if (property.PathDirect != FolderPath)
            {
                folderInfo.Path = property.PathDirect;
            }
            folderInfo.Encryption = PropertyBase.YesNoToBool(property.Encryption);
            folderInfo.Password = property.TruthPassword;
            folderInfo.EncryptionFormat = property.EncryptionFormat;
            folderInfo.AutoDownload = PropertyBase.YesNoToBool(property.AutoDownload);

            // The grid carries the target file format as a display string such as "DSS Pro"; it is
            // converted back to DssFileFormat below, and unknown text becomes Invalid.
            FormatConversionProperty formatConversion = property.FormatConversion;
            folderInfo.FormatConversion = PropertyBase.YesNoToBool(formatConversion.FormatConversionEnabled);
            // グリッドでは属性だけが変わるので、変換先フォーマットは属性から決める。
            folderInfo.TargetFormat = AudioFormatInformationConverter.GetFileFormat(formatConversion.TargetFormat);
            folderInfo.FormatAttribute = formatConversion.FormatAttributeValue;
            folderInfo.DeletesOriginal = PropertyBase.YesNoToBool(formatConversion.OriginalDeletion);

            // Re-reading the node refreshes every field and sets FolderPath to the expanded form
            // of whatever path the node now holds.
            ReadFolderInfo();
        }

        /// <summary>
        /// フォルダ ノードの値を読み込む。
        /// </summary>
        protected void ReadFolderInfo()
        {
            // The node keeps the path as written, placeholder included, while FolderPath receives
            // the expanded path; UpdateFromProperty relies on this difference to detect an edited
            // path.
            FolderPath = ConfigXmlBase.GetFolderPathWithMyDocumentReplacer(folderInfo.Path);
            enablesFolder = folderInfo.Enabled;
            aliasFolderName = folderInfo.Name;
            enablesFolderNameSynchronized = folderInfo.SynchronizesName;
            enablesEncryption = folderInfo.Encryption;
            encryptionPassword = folderInfo.Password;
            encryptionFormat = folderInfo.EncryptionFormat;
            enablesAutoDownload = folderInfo.AutoDownload;
            enablesFormatConvert = folderInfo.FormatConversion;
            targetFormat = folderInfo.TargetFormat;
            targetFormatAttribute = folderInfo.FormatAttribute;
            deletesOriginalFileInFormatConversion = folderInfo.DeletesOriginal;
        }
    }
}
