// Stand-in for the DSS format library's DssHeaderControl: reads the stand-in header of a .dss
// (version 2, 1024 bytes) or .ds2 (version 3, 1536 bytes) recording, the version 0 "enc" header of a
// wrapped encrypted file, or a RIFF/WAVE file (no header, length from the data chunk). See README.
namespace DSS.DssFormat
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// 録音ファイルのヘッダーを読みます。
    /// </summary>
    public class DssHeaderControl : IDisposable
    {
        private const int HeaderSize = 1024;
        private const int ProHeaderSize = 1536;

        private byte[] header;   // version 2 / 3 only

        /// <summary>true: failures throw DssHeaderException; false: they give default values.</summary>
        public static bool EnableThrowException { get; set; }

        public bool HasHeader { get { return header != null; } }

        public DssFileFormat FileFormat { get; private set; }

        public DssQualityDetail QualityDetail { get; private set; }

        public DssEncryptStatus EncryptionStatus { get; private set; }

        /// <summary>録音時間 (ms)。</summary>
        public int RecTimeLength { get; private set; }

        public string AuthorID { get { return Text(0x00C, 16); } }

        public string WorkTypeID { get { return Text(0x100, 16); } }

        public string Notes { get { return Text(0x31E, 64); } }

        public DssAttributeFlag AttributeFlag { get { return header != null && header[0x116] == 1 ? DssAttributeFlag.ProtectedForWrite : DssAttributeFlag.None; } }

        public DateTime RecStartDateTime { get { return Date(0x026); } }

        public DateTime RecEndDateTime { get { return Date(0x032); } }

        public int PriorityLevel { get { return header == null ? 0 : header[0x114]; } }

        public DssPriorityStatus PriorityStatus { get { return header != null && header[0x115] == 1 ? DssPriorityStatus.Set : DssPriorityStatus.NotSet; } }

        public int JobNumber
        {
            get
            {
                int number = 0;
                if (header == null || int.TryParse(Text(0x01C, 8), NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                return Fail<int>(DssHeaderResult.Error);
            }
        }

        public DssOptionItem[] OptionItems
        {
            get
            {
                if (header == null)
                {
                    return null;
                }
                var items = new DssOptionItem[10];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].Name = Text(0x140 + i * 32, 16);
                    items[i].Id = Text(0x150 + i * 32, 16);
                }
                return items;
            }
        }

        /// <summary>
        /// ファイルを読み、ヘッダー制御を返します。
        /// </summary>
        public static DssHeaderControl GetHeaderControl(string path, bool writable)
        {
            var control = new DssHeaderControl();
            DssHeaderResult result;
            try
            {
                result = control.Read(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                result = DssHeaderResult.Error;
            }
            if (result == DssHeaderResult.Success)
            {
                return control;
            }
            if (EnableThrowException)
            {
                throw new DssHeaderException(result);
            }
            return new DssHeaderControl();
        }

        /// <summary>
        /// 録音開始・終了日時を返します。
        /// </summary>
        public DssHeaderResult GetHeaderInfo(out DssHeaderInfo info)
        {
            info = default(DssHeaderInfo);
            if (header == null)
            {
                return DssHeaderResult.NotSupported;
            }
            if (!TryDate(0x026, out info.RecStartDateTime) || !TryDate(0x032, out info.RecEndDateTime))
            {
                return DssHeaderResult.Error;
            }
            return DssHeaderResult.Success;
        }

        public void Dispose()
        {
        }

        private DssHeaderResult Read(string path)
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                byte[] head = reader.ReadBytes(ProHeaderSize);
                if (head.Length >= 12 && Ascii(head, 0, 4) == "RIFF" && Ascii(head, 8, 4) == "WAVE")
                {
                    return ReadWave(reader);
                }
                int size;
                string kind = head.Length >= 4 ? head[0] + Ascii(head, 1, 3) : string.Empty;
                switch (kind)
                {
                    case "2dss": size = HeaderSize; break;
                    case "3ds2": size = ProHeaderSize; break;
                    case "0enc": size = HeaderSize; break;
                    default: return DssHeaderResult.NotSupported;
                }
                if (head.Length < size)
                {
                    return DssHeaderResult.Error;
                }
                FileFormat = (DssFileFormat)head[0x118];
                EncryptionStatus = head[0x117] != 0 ? DssEncryptStatus.Encrypted : DssEncryptStatus.NotEncrypted;
                RecTimeLength = BitConverter.ToInt32(head, 0x110);
                switch (head[0x119])
                {
                    case 15: case 17: QualityDetail = new DssQualityDetail { Quality = DssQuality.LongPlay }; break;
                    case 16: case 18: QualityDetail = new DssQualityDetail { Quality = DssQuality.StandardPlay }; break;
                    case 19: QualityDetail = new DssQualityDetail { Quality = DssQuality.QualityPlay }; break;
                }
                if (head[0] != 0)
                {
                    header = head;
                }
                return DssHeaderResult.Success;
            }
        }

        private DssHeaderResult ReadWave(BinaryReader reader)
        {
            reader.BaseStream.Position = 12;
            long byteRate = 0;
            while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
            {
                string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                long size = reader.ReadUInt32();
                long next = reader.BaseStream.Position + size + (size & 1);
                if (id == "fmt " && size >= 16)
                {
                    reader.ReadBytes(8);
                    byteRate = reader.ReadUInt32();
                }
                else if (id == "data" && byteRate > 0)
                {
                    FileFormat = DssFileFormat.Wave;
                    RecTimeLength = (int)(size * 1000 / byteRate);
                    return DssHeaderResult.Success;
                }
                reader.BaseStream.Position = next;
            }
            return DssHeaderResult.Error;
        }

        private string Text(int offset, int size)
        {
            return header == null ? string.Empty : Ascii(header, offset, size).TrimEnd(' ', '\0');
        }

        private DateTime Date(int offset)
        {
            DateTime value = DateTime.MinValue;
            if (header == null || TryDate(offset, out value))
            {
                return value;
            }
            return Fail<DateTime>(DssHeaderResult.Error);
        }

        private bool TryDate(int offset, out DateTime value)
        {
            return DateTime.TryParseExact(Text(offset, 12), "yyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out value);
        }

        private static T Fail<T>(DssHeaderResult result)
        {
            if (EnableThrowException)
            {
                throw new DssHeaderException(result);
            }
            return default(T);
        }

        private static string Ascii(byte[] bytes, int offset, int size)
        {
            return Encoding.ASCII.GetString(bytes, offset, size);
        }
    }
}
