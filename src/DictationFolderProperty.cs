/*
 * Presents one dictation tray folder's settings as a property grid object. At construction it
 * copies them from a DictationTrayFolder into local fields, turning booleans into YesNo values and
 * the format conversion settings into a nested FormatConversionProperty. Grid edits change only
 * these fields; none of the shown members write back to the folder object. Setting Path treats two
 * localized command texts as actions, opening a folder dialog or resolving the default folder,
 * while PathDirect stores text as given. The Password getter masks the real password, which is
 * kept in TruthPassword, and ReadOnly and PropertySort are passed on to the nested format
 * conversion object.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using DSSLogger;
using GlossaryLibrary;
using System.Drawing.Design;
using System.IO;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォルダ E用のプロパティ
    /// </summary>
    [TypeConverter(typeof(FolderPropertySortableTypeConverter))]
    [DefaultProperty(PropertyBase.PropertyNameName)]
    public abstract class DictationFolderProperty : PropertyBase
    {
        /// <summary>
        /// 偽のパスワード
        /// </summary>
        private const string DummyPassword = "W9wbX8";

        /// <summary>
        /// The folder the values were read from; GetSelectFolderPath uses its Type to find the
        /// default folder.
        /// </summary>
        private DictationTrayFolder folder;

        private YesNo enabled;
        private string name;
        /// <summary>
        /// These initial values are replaced by the constructor, which reads every field from the
        /// folder.
        /// </summary>
        private YesNo synchronizeFolderName = YesNo.No;
        private string path;
        private string oldFolderPath;
        private YesNo encryption;
        private string dummyPassword;
        private string password;
        private Encrypter.DssProEncryptionFormat encryptionFormat = Encrypter.DssProEncryptionFormat.Standard;

        private YesNo autoDownload;
        private FormatConversionProperty formatConversion;

        #region IProperty プロパティ

        /// <summary>
        /// フォルダ全体の有効・無効。
        /// </summary>
        [ResourceCategory(GlossaryID.FolderSetting)]
        [DefaultValue(YesNo.Yes)]
        [ResourceDisplayName(GlossaryID.Enabled)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual YesNo Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// フォルダ名。
        /// </summary>
        [ResourceDisplayName(GlossaryID.Name)]
        [ResourceCategory(GlossaryID.FolderSetting)]
        [ResourceDescription(GlossaryID.NameDescription)]
        [ReadOnly(true)]
        [Browsable(true)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// フォルダ名。
        /// </summary>
        [Browsable(false)]
        public virtual string NameDirect
        {
            // Same field as Name but hidden from the grid, so code can rename the folder while the
            // grid row stays read-only.
            get { return name; }
            set { name = value; }
        }


        /// <summary>
        /// デバイス側のフォルダ名称に追随する。
        /// </summary>
        [ResourceDisplayName(GlossaryID.SameAsDeviceName)]
        [ResourceCategory(GlossaryID.FolderSetting)]
        [ResourceDescription(GlossaryID.SameAsDeviceNameDescription)]
        [DefaultValue(YesNo.No)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual YesNo SynchronizeFolderName
        {
            get { return synchronizeFolderName; }
            set { synchronizeFolderName = value; }
        }

        /// <summary>
        /// 対象のフォルダへのパス。
        /// </summary>
        [ResourceDisplayName(GlossaryID.FolderPath)]
        [ResourceCategory(GlossaryID.FolderSetting)]
        [ResourceDescription(GlossaryID.FolderPathDescription)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual string Path
        {
            get { return path; }
            set
            {
                // The old value is recorded before the new one is resolved; if GetSelectFolderPath
                // throws, for example when creating the default folder fails, path keeps its value
                // but OldPath already equals it.
                oldFolderPath = path;
                // Example: typing D:\Rec stores D:\Rec, while the select-folder command opens a
                // dialog and stores its result, or the previous path if the dialog is cancelled.
                path = GetSelectFolderPath(value, oldFolderPath);
            }
        }

        /// <summary>
        /// パス（ダウンロードトレイフォルダからの相対パス）
        /// </summary>
        [Browsable(false)]
        public virtual string PathDirect
        {
            get { return path; }
            set
            {
                // Unlike Path, no command text is interpreted and no dialog or folder creation
                // happens, but OldPath is still updated.
                oldFolderPath = path;
                path = value;
            }
        }

        /// <summary>
        /// 更新前パス。
        /// </summary>
        [Browsable(false)]
        public virtual string OldPath
        {
            // Null until Path or PathDirect is first set, because the constructor assigns path
            // directly.
            get { return oldFolderPath; }
        }

        #region Encryption

        /// <summary>
        /// 暗号化形式。
        /// </summary>
        [ResourceDisplayName(GlossaryID.Encryption)]
        [ResourceCategory(GlossaryID.FolderSetting)]
        [ResourceDescription(GlossaryID.EncryptionDescription)]
        [DefaultValue(YesNo.No)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual YesNo Encryption
        {
            get { return encryption; }
            set { encryption = value; }
        }

        /// <summary>
        /// 暗号化のパスワード
        /// </summary>
        [ResourceDisplayName(GlossaryID.EncryptionPassword)]
        [ResourceCategory(GlossaryID.FolderSetting)]
        [ResourceDescription(GlossaryID.EncryptionPasswordDescription)]
        [TypeConverter(typeof(NoInputConverter))]
        [PasswordPropertyText(true)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        [Browsable(false)]
        public virtual string Password
        {
            get
            {
                // Always returns the dummy text, so the grid never receives the real password,
                // even when none is set.
                dummyPassword = DummyPassword;
                return dummyPassword;
            }
            set
            {
                // Whatever is entered in the grid replaces the real password, except the dummy
                // text itself submitted unchanged.
                if (value != DummyPassword)
                {
                    TruthPassword = value;
                }
                dummyPassword = DummyPassword;
            }
        }

        /// <summary>
        /// 暗号化のパスワード
        /// </summary>
        [Browsable(false)]
        public string TruthPassword
        {
            // The real password, loaded from the folder in the constructor and replaced through
            // the Password setter; it may be null or empty.
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// 暗号化フォーマット
        /// </summary>
        [Browsable(false)]
        public Encrypter.DssProEncryptionFormat EncryptionFormat
        {
            get { return encryptionFormat; }
            set { encryptionFormat = value; }
        }

        #endregion

        /// <summary>
        /// 自動ダウンロードの有効・無効。
        /// </summary>
        [ResourceDisplayName(GlossaryID.AutoDownload)]
        [ResourceCategory(GlossaryID.FolderAutomation)]
        [ResourceDescription(GlossaryID.AutoDownloadDescription)]
        [DefaultValue(YesNo.No)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual YesNo AutoDownload
        {
            get { return autoDownload; }
            set { autoDownload = value; }
        }

        /// <summary>
        /// フォーマット変換プロパティ
        /// </summary>
        [ResourceDisplayName(GlossaryID.FormatConversion)]
        [ResourceCategory(GlossaryID.FolderAutomation)]
        [ResourceDescription(GlossaryID.FormatConversionDescription)]
        [ReadOnly(false)]
        [Browsable(false)]
        [Editor(typeof(UITypeEditor), typeof(UITypeEditor))]
        public virtual FormatConversionProperty FormatConversion
        {
            get { return formatConversion; }
            set { formatConversion = value; }
        }
        #endregion

        /// <summary>
        /// 扱うフォルダインスタンス
        /// </summary>
        [Browsable(false)]
        public DictationTrayFolder Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        /// <summary>
        /// プロパティの並び順
        /// </summary>
        [Browsable(false)]
        public override PropertySort PropertySort
        {
            get
            {
                return base.PropertySort;
            }
            set
            {
                base.PropertySort = value;
                // Keeps the nested format conversion page in the same sort order; this needs
                // formatConversion to be non-null, which the constructor ensures unless
                // FormatConversion is later set to null.
                formatConversion.PropertySort = value;
            }
        }

        /// <summary>
        /// 読み取り専用
        /// </summary>
        [Browsable(false)]
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
                // Locks or unlocks the nested page together with this one, under the same non-null
                // requirement.
                formatConversion.ReadOnly = value;

            }
        }


        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="folder">扱うフォルダインスタンス</param>
        protected DictationFolderProperty(DictationTrayFolder folder)
        {
            // folder must not be null, since every following line reads from it.
            this.folder = folder;

            // フォルダ全体の有効・無効。
            enabled = BoolToYesNo(folder.EnablesFolder);
            // フォルダ名。
            name = folder.AliasFolderName;
            // デバイス側のフォルダ名称に追随する。
            synchronizeFolderName = BoolToYesNo(folder.EnablesFolderNameSynchronized);
            // 対象のフォルダへのパス。
            path = folder.FolderPath;
            // 暗号化の有効・無効。
            encryption = BoolToYesNo(folder.EnablesEncryption);
            // 暗号化のパスワード。
            password = folder.EncryptionPassword;
            // 暗号化フォーマット。
            encryptionFormat = folder.EncryptionFormat;
            // 自動ダウンロードの有効・無効。
            autoDownload = BoolToYesNo(folder.EnablesAutoDownload);
            // フォーマット変換プロパティ
            formatConversion = new FormatConversionProperty();
            // Copied once here; changing Enabled later does not update the nested page's
            // EnablesParent.
            formatConversion.EnablesParent = folder.EnablesFolder;
            formatConversion.FormatConversionEnabled = BoolToYesNo(folder.EnablesFormatConvert);
            formatConversion.TargetFormatValue = folder.TargetFormat;
            formatConversion.FormatAttributeValue = folder.TargetFormatAttribute;
            formatConversion.OriginalDeletion = BoolToYesNo(folder.DeletesOriginalFileInFormatConversion);
        }

        private string GetSelectFolderPath(string commandOrPath, string oldPath)
        {
            // The command texts come from the glossary, so they follow the current display
            // language, and a value must equal one of them exactly to be treated as a command.
            string selectFolderCommand = Glossary.GetString(GlossaryID.SelectFolder);
            string defalutFolderCommand = Glossary.GetString(GlossaryID.DefalutFolder);

            string folderPath = string.Empty;


            // フォルダの選択
            if (commandOrPath == selectFolderCommand)
            {
                // The old path is the result whenever the dialog is cancelled or fails.
                folderPath = oldPath;
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    // Seeds the dialog with the current folder so browsing starts there.
                    folderBrowserDialog.SelectedPath = oldPath;
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            folderPath = folderBrowserDialog.SelectedPath;
                        }
                        catch (Exception exception)
                        {
                            // A failure reading SelectedPath is logged and reported to the user,
                            // and the old path is kept.
                            DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "folderPath = folderBrowserDialog.SelectedPath", exception);

                            MessageBox.ShowError(Glossary.GetString(GlossaryID.GetFolderFailed));
                            folderPath = oldPath;
                        }
                    }
                }
            }
            // 標準フォルダを取得する。
            else if (commandOrPath == defalutFolderCommand)
            {
                folderPath = DictationFolder.GetDefaultFolderPath(folder.Type);
                if (string.IsNullOrEmpty(folderPath))
                {
                    // With no default available for this folder type, the previous path is kept.
                    folderPath = oldPath;
                }
                else
                {
                    // A default folder that does not exist yet is created on the spot, so a chosen
                    // default path points to an existing folder; a creation error leaves this
                    // method.
                    DirectoryInfo di = new DirectoryInfo(folderPath);
                    if ( ! di.Exists)
                    {
                        di.Create();
                    }
                }
            }
            else
            {
                // Any other text, including an empty string, is stored unchanged, without checking
                // that the folder exists.
                folderPath = commandOrPath;
            }
            return folderPath;
        }    
    }
}
