/*
 * Base class for objects shown in a property grid. It supplies the YesNo enum used for on/off
 * rows, constants naming the grid properties, and flags for parent enablement, read-only state and
 * sort order. Subclasses can override the flags to pass changes on to nested objects, and two
 * static helpers convert between bool and YesNo.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DSSLogger;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// プロパティ グリッドで使用するクラスの基クラス
    /// </summary>
    public abstract class PropertyBase
    {
        /// <summary>
        /// Yes is 0, so default(YesNo) and any YesNo field left unset read as Yes.
        /// </summary>
        [TypeConverter(typeof(PropertyYesNoConverter))]
        public enum YesNo
        {
            /// <summary>
            /// 表示値「Yes」を表す値。
            /// </summary>
            Yes = 0,
            /// <summary>
            /// 表示値「No」を表す値。
            /// </summary>
            No = 1
        };

        #region propery name
            /// <summary>
            /// These strings must equal the names of the properties they refer to;
            /// DictationFolderProperty uses PropertyNameName as its default grid property.
            /// </summary>
            public const string PropertyNameEnabled = "Enabled";
            public const string PropertyNameName = "Name";
            public const string PropertyNameSynchronizeFolderName = "SynchronizeFolderName";
            public const string PropertyNamePath = "Path";
            public const string PropertyNameEncryption = "Encryption";
            public const string PropertyNamePassword = "Password";
            public const string PropertyNameAutoDownload = "AutoDownload";
            public const string PropertyNameFormatConversion = "FormatConversion";
        #endregion

        /// <summary>
        /// False while the parent (the folder) is disabled: DictationFolderProperty sets it on its
        /// FormatConversion page when it builds it, which locks every row of that page.
        /// </summary>
        private bool enablesParent = true;

        /// <summary>
        /// 親への適応の可否
        /// </summary>
        [Browsable(false)]
        public bool EnablesParent
        {
            get { return enablesParent; }
            set { enablesParent = value; }
        }

        /// <summary>
        /// Defaults to false, so objects are editable until a caller sets it.
        /// </summary>
        private bool readOnlyValue;
        /// <summary>
        /// 読み込み専用。
        /// </summary>
        [Browsable(false)]
        public virtual bool ReadOnly
        {
            get { return readOnlyValue; }
            set { readOnlyValue = value; }
        }

        /// <summary>
        /// Defaults to Categorized; virtual so that a subclass can forward a new sort order to
        /// nested pages.
        /// </summary>
        private PropertySort propertySort = PropertySort.Categorized;
        /// <summary>
        /// プロパティ ソート。
        /// </summary>
        [Browsable(false)]
        public virtual PropertySort PropertySort
        {
            get { return propertySort; }
            set { propertySort = value; }
        }

        public PropertyBase()
        {
        }

        public static PropertyBase.YesNo BoolToYesNo(bool isTrue)
        {
            if (isTrue)
            {
                return PropertyBase.YesNo.Yes;
            }

            return PropertyBase.YesNo.No;
        }

        public static bool YesNoToBool(PropertyBase.YesNo yesOrNo)
        {
            // Only Yes maps to true; No and any undefined value cast to YesNo give false.
            if (yesOrNo == PropertyBase.YesNo.Yes)
            {
                return true;
            }

            return false;
        }
    }
}
