/*
 * Exposes a custom folder's dictation settings for property-grid editing. It overrides the base
 * properties only to change their attributes, or to pass incoming values through
 * FolderNameAndPathChecker before storing them in the base class.
 */
using System;
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
    public class CustomFolderProperty : DictationFolderProperty
    {
        /// <summary>
        /// Browsable(true) makes this inherited setting visible in a PropertyGrid for custom
        /// folders; the getter and setter defer to the base.
        /// </summary>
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

        [Browsable(true)]
        public override YesNo Encryption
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

        /// <summary>
        /// ReadOnly(false) makes the name editable in the grid.
        /// </summary>
        [ReadOnly(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // The first assignment, while no name exists yet, is stored unchanged. Later edits
                // are adjusted against the current name and the folder's type.
                if (Name == null)
                {
                    base.Name = value;
                }
                else
                {
                    base.Name = FolderNameAndPathChecker.GetAdjustedFolderName(value.ToString(), base.Name, null, Folder.Type);
                }

            }
        }

        [Browsable(true)]
        public override YesNo SynchronizeFolderName
        {
            get
            {
                return base.SynchronizeFolderName;
            }
            set
            {
                base.SynchronizeFolderName = value;
            }
        }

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

        [Browsable(true)]
        public override string Path
        {
            get
            {
                return base.Path;
            }
            set
            {
                // Every path assigned here is passed through RemoveContinuedSlashOrBackSlash
                // before it is stored.
                base.Path = FolderNameAndPathChecker.RemoveContinuedSlashOrBackSlash(value);
            }
        }

        public CustomFolderProperty(CustomFolder folder)
            : base(folder)
        {
        }
    }
}
