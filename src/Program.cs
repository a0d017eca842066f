/*
 * With no arguments, runs the folder settings form. With a device path, downloads every supported
 * audio file from the device's known folders. Each file goes through Download, which reads the
 * configuration, routes the file to a destination, renames it and copies it, asking through
 * callbacks for a decryption password when needed. Each result is written to standard output, and
 * one failing file only clears the overall flag, so the run goes on. A summary dialog follows, and
 * the exit code is 0 when every file copied and 1 otherwise.
 */
namespace DSS.App.FileDownloader
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using DSSLogger;
    using GlossaryLibrary;

    /// <summary>
    /// プログラムの開始点です。
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// 引数なしではフォルダ設定画面を、デバイスのフォルダを指定するとダウンロードを行います。
        /// </summary>
        /// <param name="args">なし、またはデバイスのフォルダパス。</param>
        /// <returns>すべてのファイルをコピーした場合は0。</returns>
        [STAThread]
        internal static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Only args[0] is read; further arguments are ignored.
            if (args.Length == 0)
            {
                Application.Run(new FolderSettingsForm());
                return 0;
            }

            bool copiedAll = true;
            // A folder from the name table that is absent on the device is skipped, so a device
            // holding only one of them still runs.
            foreach (DeviceDictationFolder.DeviceFolderInfo info in DeviceDictationFolder.OldDeviceFolderNameTable)
            {
                string folderPath = Path.Combine(args[0], info.Name);
                if (Directory.Exists(folderPath) == false)
                {
                    continue;
                }

                DeviceDictationFolder folder = new DeviceDictationFolder(info.Type, folderPath);
                string[] filePaths = Directory.GetFiles(folderPath);
                // An ordinal sort gives a fixed, culture-independent order, e.g. "A1.DSS", then
                // "B1.DSS", then "a1.dss".
                Array.Sort(filePaths, StringComparer.Ordinal);
                foreach (string filePath in filePaths)
                {
                    // The extension is upper-cased before lookup, so the check does not depend on
                    // the extension's case.
                    if (DictationFile.SupportedAudioFileExtensions.Contains(Path.GetExtension(filePath).ToUpperInvariant()) == false)
                    {
                        continue;
                    }

                    DictationFile file = new DictationFile(Path.GetFileName(filePath), folder);
                    object result;
                    // An exception from one file is logged and turned into a "TypeName: message"
                    // result, so the loop continues with the next file.
                    try
                    {
                        result = Download(file, AskDecryptionPassword, InformDecryptionFailed);
                    }
                    catch (Exception ex)
                    {
                        DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "file=[{0}]", filePath, ex);
                        result = ex.GetType().Name + ": " + ex.Message;
                    }

                    // One tab-separated line per file: source path, destination folder, and either
                    // an OperationResult or the exception text.
                    Console.WriteLine("{0}\t{1}\t{2}", filePath, file.DestinationFolderPath, result);
                    // Only OperationResult.Success counts. NotOperation, a duplicate result or an
                    // exception string all clear the flag, and &= keeps it cleared. A device with
                    // no matching files leaves it true.
                    copiedAll &= DictationFile.OperationResult.Success.Equals(result);
                }
            }

            // The dialog is modal, so Main returns only after it is closed; the tests close it
            // with a timer.
            using (Form dialog = copiedAll ? (Form)new MoveFinishedDialog() : new MoveFinishMessageDialog())
            {
                dialog.ShowDialog();
            }

            return copiedAll ? 0 : 1;
        }

        /// <summary>
        /// 一つのファイルを設定に従ってダウンロードフォルダにコピーします。
        /// </summary>
        /// <param name="file">ディクテーションファイル。</param>
        /// <param name="getDecryptionPassword">復号パスワード取得コールバック（キャンセル時はnull）。</param>
        /// <param name="informDecryptionFailed">復号パスワード不正通知コールバック。</param>
        /// <returns>ファイルコピー結果。コピー先が無い場合はNotOperation。</returns>
        internal static DictationFile.OperationResult Download(DictationFile file, Func<string, string> getDecryptionPassword, Action<string> informDecryptionFailed)
        {
            // The callbacks are attached before Copy. In the tests a wrong answer calls the
            // failure callback and the password is asked again until it is right.
            file.AddGetDecryptionPasswordCallback(getDecryptionPassword);
            file.AddInformDecryptionFailedCallback(informDecryptionFailed);
            // A ConfigXml is built for every file, so settings saved before a download are the
            // ones used.
            ConfigXml configXml = new ConfigXml(true);
            if (file.SetRoutingInformation(configXml.GetDownloadFolderList(), configXml) == false)
            {
                // When routing finds no destination, nothing is renamed or copied.
                return DictationFile.OperationResult.NotOperation;
            }

            file.SetRenamedFileName(configXml.GetRenameFormatList(), configXml.FileRenameSeparator);
            // Set after renaming and right before the copy, so each file gets the time of its own
            // copy.
            file.DownloadDateTime = DateTime.Now;
            return file.Copy();
        }

        /// <summary>
        /// 復号パスワードをダイアログで尋ねます。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>パスワード。キャンセル時はnull。</returns>
        private static string AskDecryptionPassword(string fileName)
        {
            using (EncryptionProPasswordDialog dialog = new EncryptionProPasswordDialog())
            {
                dialog.FileName = fileName;
                // Only Cancel gives null; any other dialog result returns the typed Password.
                return (dialog.ShowDialog() == DialogResult.Cancel) ? null : dialog.Password;
            }
        }

        /// <summary>
        /// 復号パスワードが正しくないことを知らせます。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        private static void InformDecryptionFailed(string fileName)
        {
            // The glossary text is a format string that receives the file name as {0}.
            MessageBox.ShowError(string.Format(Glossary.GetString(GlossaryID.DecryptionFailed), fileName));
        }
    }
}
