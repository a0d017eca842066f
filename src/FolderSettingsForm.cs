/*
 * Main folder settings window. It loads every folder from Config.xml, keeps one property object
 * per folder in a list that runs parallel to the list box items, and shows the selected one in the
 * property grid. Edits stay in those property objects until OK. OK copies every property object
 * back into its folder with UpdateFromProperty and then saves the configuration once, while Cancel
 * only closes the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GlossaryLibrary;
using SOLLATRA.App.FileDownloader;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォルダ設定画面。Config.xml のフォルダを一覧し、選択したフォルダをプロパティ グリッドで編集する。
    /// </summary>
    public class FolderSettingsForm : Form
    {
        private readonly ConfigXml configXml;
        /// <summary>
        /// Index i in this list always belongs to list box item i, because both are filled together
        /// in the same loop.
        /// </summary>
        private readonly List<DictationFolderProperty> properties = new List<DictationFolderProperty>();

        private readonly ListBox folderListBox = new ListBox();
        private readonly PropertyGrid propertyGrid = new PropertyGrid();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        private readonly StatusStrip statusStrip = new StatusStrip();

        /// <summary>
        /// 初期化する。
        /// </summary>
        public FolderSettingsForm()
        {
            configXml = new ConfigXml(true);

            Text = ApplicationInfo.GetApplicationLongName() + " " + PatchInfo.GetPatchInformationString();
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;

            folderListBox.SetBounds(8, 8, 180, 340);
            folderListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            propertyGrid.SetBounds(196, 8, 436, 340);
            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrid.ToolbarVisible = false;

            okButton.Text = Glossary.GetString(GlossaryID.OK);
            okButton.SetBounds(476, 358, 75, 25);
            okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            okButton.Click += new EventHandler(OkButtonClick);
            cancelButton.Text = Glossary.GetString(GlossaryID.Cancel);
            cancelButton.SetBounds(557, 358, 75, 25);
            cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Click += new EventHandler(CancelButtonClick);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            statusStrip.Items.Add(new ToolStripStatusLabel(ApplicationInfo.GetCopyright()));

            Controls.Add(folderListBox);
            Controls.Add(propertyGrid);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Controls.Add(statusStrip);

            // Each folder adds one property and one list entry, keeping the two collections in
            // step. The caption falls back to the default name for the folder type when there is
            // no alias.
            foreach (DictationTrayFolder folder in configXml.GetAllFolderList())
            {
                properties.Add(CreateProperty(folder));
                folderListBox.Items.Add(string.IsNullOrEmpty(folder.AliasFolderName) ? DictationFolder.GetFolderName(folder.Type) : folder.AliasFolderName);
            }

            // The handler is attached after the list is filled, so selecting index 0 afterwards
            // fires it once and loads the first folder into the grid.
            folderListBox.SelectedIndexChanged += new EventHandler(FolderListBoxSelectedIndexChanged);
            // ダウンロード トレイ（一覧の先頭）を開く
            if (folderListBox.Items.Count > 0)
            {
                folderListBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// フォルダの種類に応じたプロパティを作成する。
        /// </summary>
        private static DictationFolderProperty CreateProperty(DictationTrayFolder folder)
        {
            // The type checks run in this order, and anything that is not a tray, download folder
            // or custom folder is cast to SubFolder, which throws for any other type.
            if (folder is DownloadTray)
            {
                return new DownloadTrayProperty((DownloadTray)folder);
            }
            if (folder is DownloadFolder)
            {
                return new DownloadFolderProperty((DownloadFolder)folder);
            }
            if (folder is CustomFolder)
            {
                return new CustomFolderProperty((CustomFolder)folder);
            }
            return new SubFolderProperty((SubFolder)folder);
        }

        private void FolderListBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is used directly as the index into properties, which relies on the two
            // collections staying in step.
            DictationFolderProperty property = properties[folderListBox.SelectedIndex];
            // The sort mode is set before the object so the grid lays out the new page with that
            // folder's own ordering.
            propertyGrid.PropertySort = property.PropertySort;
            propertyGrid.SelectedObject = property;
        }

        /// <summary>
        /// 編集したフォルダをすべて書き戻し、Config.xml を保存して閉じる。
        /// </summary>
        private void OkButtonClick(object sender, EventArgs e)
        {
            foreach (DictationFolderProperty property in properties)
            {
                // Every folder is written back, not only the selected one, so edits made on pages
                // the user has left are kept too.
                property.Folder.UpdateFromProperty(property);
            }
            // The file is saved once, after all folders have been updated.
            configXml.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 編集を破棄して閉じる。
        /// </summary>
        private void CancelButtonClick(object sender, EventArgs e)
        {
            // Nothing is copied back or saved here, so the configuration file is left as it was
            // loaded.
            Close();
        }
    }
}
