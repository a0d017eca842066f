namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ダウンロード トレイ。
    /// </summary>
    public class DownloadTray : DictationTrayFolder
    {
        /// <summary>
        /// 設定ファイルのフォルダ ノードから初期化する。
        /// </summary>
        /// <param name="configXml">設定</param>
        /// <param name="info">フォルダ ノード</param>
        public DownloadTray(ConfigXml configXml, FolderInfoXml info)
            : base(configXml, info)
        {
        }
    }
}
