/*
 * Helpers that tidy text typed into the property grid before it reaches folder settings.
 * RemoveContinuedSlashOrBackSlash collapses repeated separators while keeping a UNC prefix.
 * GetAdjustedFolderName validates a new folder name, shows an error and returns the old name
 * whenever a check fails.
 */
using System.IO;
using System.Text.RegularExpressions;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// プロパティ グリッドで入力されたフォルダ名・パスを整える。
    /// </summary>
    public static class FolderNameAndPathChecker
    {
        /// <summary>
        /// UNC パスの先頭
        /// </summary>
        private const string UncPrefix = @"\\";

        /// <summary>
        /// 連続した '/' または '\' を 1 つにする。先頭の "\\"（UNC パス）はそのまま残す。
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>整えたパス</returns>
        public static string RemoveContinuedSlashOrBackSlash(string path)
        {
            string prefix = string.Empty;
            // path must not be null, or StartsWith throws. One leading backslash is set aside so
            // that the regex leaves exactly two. For example, "\\srv\\a//b" becomes "\" +
            // "\srv\a/b", which is "\\srv\a/b".
            if (path.StartsWith(UncPrefix))
            {
                prefix = @"\";
                path = path.Substring(1);
            }
            // The first separator of each run is kept, so "a/\b" becomes "a/b" and "a\/b" becomes
            // "a\b".
            return prefix + Regex.Replace(path, @"([\\/])[\\/]+", "$1");
        }

        /// <summary>
        /// 入力されたフォルダ名を確認し、使える名前を返す。
        /// 空の名前、フォルダ名に使えない文字を含む名前、親フォルダに既にある名前は、エラーを表示して元の名前を返す。
        /// </summary>
        /// <param name="newName">入力された名前</param>
        /// <param name="oldName">元の名前</param>
        /// <param name="parentPath">親フォルダのパス（null のときは既存フォルダを確認しない）</param>
        /// <param name="type">フォルダの種類</param>
        /// <returns>前後の空白を除いた新しい名前、または元の名前</returns>
        public static string GetAdjustedFolderName(string newName, string oldName, string parentPath, DictationFolder.FolderType type)
        {
            // newName must not be null. Trimming first means a name of only spaces fails the empty
            // check, and the trimmed form is what gets returned.
            string name = newName.Trim();

            if (name.Length == 0)
            {
                MessageBox.ShowError(Glossary.GetString(GlossaryID.FolderNameEmpty));
                return oldName;
            }
            // GetInvalidFileNameChars includes both separators, so a name containing "\" or "/" is
            // rejected here.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                MessageBox.ShowError(Glossary.GetString(GlossaryID.FolderNameInvalid));
                return oldName;
            }
            // The existence check is skipped when there is no parent path or the name is
            // unchanged, so re-entering "  Memo " for a folder already called "Memo" returns
            // "Memo" without tripping on its own directory.
            if (parentPath != null && name != oldName && Directory.Exists(Path.Combine(parentPath, name)))
            {
                MessageBox.ShowError(Glossary.GetString(GlossaryID.FolderNameExists));
                return oldName;
            }
            return name;
        }
    }
}
