/*
 * Code-built modal dialog that asks for the password of one dictation file and lets the user
 * choose between standard and high encryption. The caller sets FileName, and optionally Password
 * and EncryptionFormat, then shows the form. After it closes with DialogResult.OK, the caller
 * reads Password and EncryptionFormat back. The properties read and write the controls directly,
 * so their values are whatever the controls hold at that moment.
 */
namespace DSS.App.FileDownloader
{
    using System.Drawing;
    using System.Windows.Forms;
    using GlossaryLibrary;

    /// <summary>
    /// ディクテーションファイルの暗号化（復号）パスワードを入力するダイアログです。
    /// </summary>
    public class EncryptionProPasswordDialog : Form
    {
        /// <summary>
        /// ファイル名。
        /// </summary>
        private Label fileNameLabel = new Label();

        /// <summary>
        /// パスワード入力欄。
        /// </summary>
        private TextBox passwordTextBox = new TextBox();

        /// <summary>
        /// 標準の暗号化。
        /// </summary>
        private RadioButton standardRadioButton = new RadioButton();

        /// <summary>
        /// 高強度の暗号化。
        /// </summary>
        private RadioButton highRadioButton = new RadioButton();

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        public EncryptionProPasswordDialog()
        {
            Label fileNameCaption = new Label();
            Label passwordCaption = new Label();
            Label encryptionCaption = new Label();
            Button okButton = new Button();
            Button cancelButton = new Button();

            // All layout uses fixed pixel bounds sized to the 340x139 client area set below, so
            // resizing or moving a control means adjusting its neighbours by hand.
            fileNameCaption.SetBounds(12, 15, 90, 20);
            fileNameCaption.Text = Glossary.GetString(GlossaryID.FileNameLabel);
            this.fileNameLabel.SetBounds(108, 15, 220, 20);
            passwordCaption.SetBounds(12, 44, 90, 20);
            passwordCaption.Text = Glossary.GetStringWithTrimAmpersand(GlossaryID.EncryptionPassword);
            this.passwordTextBox.SetBounds(108, 41, 220, 20);
            // PasswordChar only masks what is drawn; Password still returns the plain text.
            this.passwordTextBox.PasswordChar = '*';
            encryptionCaption.SetBounds(12, 73, 90, 20);
            encryptionCaption.Text = Glossary.GetStringWithTrimAmpersand(GlossaryID.Encryption);
            this.standardRadioButton.SetBounds(108, 70, 100, 22);
            this.standardRadioButton.Text = Glossary.GetString(GlossaryID.EncryptionStandard);
            // Standard starts selected, so EncryptionFormat reports Standard unless the user or
            // caller picks High. The two radio buttons share the form as their container, so
            // WinForms unchecks one when the other is checked.
            this.standardRadioButton.Checked = true;
            this.highRadioButton.SetBounds(214, 70, 100, 22);
            this.highRadioButton.Text = Glossary.GetString(GlossaryID.EncryptionHigh);
            okButton.SetBounds(172, 104, 75, 23);
            okButton.Text = Glossary.GetString(GlossaryID.OK);
            // Giving the buttons a DialogResult makes ShowDialog close and return that value
            // without any click handlers.
            okButton.DialogResult = DialogResult.OK;
            cancelButton.SetBounds(253, 104, 75, 23);
            cancelButton.Text = Glossary.GetString(GlossaryID.Cancel);
            cancelButton.DialogResult = DialogResult.Cancel;

            this.Controls.AddRange(new Control[]
            {
                fileNameCaption, this.fileNameLabel, passwordCaption, this.passwordTextBox,
                encryptionCaption, this.standardRadioButton, this.highRadioButton, okButton, cancelButton
            });
            // With AcceptButton and CancelButton set, Enter acts like OK and Esc acts like Cancel.
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.ClientSize = new Size(340, 139);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Text = Glossary.GetStringWithTrimAmpersand(GlossaryID.EncryptionPassword);
        }

        /// <summary>
        /// ファイル名を取得・設定します。
        /// </summary>
        public string FileName
        {
            get { return this.fileNameLabel.Text; }
            set { this.fileNameLabel.Text = value; }
        }

        /// <summary>
        /// パスワードを取得・設定します。
        /// </summary>
        public string Password
        {
            get { return this.passwordTextBox.Text; }
            set { this.passwordTextBox.Text = value; }
        }

        /// <summary>
        /// 暗号化フォーマットを取得・設定します。
        /// </summary>
        public Encrypter.DssProEncryptionFormat EncryptionFormat
        {
            // Anything other than a checked High button, including both buttons unchecked, is
            // reported as Standard.
            get { return this.highRadioButton.Checked ? Encrypter.DssProEncryptionFormat.High : Encrypter.DssProEncryptionFormat.Standard; }
            set
            {
                // Each button is set from its own comparison. A value that is neither Standard nor
                // High leaves both unchecked, and the getter then reports Standard.
                this.standardRadioButton.Checked = (value == Encrypter.DssProEncryptionFormat.Standard);
                this.highRadioButton.Checked = (value == Encrypter.DssProEncryptionFormat.High);
            }
        }
    }
}
