namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ダウンロード フォルダ（フォルダ A～G）。
    /// </summary>
    public class DownloadFolder : DictationTrayFolder
    {
        /// <summary>
        /// 設定ファイルのフォルダ ノードから初期化する。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        public DownloadFolder(ConfigXml configXml, FolderInfoXml info)
            : base(configXml, info)
        {
        }
    }
}
