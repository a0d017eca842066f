/*
 * Base type for folders that hold dictation files, pairing a fixed folder type with a changeable
 * path. Static helpers give each type's display name and its default location under the
 * [MyDocument] placeholder root, expanded to a real path.
 */
using System;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ディクテーション ファイルを格納するフォルダ。
    /// </summary>
    public class DictationFolder
    {
        /// <summary>
        /// フォルダ種別。
        /// </summary>
        public enum FolderType
        {
            /// <summary>ダウンロード トレイ</summary>
            DownloadTray,
            /// <summary>フォルダ A</summary>
            FolderA,
            /// <summary>フォルダ B</summary>
            FolderB,
            /// <summary>フォルダ C</summary>
            FolderC,
            /// <summary>フォルダ D</summary>
            FolderD,
            /// <summary>フォルダ E</summary>
            FolderE,
            /// <summary>フォルダ F</summary>
            FolderF,
            /// <summary>フォルダ G</summary>
            FolderG,
            /// <summary>カスタム フォルダ</summary>
            CustomFolder,
            /// <summary>サブフォルダ</summary>
            SubFolder,
        }

        /// <summary>
        /// 標準フォルダの置き場所（Config.xml の標準値と同じ）。
        /// </summary>
        private const string DefaultRootFolderPath = @"[MyDocument]\";

        /// <summary>
        /// This is set only by the constructor, so a folder's type never changes after creation.
        /// </summary>
        private FolderType type;
        /// <summary>
        /// This can be replaced through the FolderPath setter; node-backed subclasses overwrite it
        /// with the expanded path whenever they re-read their node.
        /// </summary>
        private string folderPath;

        /// <summary>
        /// フォルダ種別。
        /// </summary>
        public FolderType Type
        {
            get { return type; }
        }

        /// <summary>
        /// フォルダのパス。
        /// </summary>
        public string FolderPath
        {
            get { return folderPath; }
            set { folderPath = value; }
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="type">フォルダ種別</param>
        /// <param name="folderPath">フォルダのパス</param>
        public DictationFolder(FolderType type, string folderPath)
        {
            this.type = type;
            this.folderPath = folderPath;
        }

        /// <summary>
        /// 標準フォルダのパスを取得する。ダウンロード トレイとフォルダ A～G 以外は空文字。
        /// </summary>
        /// <param name="type">フォルダ種別</param>
        public static string GetDefaultFolderPath(FolderType type)
        {
            // Custom folders and subfolders have no fixed default location, so they get an empty
            // string.
            if ((type == FolderType.CustomFolder) || (type == FolderType.SubFolder))
            {
                return string.Empty;
            }
            // For example, FolderA gives "[MyDocument]\Folder A", whose placeholder is then
            // expanded into a real path.
            return ConfigXmlBase.GetFolderPathWithMyDocumentReplacer(DefaultRootFolderPath + GetFolderName(type));
        }

        /// <summary>
        /// フォルダ種別の名前を取得する。
        /// </summary>
        /// <param name="type">フォルダ種別</param>
        public static string GetFolderName(FolderType type)
        {
            switch (type)
            {
                case FolderType.DownloadTray:
                    return "Download Tray";
                case FolderType.FolderA:
                    return "Folder A";
                case FolderType.FolderB:
                    return "Folder B";
                case FolderType.FolderC:
                    return "Folder C";
                case FolderType.FolderD:
                    return "Folder D";
                case FolderType.FolderE:
                    return "Folder E";
                case FolderType.FolderF:
                    return "Folder F";
                case FolderType.FolderG:
                    return "Folder G";
                case FolderType.CustomFolder:
                    return "Custom Folder";
                // The default branch covers SubFolder and also any value outside the enum, all of
                // which return "Sub Folder".
                default:
                    return "Sub Folder";
            }
        }
    }
}
