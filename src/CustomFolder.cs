namespace DSS.App.FileDownloader
{
    /// <summary>
    /// カスタム フォルダ。
    /// </summary>
    public class CustomFolder : DictationTrayFolder
    {
        /// <summary>
        /// 設定ファイルのフォルダ ノードから初期化する。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        public CustomFolder(ConfigXml configXml, FolderInfoXml info)
            : base(configXml, info)
        {
        }
    }
}
