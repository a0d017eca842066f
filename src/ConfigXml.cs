/*
 * Reads settings from the XML document held by ConfigXmlBase through fixed XPath expressions, and
 * builds folder objects from the nodes under /Config/Folders. Properties query the document on
 * every access rather than caching, so they always reflect its current contents. Each folder
 * object is created by DictationTrayFolder.CreateInstance from a FolderInfoXml that locates its
 * node by XPath, and this instance is passed along with it. Parsing uses int.Parse and Enum.Parse
 * without fallbacks, so a missing child element or malformed text raises an exception to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 設定ファイル（Config.xml）を読み書きするクラス。
    /// </summary>
    public class ConfigXml : ConfigXmlBase
    {
        /// <summary>
        /// ダウンロードの振り分け方法。
        /// </summary>
        public enum RoutingRule
        {
            /// <summary>指定フォルダへ</summary>
            SpecifiedFolder,
            /// <summary>規則リストに従う</summary>
            RoutingRuleList,
        }

        /// <summary>
        /// ファイル名の変更に使う項目。
        /// </summary>
        public enum RenameFormat
        {
            /// <summary>
            /// Member names are stored as text in each Item's Format element and read back with
            /// Enum.Parse, so renaming a member stops existing settings files from loading.
            /// </summary>
            FileName,
            AuthorID,
            WorktypeID,
            JobNumber,
            Priority,
            PriorityLevel,
            CreatedDate,
            CompletedDate,
            DownloadedDate,
            OptionItem1,
            OptionItem2,
            OptionItem3,
            OptionItem4,
            OptionItem5,
            OptionItem6,
            OptionItem7,
            OptionItem8,
            OptionItem9,
            OptionItem10,
            Comment,
        }

        /// <summary>
        /// ファイル名の変更で項目の間に入れる区切り文字。
        /// </summary>
        public enum RenameSeparator
        {
            /// <summary>
            /// These names are stored as text in the Rename Separator element and parsed by name,
            /// so they must match the file's contents exactly.
            /// </summary>
            None,
            Space,
            Hyphen,
            Period,
            Underscore,
        }

        /// <summary>
        /// 振り分け規則。
        /// </summary>
        public class RoutingRuleInfo
        {
            /// <summary>優先順（小さいほど先）</summary>
            public int Priority { get; set; }

            /// <summary>著者 ID（空なら問わない）</summary>
            public string AuthorID { get; set; }

            /// <summary>ワークタイプ ID（空なら問わない）</summary>
            public string WorktypeID { get; set; }

            /// <summary>振り分け先フォルダの ID</summary>
            public string SpecificFolderID { get; set; }
        }

        /// <summary>
        /// ファイル名の変更の１項目。
        /// </summary>
        public class RenameFormatInfo
        {
            /// <summary>並び順（小さいほど先）</summary>
            public int Priority { get; set; }

            /// <summary>項目の有効・無効</summary>
            public bool Enables { get; set; }

            /// <summary>項目</summary>
            public RenameFormat Format { get; set; }
        }

        #region XPath

        private const string FoldersXPath = "/Config/Folders";
        private const string TempFolderPathXPath = "/Config/TempFolderPath";
        private const string OfflineFolderPathXPath = "/Config/OfflineFolderPath";
        private const string AdvancedDownloadEnabledXPath = "/Config/AdvancedDownload/Enabled";
        private const string AdvancedDownloadRoutingRuleXPath = "/Config/AdvancedDownload/RoutingRule";
        private const string AdvancedDownloadSpecificFolderIDXPath = "/Config/AdvancedDownload/SpecificFolderID";
        /// <summary>
        /// Every Rule element selected here must contain Priority, AuthorID, WorktypeID and
        /// SpecificFolderID children for the list property to succeed.
        /// </summary>
        private const string AdvancedDownloadRuleXPath = "/Config/AdvancedDownload/RoutingRuleList/Rule";
        private const string RenameSeparatorXPath = "/Config/Rename/Separator";
        private const string RenameItemXPath = "/Config/Rename/Item";

        #endregion

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="load">設定ファイルから読み込むか</param>
        public ConfigXml(bool load)
        {
            // Passing false skips Load, leaving the document untouched until the caller loads it.
            if (load)
            {
                Load();
            }
        }

        /// <summary>
        /// テンポラリ フォルダのパス。
        /// </summary>
        public string TempFolderPath
        {
            // The stored text may hold the [MyDocument] placeholder, which
            // GetFolderPathWithMyDocumentReplacer expands before the path is returned.
            get { return GetFolderPathWithMyDocumentReplacer(GetSingleNodeText(TempFolderPathXPath)); }
        }

        /// <summary>
        /// ダウンロード先に届かない時に使うオフライン フォルダのパス。
        /// </summary>
        public string OfflineFolderPath
        {
            get { return GetFolderPathWithMyDocumentReplacer(GetSingleNodeText(OfflineFolderPathXPath)); }
        }

        /// <summary>
        /// 高度なダウンロード（振り分け）の有効・無効。
        /// </summary>
        public bool EnablesAdvancedDownload
        {
            get { return IsTrueFromSingleNode(AdvancedDownloadEnabledXPath); }
        }

        /// <summary>
        /// 振り分け方法。
        /// </summary>
        public RoutingRule AdvancedDownloadRoutingRule
        {
            // The text must be exactly "SpecifiedFolder" or "RoutingRuleList", because Enum.Parse
            // is case-sensitive here and throws ArgumentException for anything else.
            get { return (RoutingRule)Enum.Parse(typeof(RoutingRule), GetSingleNodeText(AdvancedDownloadRoutingRuleXPath)); }
        }

        /// <summary>
        /// 指定フォルダの ID。
        /// </summary>
        public string AdvancedDownlaodSpecificFolderID
        {
            get { return GetSingleNodeText(AdvancedDownloadSpecificFolderIDXPath); }
        }

        /// <summary>
        /// 振り分け規則のリスト。
        /// </summary>
        public List<RoutingRuleInfo> AdvancedDownlaodRoutingRuleList
        {
            get
            {
                List<RoutingRuleInfo> ruleList = new List<RoutingRuleInfo>();
                // Rules are returned in document order, not sorted by Priority. A missing child
                // element makes the indexer return null and throws NullReferenceException, and a
                // non-numeric Priority throws FormatException.
                foreach (XmlNode node in ConfigXmlDoc.SelectNodes(AdvancedDownloadRuleXPath))
                {
                    RoutingRuleInfo rule = new RoutingRuleInfo();
                    rule.Priority = int.Parse(node["Priority"].InnerText);
                    rule.AuthorID = node["AuthorID"].InnerText;
                    rule.WorktypeID = node["WorktypeID"].InnerText;
                    rule.SpecificFolderID = node["SpecificFolderID"].InnerText;
                    ruleList.Add(rule);
                }
                return ruleList;
            }
        }

        /// <summary>
        /// ファイル名の変更の区切り文字。
        /// </summary>
        public RenameSeparator FileRenameSeparator
        {
            // The text must be a RenameSeparator member name, for example "Hyphen", or Enum.Parse
            // throws.
            get { return (RenameSeparator)Enum.Parse(typeof(RenameSeparator), GetSingleNodeText(RenameSeparatorXPath)); }
        }

        /// <summary>
        /// ファイル名の変更の項目リストを取得する。
        /// </summary>
        public List<RenameFormatInfo> GetRenameFormatList()
        {
            List<RenameFormatInfo> formatList = new List<RenameFormatInfo>();
            // Items come back in document order, with Priority left for callers to sort by;
            // Enabled text is interpreted by IsTrue and Format by member name.
            foreach (XmlNode node in ConfigXmlDoc.SelectNodes(RenameItemXPath))
            {
                RenameFormatInfo format = new RenameFormatInfo();
                format.Priority = int.Parse(node["Priority"].InnerText);
                format.Enables = IsTrue(node["Enabled"].InnerText);
                format.Format = (RenameFormat)Enum.Parse(typeof(RenameFormat), node["Format"].InnerText);
                formatList.Add(format);
            }
            return formatList;
        }

        /// <summary>
        /// フォルダ ID のフォルダ ノードを扱う FolderInfoXml を作る。
        /// </summary>
        /// <param name="folderID">フォルダ ID</param>
        public FolderInfoXml CreateFolderInfoXml(string folderID)
        {
            return new FolderInfoXml(this, string.Format("{0}//*[ID='{1}']", FoldersXPath, folderID));
        }

        /// <summary>
        /// ダウンロード フォルダ（フォルダ A～G）のリストを取得する。
        /// </summary>
        public List<DownloadFolder> GetDownloadFolderList()
        {
            // Element names come from the base class constants and are always listed in the fixed
            // order A to G.
            string[] headings = new string[] { FolderTypeFolderA, FolderTypeFolderB, FolderTypeFolderC, FolderTypeFolderD, FolderTypeFolderE, FolderTypeFolderF, FolderTypeFolderG };

            List<DownloadFolder> folderList = new List<DownloadFolder>();
            foreach (string heading in headings)
            {
                FolderInfoXml info = new FolderInfoXml(this, FoldersXPath + "/" + heading);
                // The cast succeeds only when CreateInstance takes its default branch, that is,
                // when the node's type is none of DownloadTray, CustomFolder or SubFolder.
                folderList.Add((DownloadFolder)DictationTrayFolder.CreateInstance(this, info));
            }
            return folderList;
        }

        /// <summary>
        /// すべてのフォルダ（ダウンロード トレイ、フォルダ A～G、カスタム フォルダ、サブフォルダの順）を取得する。
        /// </summary>
        public List<DictationTrayFolder> GetAllFolderList()
        {
            List<DictationTrayFolder> folderList = new List<DictationTrayFolder>();
            // Top-level folders are added first in document order, then every subfolder element at
            // any depth, so subfolders always follow all top-level folders.
            AddFolders(folderList, FoldersXPath + "/*");
            AddFolders(folderList, FoldersXPath + "//" + FolderTypeSub);
            return folderList;
        }

        /// <summary>
        /// XPath で選んだフォルダ ノードのフォルダをリストに加える。
        /// </summary>
        private void AddFolders(List<DictationTrayFolder> folderList, string xPath)
        {
            foreach (XmlNode node in ConfigXmlDoc.SelectNodes(xPath))
            {
                // Each folder is located again through its ID child, so every selected node needs
                // an ID element; without one, node["ID"] is null and this line throws.
                FolderInfoXml info = CreateFolderInfoXml(node["ID"].InnerText);
                folderList.Add(DictationTrayFolder.CreateInstance(this, info));
            }
        }
    }
}
