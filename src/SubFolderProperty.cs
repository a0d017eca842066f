/*
 * Wraps a sub-folder's dictation folder settings for a property grid. Renaming is allowed, while
 * path, encryption, password and format conversion are shown read-only, and folder-name sync and
 * auto-download are hidden, with setters that ignore any value. A rename passes the requested name
 * through FolderNameAndPathChecker and then rewrites the stored path to match.
 */
using System;
using System.ComponentModel;
using DSS;

namespace DSS.App.FileDownloader
{
    public class SubFolderProperty : DictationFolderProperty
    {
        [ReadOnly(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The first assignment, made while no name is stored yet, is kept as given. There
                // is no old name to strip from Path yet, so no adjustment or path rewrite happens.
                if (base.Name == null)
                {
                    base.Name = value;
                    return;
                }

                // This relies on Path ending with the current name: a Path of "Root/Sub" with the
                // name "Sub" gives the parent "Root/".
                string parentPath = this.Path.Substring(0, this.Path.Length - base.Name.Length);
                base.Name = FolderNameAndPathChecker.GetAdjustedFolderName(value.ToString(), base.Name, parentPath, this.Folder.Type);
                // パスも新しい名前に合わせる（次の名前変更と Path の表示のため）。
                this.PathDirect = parentPath + base.Name;
            }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public override string Path
        {
            get
            {
                return base.Path;
            }
            set
            {
                base.Path = value;
            }
        }

        [Browsable(false)]
        public override PropertyBase.YesNo SynchronizeFolderName
        {
            get
            {
                return base.SynchronizeFolderName;
            }
            // The setter is empty, so writes are dropped and the getter keeps returning the base
            // value.
            set
            {
            }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public override PropertyBase.YesNo Encryption
        {
            get
            {
                return base.Encryption;
            }
            set
            {
                base.Encryption = value;
            }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public override string Password
        {
            get
            {
                return base.Password;
            }
            set
            {
                base.Password = value;
            }
        }

        [Browsable(false)]
        public override PropertyBase.YesNo AutoDownload
        {
            get
            {
                return base.AutoDownload;
            }
            set
            {
            }
        }

        [ReadOnly(true)]
        [Browsable(true)]
        public override FormatConversionProperty FormatConversion
        {
            get
            {
                return base.FormatConversion;
            }
            set
            {
                base.FormatConversion = value;
            }
        }

        public SubFolderProperty(SubFolder folder)
            : base(folder)
        {
            // Marks the conversion settings object itself as read-only, not just this property.
            this.FormatConversion.ReadOnly = true;
        }
    }
}
