/*
 * Copies an administrator-supplied settings file from the all-users application data folder over
 * the user's settings file, but only when that file exists, and reports whether a copy took place.
 */
using System;
using System.IO;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 管理者が用意したカスタム設定ファイルを扱うクラス。
    /// </summary>
    public class CustomConfigXml
    {
        /// <summary>
        /// カスタム設定ファイルの名前。
        /// </summary>
        private const string FileName = "CustomConfig.xml";

        /// <summary>
        /// カスタム設定ファイルが格納されているサブ フォルダ（CommonApplicationData 配下）。
        /// </summary>
        private const string SubFolderPath = @"Minoza\FileDownloader";

        /// <summary>
        /// カスタム設定ファイルがあれば、ユーザーの設定ファイルへコピーする。
        /// </summary>
        /// <returns>コピーした場合は true、カスタム設定ファイルがない場合は false。</returns>
        public bool CopyToConfig()
        {
            string customFilePath = Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), SubFolderPath),
                FileName);
            if (!File.Exists(customFilePath))
            {
                return false;
            }

            string configFilePath = ConfigXmlBase.GetFilePath();
            // File.Copy fails when the target directory is missing, so the directory is created
            // first; CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(configFilePath));
            // Overwrite is true, so an existing user settings file is replaced; a ConfigXml
            // already loaded in memory is not refreshed here.
            File.Copy(customFilePath, configFilePath, true);
            return true;
        }
    }
}
