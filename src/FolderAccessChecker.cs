/*
 * Process-wide single instance whose IsOnline decides whether a configured folder path is
 * reachable. A path counts as reachable when the folder itself exists or, failing that, when its
 * immediate parent exists, so a folder that can still be created there passes.
 */
using System.IO;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォルダにアクセスできるかを調べるクラス（シングルトン）。
    /// </summary>
    public class FolderAccessChecker
    {
        /// <summary>
        /// 唯一のインスタンス。
        /// </summary>
        private static readonly FolderAccessChecker instance = new FolderAccessChecker();

        /// <summary>
        /// 初期化する。
        /// </summary>
        private FolderAccessChecker()
        {
        }

        /// <summary>
        /// インスタンスを取得する。
        /// </summary>
        public static FolderAccessChecker GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// フォルダ、またはそれを含むフォルダが存在すればオンライン。
        /// </summary>
        /// <param name="path">フォルダのパス</param>
        public bool IsOnline(string path)
        {
            // Null or empty paths are treated as offline rather than passed on to
            // Directory.Exists.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (Directory.Exists(path))
            {
                return true;
            }

            // For example, if "D:\Dict\New" is missing but "D:\Dict" exists, the result is true.
            // GetDirectoryName returns null for a root such as "C:\", so a missing root gives
            // false.
            string parentFolderPath = Path.GetDirectoryName(path);
            return !string.IsNullOrEmpty(parentFolderPath) && Directory.Exists(parentFolderPath);
        }
    }
}
