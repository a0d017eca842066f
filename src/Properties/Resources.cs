namespace DSS.App.FileDownloader.Properties
{
    using System.Drawing;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// プログラムに埋め込まれた画像リソース（src/Resources、論理名はファイル名）を取得するクラスです。
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// アプリケーションのアイコンを取得します。
        /// </summary>
        public static Icon Icon_FD
        {
            get
            {
                using (Stream stream = GetStream("Icon_FD.ico"))
                {
                    return new Icon(stream);
                }
            }
        }

        /// <summary>
        /// フォルダへの移動の画像（32x32）を取得します。
        /// </summary>
        public static Image FD_Icon_MoveToFolder_32
        {
            get
            {
                // Image.FromStream needs its stream for the image's lifetime, so the stream is not
                // closed here.
                return Image.FromStream(GetStream("FD_Icon_MoveToFolder_32.png"));
            }
        }

        /// <summary>
        /// 埋め込みリソースのストリームを取得します。
        /// </summary>
        /// <param name="name">リソース名（ファイル名）。</param>
        /// <returns>ストリーム。</returns>
        private static Stream GetStream(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }
    }
}
