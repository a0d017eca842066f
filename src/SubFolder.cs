/*
 * Subfolder whose path is always rebuilt from its parent folder's path and its own name, moving
 * the folder on disk when the name changes.
 */
using System.IO;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// サブフォルダ。パスは親フォルダのパスに自分の名前を付けたもの。
    /// </summary>
    public class SubFolder : DictationTrayFolder
    {
        /// <summary>
        /// 設定ファイルのフォルダ ノードから初期化する。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        public SubFolder(ConfigXml configXml, FolderInfoXml info)
            : base(configXml, info)
        {
        }

        /// <summary>
        /// 編集されたプロパティの値をフォルダ ノードへ書き戻す。パスは親フォルダのパスと新しい名前から作り、
        /// 名前が変わったときはディスク上のフォルダも新しいパスへ移す。
        /// </summary>
        /// <param name="property">編集されたプロパティ</param>
        public override void UpdateFromProperty(DictationFolderProperty property)
        {
            // The old path must be taken before the base update. After that update, the path is
            // rebuilt from the parent node and ReadFolderInfo refreshes FolderPath for the move
            // check.
            string oldFolderPath = FolderPath;
            base.UpdateFromProperty(property);

            string parentFolderPath = ConfigXml.CreateFolderInfoXml(FolderInfo.ParentID).Path;
            FolderInfo.Path = Path.Combine(parentFolderPath, FolderInfo.Name);
            ReadFolderInfo();
            // The folder moves only when the old one exists and the new path is free. With an
            // unchanged name both paths are equal and nothing moves. If the new path already
            // exists, the old folder stays and the subfolder points at the existing one.
            if (Directory.Exists(oldFolderPath) && !Directory.Exists(FolderPath))
            {
                Directory.Move(oldFolderPath, FolderPath);
            }
        }
    }
}
