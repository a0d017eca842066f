/*
 * Wraps a scratch folder path: Initialize makes sure the folder exists and is empty, and Crean
 * removes everything inside it while keeping the folder itself.
 */
using System.IO;

namespace DSS.App.FileDownloader
{
    public class TempFolder
    {
        private string folderPath;
        public string FolderPath
        {
            get { return folderPath; }
        }


        public TempFolder(string folderPath)
        {
            this.folderPath = folderPath;
        }

        /// <summary>
        /// このフォルダを作成する。既に存在する場合は中身を消す
        /// </summary>
        public void Initialize()
        {
            DirectoryInfo folder = new DirectoryInfo(folderPath);

            // An existing folder is emptied rather than deleted and recreated, so the folder
            // itself stays in place.
            if (folder.Exists)
            {
                Crean();
                return;
            }
            folder.Create();
        }

        /// <summary>
        /// フォルダール内を全消しにさせる
        /// </summary>
        public void Crean()
        {
            DirectoryInfo folder = new DirectoryInfo(folderPath);

            // A missing folder is not an error; nothing is deleted.
            if (!folder.Exists)
            {
                return;
            }

            DeleteAllFiles(folder);
        }

        /// <summary>
        /// Works depth first: the files in this folder are deleted, then each subfolder is emptied
        /// by recursion and removed, so the folder passed in is left empty but not deleted.
        /// </summary>
        private void DeleteAllFiles(DirectoryInfo folder)
        {
            FileInfo[] files = folder.GetFiles();
            foreach (FileInfo file in files)
            {
                file.Delete();
            }

            DirectoryInfo[] childFolders = folder.GetDirectories();

            foreach (DirectoryInfo childFolder in childFolders)
            {
                DeleteAllFiles(childFolder);
                // The child has just been emptied, so the non-recursive Delete is applied only to
                // an empty folder.
                childFolder.Delete();
            }
        }
    }
}
