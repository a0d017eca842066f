/*
 * Folder used in place of a download destination that cannot be reached. It is built with its own
 * type and path, then copies every setting of the previous destination, so files routed here are
 * encrypted, converted and auto-downloaded just as they would have been.
 */
namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ダウンロード先に届かない時に代わりに使うオフライン フォルダ。
    /// 元のダウンロード先の設定を引き継ぎ、パスだけが自分のもの。
    /// </summary>
    public class OfflineFolder : DictationTrayFolder
    {
        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="type">フォルダ種別</param>
        /// <param name="path">オフライン フォルダのパス</param>
        /// <param name="previous">元のダウンロード先</param>
        public OfflineFolder(FolderType type, string path, DictationTrayFolder previous)
            : base(type, path)
        {
            // These copies run after the base constructor has set type and path. A setting not
            // listed here is not carried over from previous, and a null previous throws here.
            EnablesFolder = previous.EnablesFolder;
            AliasFolderName = previous.AliasFolderName;
            EnablesFolderNameSynchronized = previous.EnablesFolderNameSynchronized;
            EnablesEncryption = previous.EnablesEncryption;
            EncryptionPassword = previous.EncryptionPassword;
            EncryptionFormat = previous.EncryptionFormat;
            EnablesAutoDownload = previous.EnablesAutoDownload;
            EnablesFormatConvert = previous.EnablesFormatConvert;
            TargetFormat = previous.TargetFormat;
            TargetFormatAttribute = previous.TargetFormatAttribute;
            DeletesOriginalFileInFormatConversion = previous.DeletesOriginalFileInFormatConversion;
        }
    }
}
