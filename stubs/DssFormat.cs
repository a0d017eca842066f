// Stand-in for the types of the DSS format library's managed side (namespace DSS.DssFormat):
// the enums, structs and exception that DictationFile, Decrypter and the property grid use.
namespace DSS.DssFormat
{
    using System;

    public enum DssFileFormat { Invalid = 0, Dss = 1, DssPro = 2, Wma = 3, Wave = 4, Mp3 = 5, DS2 = Dss, DSP = DssPro, WMA = Wma, WAV = Wave }

    public enum DssHeaderResult { Success = 0, Error = 1, InvalidPassword = 2, NotEncrypted = 3, NotSupported = 4 }

    public enum DssEncryptStatus { NotEncrypted = 0, Encrypted = 1 }

    public enum DssAttributeFlag { None = 0, ProtectedForWrite = 1 }

    public enum DssPriorityStatus { NotSet = 0, Set = 1 }

    /// <summary>DSS の録音品質 (LP / SP / QP)。DSS 以外は Unknown。</summary>
    public enum DssQuality { Unknown, LongPlay, StandardPlay, QualityPlay }

    public struct DssQualityDetail
    {
        public DssQuality Quality;
    }

    public struct DssOptionItem
    {
        public string Name;
        public string Id;
    }

    public struct DssHeaderInfo
    {
        public DateTime RecStartDateTime;
        public DateTime RecEndDateTime;
    }

    /// <summary>ヘッダーを読めなかったときの例外。</summary>
    public class DssHeaderException : Exception
    {
        public DssHeaderException(DssHeaderResult result)
            : base("DSS header: " + result)
        {
            HeaderResult = result;
        }

        public DssHeaderResult HeaderResult { get; }
    }
}
