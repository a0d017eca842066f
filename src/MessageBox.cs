/*
 * Shows error text in a standard message box captioned with the application's short name, so
 * callers pass only the message.
 */
using System.Windows.Forms;
using SOLLATRA.App.FileDownloader;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// アプリケーション名を見出しにしたメッセージ ボックス
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// エラー メッセージを表示する。
        /// </summary>
        /// <param name="message">メッセージ</param>
        public static void ShowError(string message)
        {
            // The dialog has only an OK button and the error icon, and passes no owner window.
            System.Windows.Forms.MessageBox.Show(message, ApplicationInfo.GetApplicationShortName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
