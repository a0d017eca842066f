/*
 * Exercises the config file through its life cycle and checks how a downloaded recording is routed
 * to a folder. Each test runs in a Sandbox scope, and most start from new ConfigXml(true), which
 * creates the settings file from the installed default the first time. CreateConfig moves every
 * folder into the sandbox, and the XML helpers write routing rules and advanced download settings
 * straight into ConfigXmlDoc, which the tests then Save. CreateFileFromDeviceFolderB writes a
 * recording into a sandbox device folder B and wraps it in a DictationFile, whose
 * SetRoutingInformation picks the destination from the folder list and the config. Folder edits
 * reach the file through UpdateFromProperty followed by Save.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace DSS.App.FileDownloader.Tests
{
    /// <summary>
    /// Config.xml (first start, custom configuration, backup, round trip), the folders and DictationFile's routing.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// The first start's settings, with every folder, the temp and the offline folder moved under the sandbox
        /// (absolute paths: [MyDocument] does not follow HOME at run time under Mono). The folders themselves
        /// are not created, only their common parent "dl", so each is reachable.
        /// </summary>
        private static ConfigXml CreateConfig(Sandbox sandbox)
        {
            ConfigXml config = new ConfigXml(true);
            config.MoveFolders(sandbox.Combine("dl"), sandbox.Combine("temp"), sandbox.Combine("offline"));
            config.Save();
            Directory.CreateDirectory(sandbox.Combine("dl"));
            return config;
        }

        /// <summary>A recording in the recorder's folder B, as the program builds it.</summary>
        private static DictationFile CreateFileFromDeviceFolderB(Sandbox sandbox, string author, string worktype)
        {
            string deviceFolderPath = sandbox.Combine("device", "DSS_FLDB");
            // Writes REC0001.DSS into a sandbox "DSS_FLDB" directory with the given author and
            // worktype.
            StandInFile.WriteDss(Path.Combine(deviceFolderPath, "REC0001.DSS"), author, 1, worktype, new DateTime(2024, 5, 1, 9, 0, 0), 5000);
            // The device folder is typed FolderB, so a file that no rule claims lands in download
            // folder B.
            return new DictationFile("REC0001.DSS", new DeviceDictationFolder(DictationFolder.FolderType.FolderB, deviceFolderPath));
        }

        private static void AddRule(ConfigXml config, int priority, string author, string worktype, string folderID)
        {
            XmlDocument doc = config.ConfigXmlDoc;
            XmlElement rule = doc.CreateElement("Rule");
            rule.InnerXml = string.Format("<Priority>{0}</Priority><AuthorID>{1}</AuthorID><WorktypeID>{2}</WorktypeID><SpecificFolderID>{3}</SpecificFolderID>", priority, author, worktype, folderID);
            // Rules are appended in call order; Priority, not list position, decides which one
            // applies.
            doc.SelectSingleNode("/Config/AdvancedDownload/RoutingRuleList").AppendChild(rule);
        }

        private static void EnableAdvancedDownload(ConfigXml config, ConfigXml.RoutingRule rule, string specificFolderID)
        {
            XmlNode advanced = config.ConfigXmlDoc.SelectSingleNode("/Config/AdvancedDownload");
            advanced["Enabled"].InnerText = "Yes";
            // The routing mode is stored as the enum member's name.
            advanced["RoutingRule"].InnerText = rule.ToString();
            advanced["SpecificFolderID"].InnerText = specificFolderID;
        }

        [Fact]
        public void FirstStartCopiesTheInstalledDefault()
        {
            using (new Sandbox())
            {
                Assert.False(File.Exists(ConfigXmlBase.GetFilePath()));

                ConfigXml config = new ConfigXml(true);

                string installed = Path.Combine(RegistryAccesser.GetInstallFolderPath(), "Config.xml");
                // The first start copies the installed Config.xml text unchanged.
                Assert.Equal(File.ReadAllText(installed), File.ReadAllText(ConfigXmlBase.GetFilePath()));
                // Seven download folders; the full list adds the tray first and the custom folder
                // last, nine in all.
                Assert.Equal(7, config.GetDownloadFolderList().Count);
                Assert.Equal(9, config.GetAllFolderList().Count);
                Assert.False(config.EnablesAdvancedDownload);
                Assert.DoesNotContain(config.GetRenameFormatList(), item => item.Enables);
            }
        }

        [Fact]
        public void CustomConfigurationWinsOverTheDefault()
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Minoza");
            // Existence is recorded, because this folder lies outside the sandbox and must be
            // removed only if this test created it.
            bool rootExisted = Directory.Exists(root);
            string customPath = Path.Combine(root, "FileDownloader", "CustomConfig.xml");
            using (new Sandbox())
            {
                try
                {
                    XmlDocument custom = new XmlDocument();
                    custom.Load(Path.Combine(RegistryAccesser.GetInstallFolderPath(), "Config.xml"));
                    custom.SelectSingleNode("/Config/OfflineFolderPath").InnerText = "/srv/offline";
                    Directory.CreateDirectory(Path.GetDirectoryName(customPath));
                    custom.Save(customPath);

                    // A custom configuration file present on start overrides the installed
                    // default's offline path.
                    Assert.Equal("/srv/offline", new ConfigXml(true).OfflineFolderPath);
                }
                finally
                {
                    // Removed even on failure, or every later test would load the custom file.
                    File.Delete(customPath);
                    if (!rootExisted)
                    {
                        Directory.Delete(root, true);
                    }
                }
            }
        }

        [Fact]
        public void SaveKeepsThePreviousFileAsBackup()
        {
            using (new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                string previous = File.ReadAllText(ConfigXmlBase.GetFilePath());
                config.ConfigXmlDoc.SelectSingleNode("/Config/TempFolderPath").InnerText = "changed";
                config.Save();

                // Config.bak next to Config.xml holds the text as it was before this save.
                Assert.Equal(previous, File.ReadAllText(Path.Combine(Path.GetDirectoryName(ConfigXmlBase.GetFilePath()), "Config.bak")));
            }
        }

        [Fact]
        public void BrokenConfigIsRestoredFromTheBackup()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                config.ConfigXmlDoc.SelectSingleNode("/Config/TempFolderPath").InnerText = sandbox.Combine("saved");
                config.Save();
                config.Save(); // the second save keeps the first one's file as Config.bak
                // Leaves the element unclosed, so Config.xml no longer parses.
                File.WriteAllText(ConfigXmlBase.GetFilePath(), "<Config><Folders>");

                // The load falls back to Config.bak, which holds the first save with the "saved"
                // temp path.
                Assert.Equal(sandbox.Combine("saved"), new ConfigXml(true).TempFolderPath);
            }
        }

        [Fact]
        public void BrokenConfigWithoutBackupFails()
        {
            using (new Sandbox())
            {
                // Creates Config.xml without any Save, so no Config.bak is written here.
                new ConfigXml(true);
                File.WriteAllText(ConfigXmlBase.GetFilePath(), "<Config><Folders>");

                Assert.Throws<XmlException>(() => new ConfigXml(true));
            }
        }

        /// <summary>
        /// Custom1 is used even though its directory was never created; Sub1 under it is missing,
        /// so the file goes to its device folder, B, and the flag records it.
        /// </summary>
        [Theory]
        [InlineData("Custom1", "Custom1", false)]
        [InlineData("Sub1", "FolderB", true)]
        public void SpecifiedFolderTakesTheFileUnlessItIsAMissingSubFolder(string specifiedID, string expectedFolder, bool cannotGet)
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = CreateConfig(sandbox);
                config.AddSubFolder()["Path"].InnerText = sandbox.Combine("dl", "Custom1", "Sub1");
                EnableAdvancedDownload(config, ConfigXml.RoutingRule.SpecifiedFolder, specifiedID);
                config.Save();
                DictationFile file = CreateFileFromDeviceFolderB(sandbox, "AUTH", "WT");

                // Returns true in both cases; the fallback shows only in the destination and the
                // flag.
                Assert.True(file.SetRoutingInformation(config.GetDownloadFolderList(), config));

                Assert.Equal(sandbox.Combine("dl", expectedFolder), file.DestinationFolderPath);
                Assert.Equal(cannotGet, file.CanNotGetSpecificFolder);
            }
        }

        [Theory]
        [InlineData("AUTH", "WT", "FolderD")]
        [InlineData("AUTH", "OTHER", "FolderC")]
        [InlineData("NOBODY", "WT", "FolderB")]
        public void RuleListTakesTheFirstMatchingRuleByPriority(string author, string worktype, string expectedFolder)
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = CreateConfig(sandbox);
                // Lower Priority numbers are tried first: AUTH/WT matches priority 2 (FolderD)
                // before priority 3; AUTH/OTHER matches only priority 3, whose empty worktype
                // matches any worktype (FolderC); NOBODY matches none and goes to device folder B.
                AddRule(config, 3, "AUTH", "", "FolderC");
                AddRule(config, 2, "AUTH", "WT", "FolderD");
                AddRule(config, 1, "SOMEONE", "WT", "FolderE");
                EnableAdvancedDownload(config, ConfigXml.RoutingRule.RoutingRuleList, "DownloadTray");
                config.Save();
                DictationFile file = CreateFileFromDeviceFolderB(sandbox, author, worktype);

                Assert.True(file.SetRoutingInformation(config.GetDownloadFolderList(), config));

                Assert.Equal(sandbox.Combine("dl", expectedFolder), file.DestinationFolderPath);
            }
        }

        /// <summary>[MyDocument] is replaced only at the start of a path; inside one it is a folder name.</summary>
        [Theory]
        [InlineData("[MyDocument]", false)]
        [InlineData("gone/away", true)]
        public void DestinationIsUsedAsWrittenUnlessUnreachableThenTheOfflineFolder(string parent, bool unreachable)
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = CreateConfig(sandbox);
                // A real directory named "[MyDocument]", so the first case's parent exists and the
                // path is used exactly as written.
                Directory.CreateDirectory(sandbox.Combine("dl", "[MyDocument]"));
                FolderInfoXml folderB = config.CreateFolderInfoXml("FolderB");
                // For "gone/away" the parent does not exist, so the destination is unreachable.
                folderB.Path = sandbox.Combine("dl", parent, "B");
                // Encryption is set on folder B and must reach the file even when the file is sent
                // to the offline folder.
                folderB.Encryption = true;
                DictationFile file = CreateFileFromDeviceFolderB(sandbox, "AUTH", "WT");

                Assert.True(file.SetRoutingInformation(config.GetDownloadFolderList(), config));

                // Unreachable files go to "Folder B" under the offline folder.
                Assert.Equal(unreachable ? Path.Combine(sandbox.Combine("offline"), "Folder B") : folderB.Path, file.DestinationFolderPath);
                Assert.Equal(unreachable, file.DestinationFolder is OfflineFolder);
                Assert.True(file.EnablesEncryption);
            }
        }

        [Fact]
        public void PasswordSetInTheSettingsIsStoredEncryptedAndReadsBack()
        {
            using (new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                DownloadFolder folderA = config.GetDownloadFolderList()[0];
                DownloadFolderProperty property = new DownloadFolderProperty(folderA);
                property.Encryption = PropertyBase.YesNo.Yes;
                property.Password = "secret7";
                property.Password = property.Password;   // the grid commits its placeholder unchanged
                // Copies the page into the folder; Save then writes it to Config.xml.
                folderA.UpdateFromProperty(property);
                config.Save();

                string stored = new ConfigXml(true).ConfigXmlDoc.SelectSingleNode("//FolderA/Password").InnerText;
                Assert.NotEqual("", stored);
                DownloadFolder loaded = new ConfigXml(true).GetDownloadFolderList()[0];
                Assert.True(loaded.EnablesEncryption);
                // The stored value reads back as the original password.
                Assert.Equal("secret7", loaded.EncryptionPassword);
            }
        }

        [Fact]
        public void EditedFormatAttributeSetsTheTargetFormatAndSubFolderPathFollowsItsName()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = CreateConfig(sandbox);
                // Adds Sub1, which follows the nine default folders at index 9 of the full list.
                config.AddSubFolder();
                DownloadFolder folderA = config.GetDownloadFolderList()[0];
                DownloadFolderProperty property = new DownloadFolderProperty(folderA);
                property.FormatConversion.FormatConversionEnabled = PropertyBase.YesNo.Yes;
                // Only the attribute is set; the target format is derived from it when the folder
                // is updated.
                property.FormatConversion.FormatAttributeValue = DictationFile.FormatAttribute.DSS137kbps12kHzMonoSP;
                folderA.UpdateFromProperty(property);
                SubFolder sub = (SubFolder)DictationTrayFolder.CreateInstance(config, config.CreateFolderInfoXml("Sub1"));
                SubFolderProperty subProperty = new SubFolderProperty(sub);
                subProperty.NameDirect = "Letters";
                sub.UpdateFromProperty(subProperty);
                config.Save();

                ConfigXml loaded = new ConfigXml(true);
                DownloadFolder loadedA = loaded.GetDownloadFolderList()[0];
                Assert.True(loadedA.EnablesFormatConvert);
                // A DSS attribute yields the Dss target format after reload.
                Assert.Equal(DSS.DssFormat.DssFileFormat.Dss, loadedA.TargetFormat);
                DictationTrayFolder loadedSub = loaded.GetAllFolderList()[9];
                Assert.Equal("Letters", loadedSub.AliasFolderName);
                // The sub folder's path is rebuilt from its new name under the custom folder's
                // path.
                Assert.Equal(Path.Combine(sandbox.Combine("dl", "Custom1"), "Letters"), loadedSub.FolderPath);
            }
        }
    }
}
