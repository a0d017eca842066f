namespace DSS.App.FileDownloader
{
    using System.Drawing;
    using System.Windows.Forms;
    using GlossaryLibrary;
    using SOLLATRA.App.FileDownloader;

    /// <summary>
    /// ダウンロード（移動）の終了をリンク付きの説明で知らせるダイアログです。
    /// </summary>
    public class DownloadFinishMessageDialog : Form
    {
        /// <summary>
        /// リンク付きの説明。
        /// </summary>
        private LinkLabel descriptionLinkLabel = new LinkLabel();

        /// <summary>
        /// OKボタン。
        /// </summary>
        private Button okButton = new Button();

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public DownloadFinishMessageDialog()
        {
            // The link area is left at the label's default, which covers the whole text; a
            // subclass moves its start onto the link words and keeps its length, and the link
            // then ends with the text.
            this.descriptionLinkLabel.SetBounds(12, 12, 344, 48);
            this.descriptionLinkLabel.LinkClicked += this.DescriptionLinkLabelLinkClicked;
            this.okButton.SetBounds(281, 72, 75, 23);
            this.okButton.Text = Glossary.GetString(GlossaryID.OK);
            this.okButton.DialogResult = DialogResult.OK;

            this.Controls.AddRange(new Control[] { this.descriptionLinkLabel, this.okButton });
            this.AcceptButton = this.okButton;
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(368, 107);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ApplicationInfo.GetApplicationShortName();
            this.Icon = Properties.Resources.Icon_FD;
        }

        /// <summary>
        /// 説明の文字列を取得・設定します。
        /// </summary>
        public string DescriptionLinkLabelText
        {
            get { return this.descriptionLinkLabel.Text; }
            set { this.descriptionLinkLabel.Text = value; }
        }

        /// <summary>
        /// 説明のリンク範囲を取得・設定します。
        /// </summary>
        public LinkArea DescriptionLinkLabelLinkArea
        {
            get { return this.descriptionLinkLabel.LinkArea; }
            set { this.descriptionLinkLabel.LinkArea = value; }
        }

        /// <summary>
        /// リンクがクリックされた時にフォルダ設定画面を開きます。
        /// </summary>
        /// <param name="sender">送信元。</param>
        /// <param name="e">イベント引数。</param>
        private void DescriptionLinkLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (FolderSettingsForm form = new FolderSettingsForm())
            {
                form.ShowDialog(this);
            }
        }
    }
}
