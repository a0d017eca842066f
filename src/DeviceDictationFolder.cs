/*
 * Represents a dictation folder on a device. It defines a fixed table that pairs seven reserved
 * folder names with the types FolderA through FolderG, and it carries a read-only-mode flag.
 * Construction is passed straight to the base folder with the given type and path.
 */
using System;

namespace DSS.App.FileDownloader
{
    public class DeviceDictationFolder : DictationFolder
    {
        /// <summary>
        /// Equals the number of entries in OldDeviceFolderNameTable, one for each of FolderA
        /// through FolderG.
        /// </summary>
        public const int MaxFolderCount = 7;
        private bool enablesReadOnlyMode = false;
        private const string OldDeviceFolderNameA = "DSS_FLDA";
        private const string OldDeviceFolderNameB = "DSS_FLDB";
        private const string OldDeviceFolderNameC = "DSS_FLDC";
        private const string OldDeviceFolderNameD = "DSS_FLDD";
        private const string OldDeviceFolderNameE = "DSS_FLDE";
        private const string OldDeviceFolderNameF = "DSS_FLDF";
        private const string OldDeviceFolderNameG = "DSS_FLDG";

        /// <summary>
        /// Each entry pairs a reserved name with its FolderType, so a name can be looked up to get
        /// a type, or a type to get a name.
        /// </summary>
        public static readonly DeviceFolderInfo[] OldDeviceFolderNameTable = new DeviceFolderInfo[]
        {
            new DeviceFolderInfo(OldDeviceFolderNameA, FolderType.FolderA),
            new DeviceFolderInfo(OldDeviceFolderNameB, FolderType.FolderB),
            new DeviceFolderInfo(OldDeviceFolderNameC, FolderType.FolderC),
            new DeviceFolderInfo(OldDeviceFolderNameD, FolderType.FolderD),
            new DeviceFolderInfo(OldDeviceFolderNameE, FolderType.FolderE),
            new DeviceFolderInfo(OldDeviceFolderNameF, FolderType.FolderF),
            new DeviceFolderInfo(OldDeviceFolderNameG, FolderType.FolderG),
        };

        public struct DeviceFolderInfo
        {
            public string Name;

            public FolderType Type;

            public DeviceFolderInfo(string folderName, FolderType folderType)
            {
                Name = folderName;
                Type = folderType;
            }
        }

        /// <summary>
        /// Defaults to false. This class only stores the flag and does not act on it.
        /// </summary>
        public bool EnablesReadOnlyMode
        {
            set { enablesReadOnlyMode = value; }
            get { return enablesReadOnlyMode; }
        }

        public DeviceDictationFolder(FolderType type, string folderPath) : base(type, folderPath)
        {
        }
    }
}
