/*
 * Test helpers that point the program's per-user settings at a throwaway folder, edit a loaded
 * ConfigXml so its folders land inside that folder, and write recording files with a fixed-offset
 * header or as WAV files. A test creates a Sandbox first, builds paths with Combine, then writes
 * files and settings under it, and disposes the Sandbox at the end.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

// The program keeps its settings in one per-user file, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DSS.App.FileDownloader.Tests
{
    /// <summary>
    /// A temporary folder that stands in for ApplicationData (XDG_CONFIG_HOME) during one test.
    /// </summary>
    public sealed class Sandbox : IDisposable
    {
        private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        /// <summary>
        /// The GUID suffix gives each Sandbox its own folder, so leftovers from an earlier run
        /// never collide.
        /// </summary>
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "fd-test-" + Guid.NewGuid().ToString("N"));

        public Sandbox()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        }

        /// <summary>
        /// Joins the parts under Root in order; with no parts it returns Root itself.
        /// </summary>
        public string Combine(params string[] parts)
        {
            string path = Root;
            foreach (string part in parts)
            {
                path = Path.Combine(path, part);
            }
            return path;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }

    public static class ConfigEdit
    {
        /// <summary>Puts every folder of the settings at folderRoot\&lt;folder ID&gt; and sets the temp and offline folders.</summary>
        public static void MoveFolders(this ConfigXml config, string folderRoot, string tempFolderPath, string offlineFolderPath)
        {
            // The descendant axis also matches IDs nested deeper under Folders, so sub folders are
            // moved too.
            foreach (XmlNode id in config.ConfigXmlDoc.SelectNodes("/Config/Folders//ID"))
            {
                config.CreateFolderInfoXml(id.InnerText).Path = Path.Combine(folderRoot, id.InnerText);
            }
            config.ConfigXmlDoc.SelectSingleNode("/Config/TempFolderPath").InnerText = tempFolderPath;
            config.ConfigXmlDoc.SelectSingleNode("/Config/OfflineFolderPath").InnerText = offlineFolderPath;
        }

        /// <summary>Adds sub folder "Sub1" (a copy of the custom folder's settings) inside the custom folder.</summary>
        public static XmlElement AddSubFolder(this ConfigXml config)
        {
            XmlNode custom = config.ConfigXmlDoc.SelectSingleNode("//CustomFolder");
            XmlElement sub = config.ConfigXmlDoc.CreateElement("SubFolder");
            // The copy is taken before the append, so the new element does not end up inside its
            // own copy.
            sub.InnerXml = custom.InnerXml;
            sub["ID"].InnerText = "Sub1";
            custom.AppendChild(sub);
            return sub;
        }
    }

    /// <summary>
    /// Writes recordings in the stand-in header layout of stubs/DssFormat (README).
    /// </summary>
    public static class StandInFile
    {
        /// <summary>A .dss (version 2) or .ds2 (version 3) recording with a header.</summary>
        public static void WriteDss(string path, string author, int jobNumber, string worktype, DateTime start, int lengthMs, byte[] payload = null)
        {
            bool pro = Path.GetExtension(path).ToLowerInvariant() == ".ds2";
            // The extension check ignores case, so ".DS2" also gets the 1536-byte header with
            // version byte 3.
            byte[] header = new byte[pro ? 1536 : 1024];
            header[0] = (byte)(pro ? 3 : 2);
            Text(header, 0x001, 3, pro ? "ds2" : "dss");
            Text(header, 0x00C, 16, author);
            // Each text field is padded with spaces to its width, e.g. job 42 becomes "42" plus
            // six spaces in the 8 bytes at 0x01C.
            Text(header, 0x01C, 8, jobNumber.ToString());
            Text(header, 0x026, 12, start.ToString("yyMMddHHmmss"));
            // The end stamp is start plus the length, e.g. 09:00:00 with 90000 ms gives 09:01:30,
            // and both stamps have twelve characters.
            Text(header, 0x032, 12, start.AddMilliseconds(lengthMs).ToString("yyMMddHHmmss"));
            Text(header, 0x100, 16, worktype);
            // Written as four bytes in the machine's byte order.
            BitConverter.GetBytes(lengthMs).CopyTo(header, 0x110);
            header[0x118] = (byte)(pro ? 2 : 1);
            header[0x119] = (byte)(pro ? 19 : 16);
            // The default payload names the file, so every recording has different content.
            Write(path, header, payload ?? Encoding.ASCII.GetBytes("payload of " + Path.GetFileName(path)));
        }

        /// <summary>A PCM RIFF/WAVE file of the given length.</summary>
        public static void WriteWav(string path, int sampleRate, short channels, int lengthMs)
        {
            int byteRate = sampleRate * channels * 2;
            // For example 8000 Hz, 1 channel: byteRate 16000, and 1500 ms gives 24000 data bytes;
            // the long cast keeps the product from overflowing int.
            int dataSize = (int)((long)byteRate * lengthMs / 1000);
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts "WAVE" (4), the fmt chunk (24) and the data chunk header
                // (8) plus the samples.
                writer.Write(36 + dataSize);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write(channels);
                writer.Write(sampleRate);
                writer.Write(byteRate);
                writer.Write((short)(channels * 2));
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataSize);
                // The samples are all zero bytes, i.e. silence.
                writer.Write(new byte[dataSize]);
            }
        }

        private static void Text(byte[] header, int offset, int size, string value)
        {
            // A value longer than size is cut to its first size bytes, since only size bytes are
            // copied.
            byte[] padded = Encoding.ASCII.GetBytes((value ?? string.Empty).PadRight(size));
            Array.Copy(padded, 0, header, offset, size);
        }

        private static void Write(string path, byte[] header, byte[] payload)
        {
            // The target folder is created first, so recordings can be placed in folders that do
            // not exist yet; File.Create then overwrites any existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                stream.Write(header, 0, header.Length);
                stream.Write(payload, 0, payload.Length);
            }
        }
    }
}
