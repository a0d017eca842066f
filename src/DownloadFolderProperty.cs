/*
 * Property-grid page for download folders A to G, built on DictationFolderProperty. It re-exposes
 * the base settings as browsable so the grid lists them, and it normalizes the path as it is set.
 */
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// ダウンロード フォルダ A～G 用のプロパティ。ダウンロード トレイと同じ項目を表示する。
    /// </summary>
    public class DownloadFolderProperty : DictationFolderProperty
    {
        /// <summary>
        /// Browsable(true) matters because GetResourceProperties filters on BrowsableAttribute.Yes
        /// by default, so only members marked this way appear in the grid.
        /// </summary>
        [Browsable(true)]
        public override YesNo SynchronizeFolderName
        {
            get { return base.SynchronizeFolderName; }
            set { base.SynchronizeFolderName = value; }
        }

        [TypeConverter(typeof(PathSettingConverter))]
        [Browsable(true)]
        public override string Path
        {
            get { return base.Path; }
            // Runs of slashes are collapsed before storing, so a typed "D:\\Dict//A" is kept as
            // "D:\Dict/A", while a leading UNC "\\" survives.
            set { base.Path = FolderNameAndPathChecker.RemoveContinuedSlashOrBackSlash(value); }
        }

        [Browsable(true)]
        public override YesNo AutoDownload
        {
            get { return base.AutoDownload; }
            set { base.AutoDownload = value; }
        }

        [Browsable(true)]
        public override FormatConversionProperty FormatConversion
        {
            get { return base.FormatConversion; }
            set { base.FormatConversion = value; }
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="folder">ダウンロード フォルダ</param>
        public DownloadFolderProperty(DownloadFolder folder)
            : base(folder)
        {
        }
    }
}
