/*
 * Tests that run Program.Download on recordings written to the sandbox's "device" folder, with
 * every PC folder under the sandbox's "pc" folder. Each test saves its configuration first,
 * because Program.Download builds a fresh ConfigXml for every file. Record writes a recording,
 * Download routes it by the name of its device folder, and Landed lists what arrived in one PC
 * folder. The default renaming joins AuthorID and JobNumber with an underscore, so the default
 * recording lands as JOHN_12.DSS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DSS.DssFormat;
using Xunit;

namespace DSS.App.FileDownloader.Tests
{
    /// <summary>
    /// The download of a recorder's files as the program runs it (Program.Download per file): where and under
    /// which name a file lands, duplicates, name collisions, conversion and encryption.
    /// </summary>
    public class DownloadTests
    {
        /// <summary>
        /// The common recording start. Record's startSeconds shifts it, which is how the tests make
        /// recordings that are not duplicates of each other.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 5, 9, 30, 0);

        /// <summary>
        /// The first start's settings with every folder, the temp and the offline folder under the sandbox's "pc"
        /// (created, so the folders are reachable), the given rename items on and the separator.
        /// </summary>
        private static ConfigXml CreateConfig(Sandbox sandbox, string separator, params ConfigXml.RenameFormat[] rename)
        {
            ConfigXml config = new ConfigXml(true);
            config.MoveFolders(sandbox.Combine("pc"), sandbox.Combine("pc", "Temp"), sandbox.Combine("offline"));
            // The separator is given by name; the tests show "Underscore" gives "_", "Hyphen"
            // gives "-" and "None" gives nothing.
            config.ConfigXmlDoc.SelectSingleNode("/Config/Rename/Separator").InnerText = separator;
            foreach (ConfigXml.RenameFormat format in rename)
            {
                // Selects the rename item whose Format text equals the enum name, e.g.
                // Item[Format='AuthorID'], so the enum names must match the config's Format
                // entries.
                config.ConfigXmlDoc.SelectSingleNode("/Config/Rename/Item[Format='" + format + "']/Enabled").InnerText = "Yes";
            }
            // Saved so that the ConfigXml built inside Program.Download reads these settings.
            config.Save();
            Directory.CreateDirectory(sandbox.Combine("pc"));
            return config;
        }

        private static ConfigXml CreateConfig(Sandbox sandbox)
        {
            return CreateConfig(sandbox, "Underscore", ConfigXml.RenameFormat.AuthorID, ConfigXml.RenameFormat.JobNumber);
        }

        /// <summary>A stand-in recording in the recorder's folder (DSS_FLDA or DSS_FLDB).</summary>
        private static string Record(Sandbox sandbox, string deviceFolder, string name, string author = "JOHN", int job = 12, int lengthMs = 60000, int startSeconds = 0)
        {
            // The device folder name later chooses the folder type: files under DSS_FLDA land in
            // FolderA, files under DSS_FLDB in FolderB.
            string path = sandbox.Combine("device", deviceFolder, name);
            StandInFile.WriteDss(path, author, job, "LETTER", Start.AddSeconds(startSeconds), lengthMs);
            return path;
        }

        /// <summary>Downloads one file of the recorder as the program does, with the given password answers.</summary>
        private static DictationFile.OperationResult Download(string path, Func<string, string> askPassword = null, Action<string> informFailed = null)
        {
            string folderPath = Path.GetDirectoryName(path);
            // First throws when the folder name is not in OldDeviceFolderNameTable, so recordings
            // must sit in a folder the table knows.
            DictationFolder.FolderType type = DeviceDictationFolder.OldDeviceFolderNameTable.First(info => info.Name == Path.GetFileName(folderPath)).Type;
            DictationFile file = new DictationFile(Path.GetFileName(path), new DeviceDictationFolder(type, folderPath));
            // Defaults: no decryption password (null), and a failure callback that does nothing.
            return Program.Download(file, askPassword ?? (name => null), informFailed ?? (name => { }));
        }

        private static string[] Landed(Sandbox sandbox, string folderID)
        {
            string folder = sandbox.Combine("pc", folderID);
            // A missing folder gives an empty list instead of throwing. Ordinal order puts '#' and
            // '$' names before letters, e.g. "#_#.WAV" before "JOHN_12.DSS".
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name, StringComparer.Ordinal).ToArray() : new string[0];
        }

        private static void Update(ConfigXml config, string folderID, Action<FolderInfoXml> change)
        {
            // The node returned for the folder ID is changed by the callback and then written by
            // Save.
            change(config.CreateFolderInfoXml(folderID));
            config.Save();
        }

        [Fact]
        public void EachFileLandsInTheFolderOfItsTypeUnderTheRenamedName()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox);
                string dss = Record(sandbox, "DSS_FLDA", "DS000001.DSS");
                string ds2 = Record(sandbox, "DSS_FLDB", "DS000002.DS2", "MARY", 13);

                // Each file is renamed to AuthorID_JobNumber and keeps its source extension.
                Assert.Equal(DictationFile.OperationResult.Success, Download(dss));
                Assert.Equal(DictationFile.OperationResult.Success, Download(ds2));

                Assert.Equal(new[] { "JOHN_12.DSS" }, Landed(sandbox, "FolderA"));
                Assert.Equal(new[] { "MARY_13.DS2" }, Landed(sandbox, "FolderB"));
                // The copy is byte-identical to the source.
                Assert.Equal(File.ReadAllBytes(ds2), File.ReadAllBytes(sandbox.Combine("pc", "FolderB", "MARY_13.DS2")));
            }
        }

        [Fact]
        public void SecondRunIsADuplicateAndCopiesNothing()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox);
                string dss = Record(sandbox, "DSS_FLDA", "DS000001.DSS");
                string wav = sandbox.Combine("device", "DSS_FLDA", "NOTE0001.WAV");
                StandInFile.WriteWav(wav, 8000, 1, 2000);
                File.SetLastWriteTime(wav, Start);
                // The first run copies both files; its results are not checked.
                Download(dss);
                Download(wav);

                // Without a header the times come from the files: the copy keeps the source's last write time.
                Assert.Equal(DictationFile.OperationResult.NotOccurredBecauseSameDictation, Download(dss));
                Assert.Equal(DictationFile.OperationResult.NotOccurredBecauseSameDictation, Download(wav));
                // The WAV has no author or job, so each missing rename value becomes "#", giving
                // "#_#.WAV". Nothing new lands on the second run.
                Assert.Equal(new[] { "#_#.WAV", "JOHN_12.DSS" }, Landed(sandbox, "FolderA"));
            }
        }

        [Fact]
        public void OtherRecordingsWithATakenNameGetTheFirstFreeNumber()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox);
                // This first copy takes JOHN_12.DSS. Later recordings with other start times get
                // the lowest free suffix, _1 and then _2.
                Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS"));

                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000002.DSS", startSeconds: 600)));
                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000003.DSS", startSeconds: 1200)));

                Assert.Equal(new[] { "JOHN_12.DSS", "JOHN_12_1.DSS", "JOHN_12_2.DSS" }, Landed(sandbox, "FolderA"));
            }
        }

        /// <summary>
        /// With equal times, a length 250 ms longer is still the same dictation and is not copied.
        /// At 400 ms it is a new file, so the margin lies between those values.
        /// </summary>
        [Theory]
        [InlineData(250, DictationFile.OperationResult.NotOccurredBecauseSameDictation, 1)]
        [InlineData(400, DictationFile.OperationResult.Success, 2)]
        public void SameTimesAreADuplicateOnlyWithinTheLengthMargin(int lengthDifference, DictationFile.OperationResult expected, int files)
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox);
                Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS"));

                Assert.Equal(expected, Download(Record(sandbox, "DSS_FLDA", "DS000002.DSS", lengthMs: 60000 + lengthDifference)));
                Assert.Equal(files, Landed(sandbox, "FolderA").Length);
            }
        }

        [Fact]
        public void RenameMarksMissingValuesAndSeparatesOnlyBetweenItems()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox, "Hyphen", ConfigXml.RenameFormat.JobNumber, ConfigXml.RenameFormat.WorktypeID, ConfigXml.RenameFormat.AuthorID);
                // A .DSS file under DSS_FLDB lands in FolderB; its worktype is the "LETTER" that
                // Record always writes.
                Download(Record(sandbox, "DSS_FLDB", "DS000001.DSS"));
                string wav = sandbox.Combine("device", "DSS_FLDB", "NOTE0001.WAV");
                StandInFile.WriteWav(wav, 8000, 1, 1000);
                Download(wav);

                // In the items' priority order (AuthorID, WorktypeID, JobNumber); a file without a header has no values.
                Assert.Equal(new[] { "#-#-#.WAV", "JOHN-LETTER-12.DSS" }, Landed(sandbox, "FolderB"));
            }
        }

        [Fact]
        public void RenameCutsTheNameAt200CharactersAndKeepsTheExtension()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                CreateConfig(sandbox, "None", ConfigXml.RenameFormat.FileName);
                // The name has 210 characters before ".DSS". With FileName renaming and separator
                // "None", only the base name is cut.
                string name = new string('x', 210) + ".DSS";

                Download(Record(sandbox, "DSS_FLDA", name));

                // The cut keeps 200 'x' characters and then adds ".DSS", so the landed name has
                // 204 characters.
                Assert.Equal(new[] { new string('x', 200) + ".DSS" }, Landed(sandbox, "FolderA"));
            }
        }

        /// <summary>The converted file starts with its container's mark (RIFF, or the ASF header GUID) and records the attribute's channels and rate.</summary>
        [Theory]
        [InlineData(false, DssFileFormat.Wave, DictationFile.FormatAttribute.PCM800kHz16bitMono, "JOHN_12.wav", 0x46464952u, 22, 8000)]
        [InlineData(true, DssFileFormat.Wave, DictationFile.FormatAttribute.PCM800kHz16bitMono, "JOHN_12.wav", 0x46464952u, 22, 8000)]
        [InlineData(true, DssFileFormat.Wma, DictationFile.FormatAttribute.WMA16kbps2205kHzMonoCBR, "JOHN_12.wma", 0x75B22630u, 32, 22050)]
        public void ConversionLeavesTheConvertedFileAndTheOriginalUnlessDeleted(bool deleteOriginal, DssFileFormat target, DictationFile.FormatAttribute attribute, string converted, uint mark, int channelsOffset, int rate)
        {
            using (Sandbox sandbox = new Sandbox())
            {
                // Turns conversion on for FolderA only, on the config that CreateConfig just
                // saved.
                Update(CreateConfig(sandbox), "FolderA", folder =>
                {
                    folder.FormatConversion = true;
                    folder.TargetFormat = target;
                    folder.FormatAttribute = attribute;
                    folder.DeletesOriginal = deleteOriginal;
                });

                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS")));

                // Without deletion both the renamed original and the converted file land. The
                // converted name takes the target's lowercase extension.
                Assert.Equal(deleteOriginal ? new[] { converted } : new[] { "JOHN_12.DSS", converted }, Landed(sandbox, "FolderA"));
                byte[] bytes = File.ReadAllBytes(sandbox.Combine("pc", "FolderA", converted));
                // Read little-endian, the first four bytes of a RIFF file give 0x46464952. In the
                // WAV case the channel count is at byte 22 and the sample rate follows at 24.
                Assert.Equal(mark, BitConverter.ToUInt32(bytes, 0));
                Assert.Equal(rate, BitConverter.ToInt32(bytes, channelsOffset + 2));
                Assert.Equal(1, BitConverter.ToInt16(bytes, channelsOffset));
                // Whatever the conversion put in the Temp folder must be gone afterwards.
                Assert.Empty(Directory.GetFileSystemEntries(sandbox.Combine("pc", "Temp")));
            }
        }

        /// <summary>A conversion that the converter refuses (a WMA attribute for a WAV target) is skipped; the encryption still runs.</summary>
        [Fact]
        public void ConversionThatCannotRunIsSkippedAndTheFileIsStillEncrypted()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                Update(CreateConfig(sandbox), "FolderA", folder =>
                {
                    folder.FormatConversion = true;
                    folder.TargetFormat = DssFileFormat.Wave;
                    // A WMA attribute for a WAV target: the download still reports Success and
                    // only the encrypted original lands, with the extension "$dss".
                    folder.FormatAttribute = DictationFile.FormatAttribute.WMA16kbps2205kHzMonoCBR;
                    folder.Encryption = true;
                    folder.Password = "secret";
                });

                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS")));

                Assert.Equal(new[] { "JOHN_12.$dss" }, Landed(sandbox, "FolderA"));
                Assert.Empty(Directory.GetFileSystemEntries(sandbox.Combine("pc", "Temp")));
            }
        }

        [Fact]
        public void EncryptionWithAPasswordGivesTheEncryptedFileOnly()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                Update(CreateConfig(sandbox), "FolderA", folder =>
                {
                    folder.Encryption = true;
                    folder.Password = "secret";
                    // Settings for FolderA: encryption with the High format and a fixed password,
                    // so no dialog is needed.
                    folder.EncryptionFormat = Encrypter.DssProEncryptionFormat.High;
                });

                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS")));
                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000002.DS2", "MARY", 13)));
                string wav = sandbox.Combine("device", "DSS_FLDA", "NOTE0001.WAV");
                StandInFile.WriteWav(wav, 8000, 1, 2000);
                Assert.Equal(DictationFile.OperationResult.Success, Download(wav));
                // The encrypted WAV is still recognized as the same dictation on a second
                // download.
                Assert.Equal(DictationFile.OperationResult.NotOccurredBecauseSameDictation, Download(wav));

                // DSS and WAV files get "$dss" and "$wav" extensions. The DS2 file keeps a ".ds2"
                // extension and still passes DecryptTest, so it is encrypted without a "$"
                // extension.
                Assert.Equal(new[] { "#_#.$wav", "JOHN_12.$dss", "MARY_13.ds2" }, Landed(sandbox, "FolderA"));
                string encrypted = sandbox.Combine("pc", "FolderA", "JOHN_12.$dss");
                Assert.Equal(2, File.ReadAllBytes(encrypted)[0x117]);
                Assert.True(new Decrypter().DecryptTest(encrypted, "secret"));
                Assert.False(new Decrypter().DecryptTest(encrypted, "wrong"));
                Assert.True(new Decrypter().DecryptTest(sandbox.Combine("pc", "FolderA", "MARY_13.ds2"), "secret"));
            }
        }

        /// <summary>Encryption with an empty password asks with the password dialog (answered here by a timer).</summary>
        [Theory]
        [InlineData(null, "JOHN_12.DSS")]
        [InlineData("typed", "JOHN_12.$dss")]
        public void EncryptionWithAnEmptyPasswordAsksAndCancelCopiesUnencrypted(string answer, string landed)
        {
            // A WinForms timer ticking every 100 ms answers the password dialog. ShowDialog runs a
            // modal message loop on this thread, and the timer ticks inside it while Download
            // waits.
            using (Sandbox sandbox = new Sandbox())
            using (Timer timer = new Timer { Interval = 100 })
            {
                Update(CreateConfig(sandbox), "FolderA", folder => folder.Encryption = true);
                string asked = null;
                timer.Tick += (sender, e) =>
                {
                    foreach (EncryptionProPasswordDialog dialog in Application.OpenForms.OfType<EncryptionProPasswordDialog>().ToList())
                    {
                        asked = dialog.FileName;
                        dialog.Password = answer;
                        // Setting DialogResult on a modal form closes it; a null answer cancels.
                        dialog.DialogResult = (answer == null) ? DialogResult.Cancel : DialogResult.OK;
                    }
                };
                timer.Start();

                Assert.Equal(DictationFile.OperationResult.Success, Download(Record(sandbox, "DSS_FLDA", "DS000001.DSS")));

                // The dialog receives the source file name, not the renamed one.
                Assert.Equal("DS000001.DSS", asked);
                Assert.Equal(new[] { landed }, Landed(sandbox, "FolderA"));
                // After cancel the copy is unencrypted, so DecryptTest with a null password gives
                // false. With "typed" it passes.
                Assert.Equal(answer != null, new Decrypter().DecryptTest(sandbox.Combine("pc", "FolderA", landed), answer));
            }
        }

        [Fact]
        public void EncryptedSourceToAConvertingFolderAsksUntilThePasswordIsRight()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                Update(CreateConfig(sandbox), "FolderB", folder =>
                {
                    folder.FormatConversion = true;
                    folder.TargetFormat = DssFileFormat.Wave;
                    folder.FormatAttribute = DictationFile.FormatAttribute.PCM1600kHz16bitStereo;
                });
                string source = Record(sandbox, "DSS_FLDB", "DS000002.ds2", "MARY", 13);
                // Encrypting onto its own path leaves the encrypted file at the source path, which
                // Encrypt returns.
                Assert.Equal(source, new Encrypter().Encrypt(source, source, DssFileFormat.DssPro, "right", Encrypter.DssProEncryptionFormat.Standard));
                Queue<string> answers = new Queue<string>(new[] { "wrong", "right" });
                List<string> failed = new List<string>();

                // "wrong" causes one failure callback with the source name, then "right" is asked
                // for and accepted. A third ask would make Dequeue throw on the empty queue.
                Assert.Equal(DictationFile.OperationResult.Success, Download(source, name => answers.Dequeue(), failed.Add));

                Assert.Empty(answers);
                Assert.Equal(new[] { "DS000002.ds2" }, failed);
                // The encrypted original is copied under its renamed name, and the converted WAV
                // lands beside it.
                Assert.Equal(new[] { "MARY_13.ds2", "MARY_13.wav" }, Landed(sandbox, "FolderB"));
                byte[] wave = File.ReadAllBytes(sandbox.Combine("pc", "FolderB", "MARY_13.wav"));
                // The bytes after the 44-byte WAV header are the source's payload text, so the
                // conversion used the decrypted content.
                Assert.Equal("payload of DS000002.ds2", Encoding.ASCII.GetString(wave, 44, wave.Length - 44));
                Assert.Empty(Directory.GetFileSystemEntries(sandbox.Combine("pc", "Temp")));
            }
        }

        /// <summary>
        /// The start's download of a device folder: an empty WAV in an encrypting folder is wrapped and encrypted, and a file
        /// whose folder cannot be made (Folder B's path is a plain file) does not stop the run; the "not moved" dialog shows.
        /// </summary>
        [Fact]
        public void OneFileThatFailsDoesNotStopTheRun()
        {
            using (Sandbox sandbox = new Sandbox())
            using (Timer timer = new Timer { Interval = 100 })
            {
                Update(CreateConfig(sandbox), "FolderA", folder =>
                {
                    folder.Encryption = true;
                    folder.Password = "secret";
                });
                // A plain file named FolderB stops that folder from being created, so the DSS_FLDB
                // recording fails.
                File.WriteAllText(sandbox.Combine("pc", "FolderB"), "not a folder");
                Record(sandbox, "DSS_FLDA", "A1.DSS");
                // An empty WAV still lands, encrypted as "#_#.$wav".
                File.WriteAllBytes(sandbox.Combine("device", "DSS_FLDA", "A0.WAV"), new byte[0]);
                Record(sandbox, "DSS_FLDB", "B1.DSS");
                // Closes the not-moved dialog that Main shows when a file fails; Main blocks until
                // it closes.
                timer.Tick += (sender, e) => Application.OpenForms.OfType<MoveFinishMessageDialog>().ToList().ForEach(dialog => dialog.Close());
                timer.Start();

                // Exit code 1 comes from the failed B1.DSS, while FolderA still receives both of
                // its files.
                Assert.Equal(1, Program.Main(new[] { sandbox.Combine("device") }));

                Assert.Equal(new[] { "#_#.$wav", "JOHN_12.$dss" }, Landed(sandbox, "FolderA"));
            }
        }

        [Fact]
        public void NotMovedMessageLinksItsLinkWords()
        {
            using (MoveFinishMessageDialog dialog = new MoveFinishMessageDialog())
            {
                LinkArea area = dialog.DescriptionLinkLabelLinkArea;

                Assert.EndsWith(" Open Folder Settings", dialog.DescriptionLinkLabelText);
                // The link area starts at the trailing words and runs to the end of the text.
                Assert.Equal("Open Folder Settings", dialog.DescriptionLinkLabelText.Substring(area.Start));
            }
        }
    }
}
