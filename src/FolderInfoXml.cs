/*
 * Reads and writes one folder's settings as child elements of a single node in the configuration
 * XmlDocument taken from ConfigXml. The constructor resolves that node from its XPath once and
 * throws if it is absent. Each setting property builds a child XPath from the stored folderXPath
 * and goes through the base helpers GetSingleNodeText, SetSingleNodeText and IsTrueFromSingleNode.
 * Enum settings are stored by member name, and the password is stored in the form Cryptogramer
 * produces. The folder type is derived from the node's own element name, not from a child element.
 */
using System;
using System.Xml;
using DSS.DssFormat;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 設定ファイル中の１フォルダ分のノードを読み書きするクラス。
    /// ConfigXml と同じ XmlDocument を扱うので、書いた値は ConfigXml.Save() で保存される。
    /// </summary>
    public class FolderInfoXml : ConfigXmlBase
    {
        #region 子要素の名前

        /// <summary>
        /// These names are joined onto the folder XPath by ChildXPath, so they must match the child
        /// element names in the configuration file exactly.
        /// </summary>
        private const string IDElement = "ID";
        private const string NameElement = "Name";
        private const string PathElement = "Path";
        private const string EnabledElement = "Enabled";
        private const string SynchronizeNameElement = "SynchronizeName";
        private const string EncryptionElement = "Encryption";
        private const string PasswordElement = "Password";
        private const string EncryptionFormatElement = "EncryptionFormat";
        private const string AutoDownloadElement = "AutoDownload";
        private const string FormatConversionElement = "FormatConversion";
        private const string TargetFormatElement = "TargetFormat";
        private const string FormatAttributeElement = "FormatAttribute";
        private const string DeleteOriginalElement = "DeleteOriginal";

        #endregion

        /// <summary>
        /// フォルダ ノードの XPath。
        /// </summary>
        private string folderXPath;

        /// <summary>
        /// フォルダ ノード。
        /// </summary>
        private XmlNode folderNode;

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="configXml">フォルダ ノードを含む設定</param>
        /// <param name="folderXPath">フォルダ ノードの XPath</param>
        public FolderInfoXml(ConfigXml configXml, string folderXPath)
        {
            // The document is shared, not loaded again, so writes through this object change the
            // same in-memory XmlDocument that ConfigXml holds.
            ConfigXmlDoc = configXml.ConfigXmlDoc;
            this.folderXPath = folderXPath;
            // The node is cached for Type and ParentID, but the settings properties select by
            // XPath again on each access.
            folderNode = ConfigXmlDoc.SelectSingleNode(folderXPath);
            if (folderNode == null)
            {
                // Failing here means a wrong XPath is caught when the object is built, not at the
                // first property access.
                throw new ArgumentException("Folder node is not found. XPath = " + folderXPath);
            }
        }

        /// <summary>
        /// フォルダ種別（ノード名のフォルダ種別見出しから）。
        /// </summary>
        public DictationFolder.FolderType Type
        {
            // The node's element name is the folder-type heading. For example, a node named with
            // FolderTypeSub maps to SubFolder.
            get { return ToFolderType(folderNode.Name); }
        }

        /// <summary>
        /// 親フォルダの ID（サブフォルダの場合）。
        /// </summary>
        public string ParentID
        {
            // The folder node's parent must itself have an ID child element, which holds for
            // subfolders. Otherwise the indexer yields null and reading InnerText throws.
            get { return folderNode.ParentNode[IDElement].InnerText; }
        }

        /// <summary>
        /// フォルダ名。
        /// </summary>
        public string Name
        {
            get { return GetSingleNodeText(ChildXPath(NameElement)); }
            set { SetSingleNodeText(ChildXPath(NameElement), value); }
        }

        /// <summary>
        /// フォルダのパス（[MyDocument] を含むことがある、書かれたままの文字列）。
        /// </summary>
        public string Path
        {
            get { return GetSingleNodeText(ChildXPath(PathElement)); }
            set { SetSingleNodeText(ChildXPath(PathElement), value); }
        }

        /// <summary>
        /// フォルダの有効・無効。
        /// </summary>
        public bool Enabled
        {
            get { return IsTrueFromSingleNode(ChildXPath(EnabledElement)); }
            set { SetSingleNodeText(ChildXPath(EnabledElement), value); }
        }

        /// <summary>
        /// デバイス側のフォルダ名に追随するか。
        /// </summary>
        public bool SynchronizesName
        {
            get { return IsTrueFromSingleNode(ChildXPath(SynchronizeNameElement)); }
            set { SetSingleNodeText(ChildXPath(SynchronizeNameElement), value); }
        }

        /// <summary>
        /// 暗号化の有効・無効。
        /// </summary>
        public bool Encryption
        {
            get { return IsTrueFromSingleNode(ChildXPath(EncryptionElement)); }
            set { SetSingleNodeText(ChildXPath(EncryptionElement), value); }
        }

        /// <summary>
        /// 暗号化のパスワード（平文）。ファイルには Cryptogramer で暗号化した文字列で書かれる。
        /// </summary>
        public string Password
        {
            get { return new Cryptogramer().GetDecryptionString(GetSingleNodeText(ChildXPath(PasswordElement))); }
            // A null password is stored as the encrypted form of an empty string, so the element
            // is always written.
            set { SetSingleNodeText(ChildXPath(PasswordElement), new Cryptogramer().GetEncryptionString(value ?? string.Empty)); }
        }

        /// <summary>
        /// 暗号化フォーマット。
        /// </summary>
        public Encrypter.DssProEncryptionFormat EncryptionFormat
        {
            get
            {
                // Only an exact match with DSSProEncryptionFormatHigh yields High. Missing or any
                // other text falls back to Standard.
                if (GetSingleNodeText(ChildXPath(EncryptionFormatElement)) == DSSProEncryptionFormatHigh)
                {
                    return Encrypter.DssProEncryptionFormat.High;
                }
                return Encrypter.DssProEncryptionFormat.Standard;
            }
            set { SetSingleNodeText(ChildXPath(EncryptionFormatElement), EncryptionFormatToString(value)); }
        }

        /// <summary>
        /// 自動ダウンロードの有効・無効。
        /// </summary>
        public bool AutoDownload
        {
            get { return IsTrueFromSingleNode(ChildXPath(AutoDownloadElement)); }
            set { SetSingleNodeText(ChildXPath(AutoDownloadElement), value); }
        }

        /// <summary>
        /// フォーマット変換の有効・無効。
        /// </summary>
        public bool FormatConversion
        {
            get { return IsTrueFromSingleNode(ChildXPath(FormatConversionElement)); }
            set { SetSingleNodeText(ChildXPath(FormatConversionElement), value); }
        }

        /// <summary>
        /// 変換先フォーマット。
        /// </summary>
        public DssFileFormat TargetFormat
        {
            // The stored text must be a DssFileFormat member name, or Enum.Parse throws. The
            // setter writes value.ToString(), so values written here read back unchanged.
            get { return (DssFileFormat)Enum.Parse(typeof(DssFileFormat), GetSingleNodeText(ChildXPath(TargetFormatElement))); }
            set { SetSingleNodeText(ChildXPath(TargetFormatElement), value.ToString()); }
        }

        /// <summary>
        /// 変換先のフォーマット属性。
        /// </summary>
        public DictationFile.FormatAttribute FormatAttribute
        {
            // As with TargetFormat, the element must hold a FormatAttribute member name, or
            // Enum.Parse throws.
            get { return (DictationFile.FormatAttribute)Enum.Parse(typeof(DictationFile.FormatAttribute), GetSingleNodeText(ChildXPath(FormatAttributeElement))); }
            set { SetSingleNodeText(ChildXPath(FormatAttributeElement), value.ToString()); }
        }

        /// <summary>
        /// フォーマット変換後に元ファイルを削除するか。
        /// </summary>
        public bool DeletesOriginal
        {
            get { return IsTrueFromSingleNode(ChildXPath(DeleteOriginalElement)); }
            set { SetSingleNodeText(ChildXPath(DeleteOriginalElement), value); }
        }

        /// <summary>
        /// 子要素の XPath を返す。
        /// </summary>
        private string ChildXPath(string elementName)
        {
            // Paths are joined with a plain "/". For example, folderXPath "X/FolderA" and "Name"
            // give "X/FolderA/Name", so folderXPath must not end in a slash.
            return folderXPath + "/" + elementName;
        }

        /// <summary>
        /// フォルダ種別の見出しをフォルダ種別にする。
        /// </summary>
        private static DictationFolder.FolderType ToFolderType(string heading)
        {
            switch (heading)
            {
                case FolderTypeDownloadTray:
                    return DictationFolder.FolderType.DownloadTray;
                case FolderTypeFolderA:
                    return DictationFolder.FolderType.FolderA;
                case FolderTypeFolderB:
                    return DictationFolder.FolderType.FolderB;
                case FolderTypeFolderC:
                    return DictationFolder.FolderType.FolderC;
                case FolderTypeFolderD:
                    return DictationFolder.FolderType.FolderD;
                case FolderTypeFolderE:
                    return DictationFolder.FolderType.FolderE;
                case FolderTypeFolderF:
                    return DictationFolder.FolderType.FolderF;
                case FolderTypeFolderG:
                    return DictationFolder.FolderType.FolderG;
                case FolderTypeCustom:
                    return DictationFolder.FolderType.CustomFolder;
                case FolderTypeSub:
                    return DictationFolder.FolderType.SubFolder;
                default:
                    // An element name that matches no heading constant stops parsing with
                    // ApplicationException rather than guessing a type.
                    throw new ApplicationException("Unknown folder type. " + heading);
            }
        }
    }
}
