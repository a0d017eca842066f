/*
 * Builds in code a fixed-size, centred message dialog with an image, a text label and an OK
 * button. Callers set the picture and the message through properties before showing the dialog.
 */
namespace DSS.App.FileDownloader
{
    using System.Drawing;
    using System.Windows.Forms;
    using GlossaryLibrary;
    using SOLLATRA.App.FileDownloader;

    /// <summary>
    /// ダウンロード（移動）の終了を知らせるダイアログです。
    /// </summary>
    public class DownloadFinishDialog : Form
    {
        /// <summary>
        /// 画像。
        /// </summary>
        private PictureBox pictureBox = new PictureBox();

        /// <summary>
        /// メッセージ。
        /// </summary>
        private Label messageLabel = new Label();

        /// <summary>
        /// OKボタン。
        /// </summary>
        private Button okButton = new Button();

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        /// <param name="topMost">他のウィンドウより手前に表示する場合はtrue。</param>
        public DownloadFinishDialog(bool topMost)
        {
            // The layout is in pixels within a 368×107 client area: a 32×32 picture at the left, a
            // 300×48 label beside it and the button at the bottom right. Zoom scales the image to
            // fit while keeping its aspect ratio.
            this.pictureBox.SetBounds(12, 12, 32, 32);
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.messageLabel.SetBounds(56, 12, 300, 48);
            this.okButton.SetBounds(281, 72, 75, 23);
            this.okButton.Text = Glossary.GetString(GlossaryID.OK);
            // When the form is shown modally, a click closes it and returns OK.
            this.okButton.DialogResult = DialogResult.OK;

            this.Controls.AddRange(new Control[] { this.pictureBox, this.messageLabel, this.okButton });
            this.AcceptButton = this.okButton;
            // Making OK the cancel button as well means Escape also closes the dialog with
            // DialogResult.OK, so OK is the only result it returns.
            this.CancelButton = this.okButton;
            this.ClientSize = new Size(368, 107);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ApplicationInfo.GetApplicationShortName();
            this.Icon = Properties.Resources.Icon_FD;
            // When true, the dialog stays above other windows.
            this.TopMost = topMost;
        }

        /// <summary>
        /// 画像を取得・設定します。
        /// </summary>
        public Image DownloadImage
        {
            get { return this.pictureBox.Image; }
            set { this.pictureBox.Image = value; }
        }

        /// <summary>
        /// メッセージを取得・設定します。
        /// </summary>
        public string MessageLabelText
        {
            get { return this.messageLabel.Text; }
            set { this.messageLabel.Text = value; }
        }
    }
}
