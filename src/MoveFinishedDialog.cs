/*
 * A finish dialog for moves that shows the move-to-folder icon and one of two glossary messages,
 * chosen by whether the device stays offline.
 */
using System.Text;
using DSS.App.FileDownloader.Properties;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
    public class MoveFinishedDialog : DownloadFinishDialog
    {
        /// <summary>
        /// Constructor of MoveFinishedDialog
        /// </summary>
        /// <param name="staysOffline">
        /// Explains that the device stays offline instead of returning to online.
        /// </param>
        public MoveFinishedDialog(bool staysOffline = false)
            : base(false)
        {
            this.DownloadImage = Resources.FD_Icon_MoveToFolder_32;
            // The message with glossary ID 80036 is shown when staysOffline is true; otherwise the
            // default message, 80035, is shown.
            this.MessageLabelText = staysOffline ? Glossary.GetString(80036) : Glossary.GetString(80035);
        }
    }
}
