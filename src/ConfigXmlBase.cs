/*
 * Keeps the application's XML settings in memory and moves them to and from a per-user Config.xml
 * under the ApplicationData folder, with Config.bak in the same folder as a fallback. The
 * constructor fixes the file path. A subclass then calls Load, which makes sure a file exists by
 * restoring the backup, asking CustomConfigXml to supply one, or copying the installed default,
 * and then parses it, retrying once from the backup if parsing fails. Subclasses read and write
 * values through the XPath helpers, which touch only the in-memory document, and Save writes it
 * back after refreshing the backup. Load and Save share one static lock.
 */
using System;
using DSSLogger;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// Configファイルを読み込む抽象クラス。
    /// </summary>
    public abstract class ConfigXmlBase
    {
        /// <summary>設定ファイルの名前。</summary>
        private const string FileName = "Config.xml";

        /// <summary>
        /// バックアップ ファイル名。
        /// </summary>
        private const string BackupFileName = "Config.bak";

        /// <summary>ファイルが格納されているサブ フォルダ。</summary>
        private const string SubFolderPath = @"Minoza\FileDownloader";

        /// <summary>
        /// 設定ファイルの「Yes」テキスト。
        /// </summary>
        protected const string Yes = "Yes";

        /// <summary>
        /// 設定ファイルの「No」テキスト。
        /// </summary>
        protected const string No = "No";

        /// <summary>
        /// Standard暗号化フォーマットを表す文字列
        /// </summary>
        protected const string DSSProEncryptionFormatStandard = "Standard";
        /// <summary>
        /// High暗号化フォーマットを表す文字列
        /// </summary>
        protected const string DSSProEncryptionFormatHigh = "High";

        /// <summary>
        /// マイ ドキュメントの置換。
        /// </summary>
        private const string MyDocumentReplacer =  "[MyDocument]";

        #region フォルダ種別の見出し

        /// <summary>
        /// ダウンロード トレイ フォルダの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeDownloadTray = "DownloadTray";

        /// <summary>
        /// フォルダ Aの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderA = "FolderA";

        /// <summary>
        /// フォルダ Bの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderB = "FolderB";

        /// <summary>
        /// フォルダ Cの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderC = "FolderC";

        /// <summary>
        /// フォルダ Dの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderD = "FolderD";

        /// <summary>
        /// フォルダ Eの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderE = "FolderE";

        /// <summary>
        /// フォルダ Fの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderF = "FolderF";

        /// <summary>
        /// フォルダ Gの見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeFolderG = "FolderG";

        /// <summary>
        /// カスタム フォルダ（１個目）の見出しに使用されるテキスト
        /// </summary>
        protected const string FolderTypeCustom = "CustomFolder";

        /// <summary>
        /// サブフォルダの場合のフォルダ種別を表す文字列
        /// </summary>
        protected const string FolderTypeSub = "SubFolder";
        #endregion

        /// <summary>
        /// ファイルへのアクセスを同期化するSynchronizer。
        /// </summary>
        private static object fileAccessSynchronizer = new object();

        /// <summary>
        /// Configファイルのフルパス
        /// </summary>
        private string filePath = string.Empty;

        /// <summary>
        /// Configファイルのフルパス
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            protected set { filePath = value; }//サブクラスでの編集可能性を開ける
        }  

        /// <summary>
        /// Configデータを含むXmlDocument
        /// </summary>
        private XmlDocument configXmlDoc = new XmlDocument();
        /// <summary>
        /// Configデータを含むXmlDocument
        /// </summary>
        public XmlDocument ConfigXmlDoc
        {
            get { return configXmlDoc; }
            //サブクラスでの編集可能性を開ける
            protected set { configXmlDoc = value; }
        }  

        /// <summary>
        /// 初期化する
        /// </summary>
        protected ConfigXmlBase()
        {
            // Example: if ApplicationData resolves to C:\Data, filePath becomes
            // C:\Data\Minoza\FileDownloader\Config.xml; the document stays empty until a subclass
            // calls Load.
            filePath = GetFilePath();
        }

        #region Load, Save

        /// <summary>
        /// 設定ファイルからロードする。
        /// </summary>
        protected void Load()
        {
            // The lock object is static, so this also excludes concurrent Load and Save calls made
            // on other instances, including instances of other subclasses, within the process.
            lock (fileAccessSynchronizer)
            {
                // 設定ファイルがない場合
                if (!File.Exists(filePath))
                {
                    // バックアップ ファイルがあれば
                    string backupFilePath = GetBackupFilePath();
                    // The backup is copied without overwrite, which cannot collide here because
                    // the config file was just found missing.
                    if (File.Exists(backupFilePath))
                    {
                        // 設定ファイルに上書きする
                        Copy(backupFilePath, filePath, false);
                    }

                }

                // それでも設定ファイルがない場合はカスタム設定または標準設定からコピーする
                if (!File.Exists(filePath))
                {
                    // Tried only when neither the config file nor its backup exists; a false
                    // result falls back to the installed default below.
                    bool createXmlFile = new CustomConfigXml().CopyToConfig();
                    if (!createXmlFile)
                    {
                        string defaultFilePath = GetDefaultFilePath();

                        // A missing default is only logged; the Copy that follows then fails in
                        // File.Copy, and that exception leaves Load.
                        if (!File.Exists(defaultFilePath))
                        {
                            DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "[{0}] is not exist", defaultFilePath);
                        }

                        //バックアップ ファイルは存在しないので、Config.xmlへコピー。
                        Copy(defaultFilePath, filePath, false);
                    }

                }

                // Keeps the first parse failure so that, whatever goes wrong later, callers see
                // why the file could not be read.
                Exception exception = null;
                bool hasRepaired = false;
                // Runs at most twice: once on the existing file and, if that fails and a backup
                // exists, once more after the backup has overwritten it.
                while (true)
                {
                    try
                    {
                        configXmlDoc.Load(filePath);
                        break;
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            if (exception == null)
                            {
                                exception = ex;
                            }

                            // hasRepaired limits the repair to a single attempt, so a corrupt
                            // backup cannot make the loop run forever.
                            if (!hasRepaired)
                            {
                                hasRepaired = true;
                                string backupFilePath = GetBackupFilePath();
                                if (File.Exists(backupFilePath))
                                {
                                    // Overwrite is true here because the unreadable config file
                                    // still exists.
                                    Copy(backupFilePath, filePath, true);
                                    continue;
                                }

                                // With no backup to fall back on, the first load error is raised.
                                throw exception;
                            }
                            else
                            {
                                throw exception;
                            }
                        }
                        catch (Exception)
                        {
                            // Also catches the deliberate throws above and any failure of the
                            // backup copy; in every case the first parse error is what propagates,
                            // so a copy error is not reported.
                            if (exception != null)
                            {
                                throw exception;
                            }
                            throw ex;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 設定ファイルに保存する。
        /// </summary>
        public void Save()
        {
            lock (fileAccessSynchronizer)
            {
                // コピーを作成する。
                string backupFilePath = GetBackupFilePath();
                // Refreshes Config.bak from the current file before writing, so the backup holds
                // the state from before this save; File.Copy throws if the config file does not
                // exist, so Load must have run first.
                File.Copy(filePath, backupFilePath, true);

                // 上書きする。
                try
                {
                    // If writing fails part way, the file may be left incomplete, which the
                    // restore below undoes.
                    configXmlDoc.Save(filePath);
                }
                catch (Exception ex)
                {
                    // 失敗したら元に戻す。
                    try
                    {
                        // Errors while restoring are swallowed so that the original save error is
                        // the one rethrown.
                        File.Copy(backupFilePath, filePath, true);
                    }
                    catch (Exception)
                    {
                    }

                    // エラーの場合は再度スロー
                    throw ex;
                }
            }
        }

        #endregion

        #region FilePath

        /// <summary>
        /// バックアップ ファイルのフル パスを取得する。
        /// </summary>
        protected string GetBackupFilePath()
        {
            // Example: for C:\Data\Minoza\FileDownloader\Config.xml this gives
            // C:\Data\Minoza\FileDownloader\Config.bak.
            return Path.Combine(Path.GetDirectoryName(filePath), BackupFileName);
        }

        #region GetDefaultFilePath
        private string GetDefaultFilePath()
        {
            // The default file is named Config.xml and is looked for in the folder that
            // RegistryAccesser.GetInstallFolderPath returns.
            return Path.Combine(RegistryAccesser.GetInstallFolderPath(), FileName);
        }

        #endregion

        /// <summary>
        /// パス置換文字で始まる場合は置換する。
        /// </summary>
        /// <param name="folderPath">フォルダのパス</param>
        public static string GetFolderPathWithMyDocumentReplacer(string folderPath)
        {
            string completeFolderPath = folderPath;
            // The prefix test is ordinal and case-sensitive, so "[mydocument]" is left untouched;
            // a null folderPath throws here.
            if (completeFolderPath.StartsWith(MyDocumentReplacer, StringComparison.Ordinal))
            {
                //プリフィックスが文字置換文字を含む場合は置換する。
                string myDocumentFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Only the token is replaced and the rest is kept as is, separator included: with
                // Personal at C:\Docs, "[MyDocument]\Rec" becomes "C:\Docs\Rec".
                completeFolderPath = myDocumentFolderPath + completeFolderPath.Substring(MyDocumentReplacer.Length);

            }
            return completeFolderPath;
        }

        #endregion

        #region Util

        /// <summary>
        /// XPath配位置のNodeのInnerTextが"Yes"ならばtrueを返す。
        /// </summary>
        /// <param name="xPath">XPath</param>
        protected bool IsTrueFromSingleNode(string xPath)
        {
            bool returnValue = false;

            // A missing node is read as false, so an absent setting and "No" behave the same.
            XmlNode node = ConfigXmlDoc.SelectSingleNode(xPath);
            if (node != null)
            {
                returnValue = IsTrue(node.InnerText);
            }

            return returnValue;
        }

        /// <summary>
        /// 文字列が"Yes"ならばtrue.
        /// </summary>
        protected bool IsTrue(string boolText)
        {
            // string.Equals is ordinal and case-sensitive, so "yes" or "Yes " give false, and a
            // null boolText throws.
            if (boolText.Equals(Yes))
            {
                return (true);
            }
            return (false);
        }

        #region セッター
        /// <summary>
        /// "Yes/No"文字列を返す。
        /// </summary>
        protected string ToYesNoText(bool isTrue)
        {
            // Inverse of IsTrue: true gives "Yes" and false gives "No", the only two texts this
            // class writes for flags.
            if (isTrue)
            {
                return Yes;
            }
            return No;
        }

        /// <summary>
        /// 暗号化フォーマットに合わせた文字列を返す
        /// </summary>
        public string EncryptionFormatToString(Encrypter.DssProEncryptionFormat value)
        {
            // Every value other than High, Standard included, is written as "Standard".
            if (value == Encrypter.DssProEncryptionFormat.High)
            {
                return DSSProEncryptionFormatHigh;
            }
            return DSSProEncryptionFormatStandard;
        }
        #endregion

        #region File&Folder
        /// <summary>
        /// ファイルをコピーする。
        /// </summary>
        /// <param name="sourceFilePath">ソース ファイルへのパス。</param>
        /// <param name="destinationFilePath">宛先ファイルへのパス。</param>
        /// <param name="overwrite">既存ファイルの上書きの可否。</param>
        private void Copy(string sourceFilePath, string destinationFilePath, bool overwrite)
        {
            // フォルダがない可能性が考えられるので確認する。
            DirectoryInfo folder = new DirectoryInfo(Path.GetDirectoryName(destinationFilePath));
            // DirectoryInfo.Create builds every missing folder in the path, which a first-run copy
            // into a new ApplicationData subfolder needs.
            if (!folder.Exists)
            {
                folder.Create();
            }

            // With overwrite false, File.Copy throws if the destination already exists.
            File.Copy(sourceFilePath, destinationFilePath, overwrite);
        }

        #endregion

        #region Node操作

        /// <summary>
        /// 文字列を返す。
        /// </summary>
        /// <param name="xPath">XPath</param>
        protected string GetSingleNodeText(string xPath)
        {
            XmlNode node = ConfigXmlDoc.SelectSingleNode(xPath);
            // A missing node is logged and read as an empty string, so callers cannot tell it from
            // a node whose text is empty.
            if (node == null)
            {
                DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "XmlNode[{0}] is null", xPath);
                return string.Empty;
            }
            return node.InnerText;
        }

        /// <summary>
        /// 文字列をセットする。
        /// </summary>
        /// <param name="xPath">XPath</param>
        /// <param name="innerText">InnerText</param>
        protected void SetSingleNodeText(string xPath, string innerText)
        {
            XmlNode node = ConfigXmlDoc.SelectSingleNode(xPath);
            // Nodes are never created: the XPath must already exist in the loaded file, and the
            // change stays in memory until Save.
            if (node == null)
            {
                throw new ApplicationException("SelectSingleNode is null. XPath = " + xPath);
            }

            node.InnerText = innerText;
        }

        /// <summary>
        /// "Yes/No"をセットする。
        /// </summary>
        /// <param name="xPath">XPath</param>
        /// <param name="isTrue">bool値</param>
        protected void SetSingleNodeText(string xPath, bool isTrue)
        {
            XmlNode node = ConfigXmlDoc.SelectSingleNode(xPath);
            if (node == null)
            {
                throw new ApplicationException("SelectSingleNode is null. XPath = " + xPath);
            }

            // Stores "Yes" or "No" through ToYesNoText, the same texts IsTrue reads back.
            string yesNoText = ToYesNoText(isTrue);
            node.InnerText = yesNoText;
        }

        #endregion


        /// <summary>
        /// 設定ファイルのパスを取得する。
        /// </summary>
        /// <returns>設定ファイルへのパス。</returns>
        public static string GetFilePath()
        {
            //ファイル配置パス
            return Path.Combine(
                 new string[]{
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        SubFolderPath,
                        FileName
                 }
            );
        }

        #endregion
    }
}
