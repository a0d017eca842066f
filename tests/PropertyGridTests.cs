/*
 * Drives the folder settings window and its folder pages the way a PropertyGrid does. Properties
 * are read through the page's own TypeConverter (Grid), and drop-down lists through
 * GetStandardValues, with a context that carries the edited object (Values). Edits go through
 * PropertyDescriptor.SetValue, as a grid commit would. Error boxes opened during an edit are
 * counted and closed by a WinForms timer (ErrorBoxes), so rename checks can be asserted without a
 * user. Each test works inside a Sandbox scope, and AddSubFolder prepares a custom folder with a
 * sub folder and real directories on disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DSS.DssFormat;
using GlossaryLibrary;
using Xunit;

namespace DSS.App.FileDownloader.Tests
{
    /// <summary>
    /// The folder settings window and its property grid, read as the PropertyGrid reads them: through the
    /// TypeConverter of the selected object and of its expandable FormatConversion.
    /// </summary>
    public class PropertyGridTests
    {
        /// <summary>
        /// Default attribute filter, so Grid returns only what a grid would show; tests pass an
        /// empty array to also see properties hidden from the grid.
        /// </summary>
        private static readonly Attribute[] Browsable = new Attribute[] { BrowsableAttribute.Yes };

        /// <summary>
        /// Minimal descriptor context that only carries Instance: converters that build their list
        /// from the edited object read it from there, while container, property descriptor and
        /// services are all null.
        /// </summary>
        private sealed class Context : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            public object GetService(Type serviceType) { return null; }
        }

        /// <summary>
        /// Asks the page's own converter, as the grid does for the selected object and for an
        /// expandable child such as FormatConversion; a null filter falls back to Browsable.
        /// </summary>
        private static PropertyDescriptorCollection Grid(object page, Attribute[] attributes = null)
        {
            return TypeDescriptor.GetConverter(page).GetProperties(null, page, attributes ?? Browsable);
        }

        private static string[] Values(TypeConverter converter, object instance)
        {
            // Every standard value is cast to string, so a converter that offers non-string values
            // makes this throw InvalidCastException.
            return converter.GetStandardValues(new Context { Instance = instance }).Cast<string>().ToArray();
        }

        /// <summary>Runs the action, closing (and counting) every error box it opens.</summary>
        private static int ErrorBoxes(Action action)
        {
            // Each tick counts and closes every open form, so the caller must have no other form
            // open, or it is counted too.
            int count = 0;
            // A WinForms timer ticks only while messages are pumped, so it fires while a modal box
            // runs its own loop inside the action; an action that opens no box finishes before any
            // tick and returns 0.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToArray takes a snapshot, because closing a form removes it from
                    // Application.OpenForms during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        count++;
                        form.Close();
                    }
                };
                timer.Start();
                // Runs synchronously on this thread; a box stays open until the next tick (100 ms)
                // closes it, and only then does the action continue.
                action();
            }
            // Read after the using block disposed the timer, so no late tick can change it.
            return count;
        }

        private static T Find<T>(Control parent) where T : Control
        {
            // Looks only at direct children and throws InvalidOperationException when there is
            // none of type T.
            return parent.Controls.OfType<T>().First();
        }

        /// <summary>Adds sub folder "Sub1", "Letters", inside the custom folder moved to "parent", which holds Letters and Taken.</summary>
        private static SubFolderProperty AddSubFolder(Sandbox sandbox, ConfigXml config)
        {
            // Moves the first CustomFolder's path into the sandbox, so the sub folder's siblings
            // can be created there.
            config.ConfigXmlDoc.SelectSingleNode("//CustomFolder/Path").InnerText = sandbox.Combine("parent");
            XmlElement subNode = config.AddSubFolder();
            subNode["Name"].InnerText = "Letters";
            subNode["Path"].InnerText = sandbox.Combine("parent", "Letters");
            // "Taken" exists on disk so that renaming to it collides, and "Letters" exists so that
            // a saved rename can move it.
            Directory.CreateDirectory(sandbox.Combine("parent", "Taken"));
            Directory.CreateDirectory(sandbox.Combine("parent", "Letters"));
            // The cast throws if the instance built from the "Sub1" info is not a SubFolder.
            return new SubFolderProperty((SubFolder)DictationTrayFolder.CreateInstance(config, config.CreateFolderInfoXml("Sub1")));
        }

        [Fact]
        public void SettingsWindowOpensOnTheTrayAndOkSavesTheEditedFolders()
        {
            using (new Sandbox())
            {
                using (FolderSettingsForm form = new FolderSettingsForm())
                {
                    form.Show();
                    PropertyGrid grid = Find<PropertyGrid>(form);
                    ListBox list = Find<ListBox>(form);
                    Assert.IsType<DownloadTrayProperty>(grid.SelectedObject);
                    // One list entry per folder of a fresh config: the tray, the seven download
                    // folders and the custom folder, nine in all.
                    Assert.Equal(new ConfigXml(true).GetAllFolderList().Count, list.Items.Count);

                    // Index 0 is the tray and index 1 is folder A, which is also
                    // GetDownloadFolderList()[0].
                    list.SelectedIndex = 1;
                    DownloadFolderProperty folderA = Assert.IsType<DownloadFolderProperty>(grid.SelectedObject);
                    // Set through the descriptor, as a grid commit would, before OK is pressed.
                    Grid(folderA)[PropertyBase.PropertyNameAutoDownload].SetValue(folderA, PropertyBase.YesNo.Yes);
                    // Buttons are found by their localized text, so the Glossary string must match
                    // the button's Text.
                    form.Controls.OfType<Button>().First(b => b.Text == Glossary.GetString(GlossaryID.OK)).PerformClick();
                    Assert.False(form.Visible);
                }
                // A new ConfigXml reads the file again, so this shows that OK wrote the change to
                // disk.
                Assert.True(new ConfigXml(true).GetDownloadFolderList()[0].EnablesAutoDownload);

                using (FolderSettingsForm form = new FolderSettingsForm())
                {
                    form.Show();
                    Find<ListBox>(form).SelectedIndex = 1;
                    DownloadFolderProperty folderA = (DownloadFolderProperty)Find<PropertyGrid>(form).SelectedObject;
                    // Set directly on the page object; Cancel must drop it, so the file still says
                    // Yes below.
                    folderA.AutoDownload = PropertyBase.YesNo.No;
                    form.Controls.OfType<Button>().First(b => b.Text == Glossary.GetString(GlossaryID.Cancel)).PerformClick();
                }
                Assert.True(new ConfigXml(true).GetDownloadFolderList()[0].EnablesAutoDownload);
            }
        }

        [Fact]
        public void GridShowsGlossaryNamesNumberedCategoriesInPropertyNameOrder()
        {
            using (new Sandbox())
            {
                List<DictationTrayFolder> folders = new ConfigXml(true).GetAllFolderList();
                PropertyDescriptorCollection tray = Grid(new DownloadTrayProperty((DownloadTray)folders[0]));
                // The converter returns properties in this fixed order rather than sorted by name.
                Assert.Equal(new[] { "Name", "SynchronizeFolderName", "Path", "AutoDownload", "FormatConversion" }, tray.Cast<PropertyDescriptor>().Select(p => p.Name));
                Assert.Equal(new[] { "Name", "Same as Device Folder Name", "Path", "Auto Download", "Format Conversion" }, tray.Cast<PropertyDescriptor>().Select(p => p.DisplayName));
                // The number prefixes keep the categories in this order, since a categorized grid
                // sorts categories alphabetically.
                Assert.Equal(new[] { "1. Folder Settings", "1. Folder Settings", "1. Folder Settings", "2. Automation", "2. Automation" }, tray.Cast<PropertyDescriptor>().Select(p => p.Category));
                Assert.Equal("Name of the download tray folder.", tray["Name"].Description);

                // Folders A-G show what the tray shows; the custom folder adds encryption and drops auto download.
                PropertyDescriptorCollection folderA = Grid(new DownloadFolderProperty((DownloadFolder)folders[1]));
                Assert.Equal(tray.Cast<PropertyDescriptor>().Select(p => p.Name), folderA.Cast<PropertyDescriptor>().Select(p => p.Name));
                Assert.Equal("Name of the folder.", folderA["Name"].Description);
                CustomFolderProperty custom = new CustomFolderProperty((CustomFolder)folders.Last());
                Assert.Equal(new[] { "Name", "SynchronizeFolderName", "Path", "Encryption", "Password", "FormatConversion" }, Grid(custom).Cast<PropertyDescriptor>().Select(p => p.Name));
                // The password converter masks any value as six asterisks.
                Assert.Equal("******", Grid(custom)["Password"].Converter.ConvertToString(custom.Password));

                // FormatConversion is expandable: its own converter supplies the child rows.
                PropertyDescriptorCollection conversion = Grid(custom.FormatConversion);
                Assert.Equal(new[] { "Enabled", "Target Format", "Format Attribute", "Delete Original" }, conversion.Cast<PropertyDescriptor>().Select(p => p.DisplayName));
                // The YesNo converter maps between the enum and "Yes"/"No" text in both
                // directions.
                Assert.Equal("Yes", conversion["FormatConversionEnabled"].Converter.ConvertToString(PropertyBase.YesNo.Yes));
                Assert.Equal(PropertyBase.YesNo.No, conversion["OriginalDeletion"].Converter.ConvertFromString("No"));
            }
        }

        [Fact]
        public void DisabledFolderOrConversionLocksEverythingButItsSwitch()
        {
            using (new Sandbox())
            {
                DownloadFolderProperty folder = new DownloadFolderProperty(new ConfigXml(true).GetDownloadFolderList()[0]);
                // An empty filter includes non-browsable properties too; Path is editable while
                // the folder is enabled.
                Assert.Contains(Grid(folder, new Attribute[0]).Cast<PropertyDescriptor>(), p => !p.IsReadOnly && p.Name == "Path");

                folder.Enabled = PropertyBase.YesNo.No;
                PropertyDescriptorCollection all = Grid(folder, new Attribute[0]);
                Assert.False(all["Enabled"].IsReadOnly);
                // Once disabled, every property except the Enabled switch reports read-only, so
                // the user can only switch the folder back on.
                Assert.All(all.Cast<PropertyDescriptor>().Where(p => p.Name != "Enabled"), p => Assert.True(p.IsReadOnly, p.Name));

                FormatConversionProperty conversion = folder.FormatConversion;
                conversion.FormatConversionEnabled = PropertyBase.YesNo.No;
                // With conversion off, only its own switch stays editable.
                Assert.Equal(new[] { "FormatConversionEnabled" }, Grid(conversion).Cast<PropertyDescriptor>().Where(p => !p.IsReadOnly).Select(p => p.Name));
                conversion.FormatConversionEnabled = PropertyBase.YesNo.Yes;
                Assert.All(Grid(conversion).Cast<PropertyDescriptor>(), p => Assert.False(p.IsReadOnly, p.Name));
                // The collapsed row of the expandable conversion shows its FormatAttribute text.
                Assert.Equal(conversion.FormatAttribute, TypeDescriptor.GetConverter(conversion).ConvertToString(conversion));

                // A read-only page (the sub folder's conversion) locks the switch too.
                folder.ReadOnly = true;
                // The conversion object is reached through the folder, and its read-only state
                // follows the folder's at the moment the properties are read.
                Assert.All(Grid(conversion).Cast<PropertyDescriptor>(), p => Assert.True(p.IsReadOnly, p.Name));
            }
        }

        [Fact]
        public void DisabledFolderLocksItsWholeConversionPage()
        {
            using (new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                // Disabled in the XML before GetDownloadFolderList, so folders[1] (folder B) is
                // built disabled while folders[0] stays enabled.
                config.CreateFolderInfoXml("FolderB").Enabled = false;
                List<DownloadFolder> folders = config.GetDownloadFolderList();
                Assert.All(Grid(new DownloadFolderProperty(folders[1]).FormatConversion).Cast<PropertyDescriptor>(), p => Assert.True(p.IsReadOnly, p.Name));
                Assert.False(Grid(new DownloadFolderProperty(folders[0]).FormatConversion)["FormatConversionEnabled"].IsReadOnly);
            }
        }

        /// <summary>
        /// Attribute counts per target format: DSS 1, DSS Pro 2, WMA 8, WAV 14.
        /// </summary>
        [Theory]
        [InlineData("DSS", DssFileFormat.DS2, 1)]
        [InlineData("DSS Pro", DssFileFormat.DSP, 2)]
        [InlineData("WMA", DssFileFormat.WMA, 8)]
        [InlineData("WAV", DssFileFormat.WAV, 14)]
        public void TargetFormatOffersOnlyItsOwnAttributesAndShowsTheChoiceBack(string format, DssFileFormat fileFormat, int attributeCount)
        {
            FormatConversionProperty conversion = new FormatConversionProperty();
            conversion.FormatConversionEnabled = PropertyBase.YesNo.Yes;
            PropertyDescriptorCollection grid = Grid(conversion);
            TypeConverter formats = grid["TargetFormat"].Converter;
            // The four targets in this order, and exclusive, so the grid offers a drop-down list
            // only.
            Assert.Equal(new[] { "DSS", "DSS Pro", "WMA", "WAV" }, Values(formats, conversion));
            Assert.True(formats.GetStandardValuesExclusive(null));

            // Starts from a WMA attribute: for the other targets it cannot stay, and the Contains
            // check shows that the current attribute is always one of the new target's list.
            conversion.FormatAttributeValue = DictationFile.FormatAttribute.WMA8kbps800kHzMonoCBR;
            grid["TargetFormat"].SetValue(conversion, format);
            Assert.Equal(format, grid["TargetFormat"].GetValue(conversion));
            string[] attributes = Values(grid["FormatAttribute"].Converter, conversion);
            Assert.Equal(attributeCount, attributes.Length);
            Assert.Contains(conversion.FormatAttribute, attributes);
            // Every offered attribute maps back, through its texts, to the chosen file format.
            Assert.All(attributes, a => Assert.Equal(fileFormat, AudioFormatInformationConverter.GetFileFormat(AudioFormatInformationConverter.GetFileFormatString(AudioFormatInformationConverter.GetAudioFormat(a)))));

            // Choosing an attribute of the same format must not move the target format.
            grid["FormatAttribute"].SetValue(conversion, attributes.Last());
            Assert.Equal(attributes.Last(), grid["FormatAttribute"].GetValue(conversion));
            Assert.Equal(format, grid["TargetFormat"].GetValue(conversion));
        }

        [Fact]
        public void EveryAttributeRoundTripsThroughItsTexts()
        {
            // None is left out, since it stands for no attribute and is checked separately with
            // "MP3" below.
            DictationFile.FormatAttribute[] all = Enum.GetValues(typeof(DictationFile.FormatAttribute)).Cast<DictationFile.FormatAttribute>().Where(a => a != DictationFile.FormatAttribute.None).ToArray();
            foreach (DictationFile.FormatAttribute attribute in all)
            {
                string name = attribute.ToString();
                // DSSPro is tested before DSS because such names also start with "DSS"; for
                // example DSS137kbps12kHzMonoSP gives DS2, while any name without these prefixes
                // gives WMA.
                DssFileFormat expected = name.StartsWith("PCM") ? DssFileFormat.WAV : name.StartsWith("DSSPro") ? DssFileFormat.DSP : name.StartsWith("DSS") ? DssFileFormat.DS2 : DssFileFormat.WMA;
                Assert.Equal(attribute, AudioFormatInformationConverter.GetAudioFormat(AudioFormatInformationConverter.GetAudioFormatString(attribute)));
                Assert.Equal(expected, AudioFormatInformationConverter.GetFileFormat(AudioFormatInformationConverter.GetFileFormatString(attribute)));
            }
            // Display texts are all distinct, so each text maps back to exactly one attribute.
            Assert.Equal(all.Length, all.Select(AudioFormatInformationConverter.GetAudioFormatString).Distinct().Count());
            // Unknown text yields None and Invalid rather than an exception.
            Assert.Equal(DictationFile.FormatAttribute.None, AudioFormatInformationConverter.GetAudioFormat("MP3"));
            Assert.Equal(DssFileFormat.Invalid, AudioFormatInformationConverter.GetFileFormat("MP3"));
        }

        [Fact]
        public void PathCollapsesRepeatedSlashesAndTheDefaultCommandCreatesTheDefaultFolder()
        {
            using (new Sandbox())
            {
                DownloadFolder folderB = new ConfigXml(true).GetDownloadFolderList()[1];
                DownloadFolderProperty property = new DownloadFolderProperty(folderB);
                PropertyDescriptor path = Grid(property)["Path"];
                string[] commands = Values(path.Converter, property);
                // Two command entries rather than paths; not exclusive, so the user may also type
                // a path.
                Assert.Equal(new[] { "<Select folder...>", "<Default folder>" }, commands);
                Assert.False(path.Converter.GetStandardValuesExclusive(null));

                path.SetValue(property, @"D:\\dict//a\/b");
                // Each run of separators collapses to its first character: "\\" gives "\", "//"
                // gives "/" and "\/" gives "\".
                Assert.Equal(@"D:\dict/a\b", property.Path);
                path.SetValue(property, @"\\server\\share\\\x");
                // The leading double backslash of a UNC path is kept, while later runs collapse.
                Assert.Equal(@"\\server\share\x", property.Path);

                string folder = DictationFolder.GetDefaultFolderPath(DictationFolder.FolderType.FolderB);
                string parent = folder.Substring(0, folder.LastIndexOfAny(new[] { '/', '\\' }));
                // Existence is recorded first, so the finally block removes only the directories
                // this test created.
                bool existed = Directory.Exists(folder), parentExisted = Directory.Exists(parent);
                try
                {
                    // Choosing "<Default folder>" sets the folder's default path and creates that
                    // directory.
                    path.SetValue(property, commands[1]);
                    Assert.Equal(folder, property.Path);
                    Assert.True(Directory.Exists(folder));
                }
                finally
                {
                    if (!existed) Directory.Delete(folder);
                    if (!parentExisted) Directory.Delete(parent);
                }
            }
        }

        [Fact]
        public void RenameKeepsATrimmedValidNameAndRefusesEmptyInvalidOrTakenNames()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                SubFolderProperty sub = AddSubFolder(sandbox, config);
                CustomFolderProperty customProperty = new CustomFolderProperty((CustomFolder)DictationTrayFolder.CreateInstance(config, config.CreateFolderInfoXml("Custom1")));
                PropertyDescriptor customName = Grid(customProperty)["Name"], subName = Grid(sub)["Name"];
                Assert.False(customName.IsReadOnly);

                // Surrounding spaces are trimmed, with no error box.
                Assert.Equal(0, ErrorBoxes(() => customName.SetValue(customProperty, "  Minutes  ")));
                Assert.Equal("Minutes", customProperty.Name);
                // A name of spaces only, and below a name with a slash, each open one box and
                // leave the name unchanged.
                Assert.Equal(1, ErrorBoxes(() => customName.SetValue(customProperty, "   ")));
                Assert.Equal(1, ErrorBoxes(() => customName.SetValue(customProperty, "a/b")));
                Assert.Equal("Minutes", customProperty.Name);
                // Without a parent path, the custom folder is not checked against existing folders.
                Assert.Equal(0, ErrorBoxes(() => customName.SetValue(customProperty, "Taken")));

                // Trimmed to "Taken", which already exists beside the sub folder, so it is refused
                // and the name stays "Letters".
                Assert.Equal(1, ErrorBoxes(() => subName.SetValue(sub, " Taken ")));
                Assert.Equal("Letters", sub.Name);
                // Renaming to its own current name is not a collision.
                Assert.Equal(0, ErrorBoxes(() => subName.SetValue(sub, "Letters")));
                Assert.Equal(0, ErrorBoxes(() => subName.SetValue(sub, " Memos")));
                Assert.Equal("Memos", sub.Name);
                // A sub folder's path is read-only because it follows the name.
                Assert.True(Grid(sub)["Path"].IsReadOnly);
            }
        }

        [Fact]
        public void RenamedSubFolderKeepsItsPathAndOkRenamesItOnDisk()
        {
            using (Sandbox sandbox = new Sandbox())
            {
                ConfigXml config = new ConfigXml(true);
                SubFolderProperty sub = AddSubFolder(sandbox, config);
                PropertyDescriptor name = Grid(sub)["Name"];
                // Only the rename to "Taken" is refused, so one box; "Minutes" is the last
                // accepted name.
                Assert.Equal(1, ErrorBoxes(() => { name.SetValue(sub, "Memos"); name.SetValue(sub, "Taken"); name.SetValue(sub, "Minutes"); }));
                // The path is rebuilt from the new name under "parent".
                Assert.Equal(sandbox.Combine("parent", "Minutes"), Grid(sub)["Path"].GetValue(sub));

                // UpdateFromProperty must come before Save, or the saved file keeps the old name.
                sub.Folder.UpdateFromProperty(sub);
                config.Save();
                // Saving renamed "Letters" to "Minutes" on disk rather than creating a second
                // directory.
                Assert.True(Directory.Exists(sandbox.Combine("parent", "Minutes")));
                Assert.False(Directory.Exists(sandbox.Combine("parent", "Letters")));
                Assert.Equal(sandbox.Combine("parent", "Minutes"), new ConfigXml(true).CreateFolderInfoXml("Sub1").Path);
            }
        }
    }
}
