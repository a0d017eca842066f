/*
 * Represents one dictation audio file found in a source folder and carries it into a dictation
 * tray folder. The constructor reads recording metadata from the DSS header, or from file system
 * data when the header cannot be read. SetRoutingInformation must then be called to choose the
 * destination; SetRenamedFileName and the DownloadDateTime setter may shape the target name; Copy
 * then writes the file. Copy places a plain copy directly in the tray and, when the tray converts
 * formats or encrypts, sends a second copy through a temporary folder where FormatConverter or
 * Encrypter produces the final file. Every step after the constructor reads the private
 * routingInfo struct, and some steps change it, such as the password dialog turning encryption
 * off. Duplicate recordings are detected by comparing header times and lengths, and name clashes
 * are resolved by appending _N suffixes.
 */
namespace DSS.App.FileDownloader
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;
    using DSS.DssFormat;
    using DSSLogger;
    using GlossaryLibrary;

    /// <summary>
    /// ディクテーションファイルのクラスです。
    /// </summary>
    public class DictationFile
    {
        /// <summary>
        ///  Dictation File Format Type 
        /// </summary>
        public enum FileFormatKind
        {
            /// <summary>
            /// Dictation File Format Type Wave
            /// </summary>
            Wave,

            /// <summary>
            /// Dictation File Format Type Dss
            /// </summary>
            Dss,

            /// <summary>
            /// Dictation File Format Type Dss Pro
            /// </summary>
            DssPro,

            /// <summary>
            /// Dictation File Format Type Wma
            /// </summary>
            Wma
        }

        /// <summary>
        /// ディクテーションファイルのフォーマットの属性
        /// </summary>
        public enum FormatAttribute
        {
            /// <summary>
            /// 不明な属性
            /// </summary>
            None,

            /// <summary>
            /// サンプリング周波数44.1kHz, 16bit, ステレオ
            /// </summary>
            PCM4410kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数44.1kHz, 16bit, モノラル
            /// </summary>
            PCM4410kHz16bitMono,

            /// <summary>
            /// サンプリング周波数32kHz, 16bit, ステレオ
            /// </summary>
            PCM3200kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数32kHz, 16bit, モノラル
            /// </summary>
            PCM3200kHz16bitMono,

            /// <summary>
            /// サンプリング周波数22.05kHz, 16bit, ステレオ
            /// </summary>
            PCM2205kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数22.05kHz, 16bit, モノラル
            /// </summary>
            PCM2205kHz16bitMono,

            /// <summary>
            /// サンプリング周波数16kHz, 16bit, ステレオ
            /// </summary>
            PCM1600kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数16kHz, 16bit, モノラル
            /// </summary>
            PCM1600kHz16bitMono,

            /// <summary>
            /// サンプリング周波数12kHz, 16bit, ステレオ
            /// </summary>
            PCM1200kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数12kHz, 16bit, モノラル
            /// </summary>
            PCM1200kHz16bitMono,

            /// <summary>
            /// サンプリング周波数11.025kHz, 16bit, ステレオ
            /// </summary>
            PCM11025kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数11.025kHz, 16bit, モノラル
            /// </summary>
            PCM11025kHz16bitMono,

            /// <summary>
            /// サンプリング周波数8kHz, 16bit, ステレオ
            /// </summary>
            PCM800kHz16bitStereo,

            /// <summary>
            /// サンプリング周波数8kHz, 16bit, モノラル
            /// </summary>
            PCM800kHz16bitMono,

            /// <summary>
            /// DSS: 標準録音: 63kbps, average 5333bytes per 676ms
            /// </summary>
            DSS63kbps8kHzMonoLP,

            /// <summary>
            /// DSS: 長時間録音: 137kbps, average 11735bytes per 676ms
            /// </summary>
            DSS137kbps12kHzMonoSP,

            /// <summary>
            /// DSS Pro: HQ標準録音:43.5kbps, average 3670bytes per 676ms
            /// </summary>
            DSSPro63kbps8kHzMonoLP,

            /// <summary>
            /// DSS Pro: HQ長時間録音:100kbps, average 8485bytes per 676ms
            /// </summary>
            DSSPro137kbps12kHzMonoSP,

            /// <summary>
            /// DSS Pro: HQ最長時間録音:28kpbs, average 2365bytes per 676ms
            /// </summary>
            DSSPro28kbps16kHzMonoQP,

            /// <summary>
            /// WMA: 8.192kbps, SR8000Hz, ch:1, LT?(let's tune?)
            /// </summary>
            WMA8kbps800kHzMonoCBR,

            /// <summary>
            /// WMA: 16.348kbps, SR22050Hz, ch:1, TO(tuned optimized)SP(standard portable)
            /// </summary>
            WMA16kbps2205kHzMonoCBR,

            /// <summary>
            /// WMA: 32.768kbps, SR44100Hz, ch:1, VQO(very quality optimized)SP(standard portable)
            /// </summary>
            WMA32kbps4410kHzMonoCBR,

            /// <summary>
            /// WMA: 48.000kbps, SR44100Hz, ch:1, VQO
            /// </summary>
            WMA48kbps4410kHzMonoCBR,

            /// <summary>
            /// WMA: 12.288kbps, SR8000Hz, ch:2, LT
            /// </summary>
            WMA12kbps800kHzStereoCBR,

            /// <summary>
            /// WMA: 32.768kbps, SR22050Hz, ch:2, TO SP
            /// </summary>
            WMA32kbps2250kHzStereoCBR,

            /// <summary>
            /// WMA: 64.000kbps, SR44100Hz, ch:2, VQO SP
            /// </summary>
            WMA64kbps4410kHzStereoCBR,

            /// <summary>
            /// WMA: 128.000kbps, SR44100Hz, ch:2, VQO SP
            /// </summary>
            WMA128kbps4410kHzStereoCBR,

            /// <summary>
            /// WMA: 64.000kbps, SR44100Hz, ch:1, VQO
            /// </summary>
            WMA64kbps4410kHzMonoCBR,
        };

        /// <summary>
        /// ファイルコピー結果。
        /// </summary>
        public enum OperationResult
        {
            /// <summary>
            /// 操作無し。
            /// </summary>
            NotOperation,

            /// <summary>
            /// 成功。
            /// </summary>
            Success,

            /// <summary>
            /// 同一のディクテーションの存在有りのため実行されず。
            /// </summary>
            NotOccurredBecauseSameDictation,

            /// <summary>
            /// キャンセルされた。
            /// </summary>
            Cancel
        }

        /// <summary>
        /// ２バイトを単位とする処理単位サイズ。
        /// </summary>
        private const int UnitCopySize = 1024 * 128;

        /// <summary>
        /// 録音時間しきい値マージン＝300msec。
        /// </summary>
        private const int RecodingTimeThresholdMargin = 300;

        /// <summary>
        /// ファイル名置換文字列。
        /// </summary>
        private const string DownloadedDateReplacer = @")#%Download#Date!$(";

        /// <summary>
        /// サポートするファイルの拡張子。
        /// </summary>
        public static readonly string[] SupportedAudioFileExtensions = {
            ".DSS",
            ".DS2",
            ".WAV",
            ".WMA",
            ".MP3",
            ".$DSS",
            ".$WAV",
            ".$WMA",
            ".$MP3"
        };

        /// <summary>
        /// ファイル名。
        /// </summary>
        private string fileName;

        /// <summary>
        /// ファイルフォーマット。
        /// </summary>
        private DssFileFormat fileFormat;

        /// <summary>
        /// ファイル品質。
        /// </summary>
        private DssQualityDetail qualityDetail;

        /// <summary>
        /// 暗号化有り無しの状態。
        /// </summary>
        private bool isEncryped;

        /// <summary>
        /// ロック有り無しの状態。
        /// </summary>
        private bool isLocked;

        /// <summary>
        /// 録音時間[msec]。
        /// </summary>
        private int recordingTime;

        /// <summary>
        /// 受信番号。
        /// </summary>
        private int jobNumber;

        /// <summary>
        /// 優先ステータス。
        /// </summary>
        private DssPriorityStatus priorityStatus;

        /// <summary>
        /// オプション項目群。
        /// </summary>
        private DssOptionItem[] optionItems;

        /// <summary>
        /// ファイル読み出し元。
        /// </summary>
        private DictationFolder sourceFolder;

        /// <summary>
        /// ファイル書き込み先トレー。
        /// </summary>
        private DictationTrayFolder destinationFolder;

        /// <summary>
        /// テンポラリフォルダ。
        /// </summary>
        private TempFolder tempFolder;

        /// <summary>
        /// ファイル書き込み先情報。
        /// </summary>
        private RoutingInformation routingInfo;

        /// <summary>
        /// 特定フォルダを取得出来なかったかどうか。
        /// </summary>
        private bool canNotGetSpecificFolder;

        /// <summary>
        /// 特定フォルダを取得出来なかった場合のそのパス。
        /// </summary>
        private string destinationSpecificFolderPath;

        /// <summary>
        /// 著者ID。
        /// </summary>
        private string authorID = string.Empty;

        /// <summary>
        /// ワークタイプID。
        /// </summary>
        private string worktypeID = string.Empty;

        /// <summary>
        /// 録音開始日時。
        /// </summary>
        private DateTime recordingStartDateTime = DateTime.MinValue;

        /// <summary>
        /// 録音終了日時。
        /// </summary>
        private DateTime recordingEndDateTime = DateTime.MinValue;

        /// <summary>
        /// ダウンロード日時。
        /// </summary>
        private DateTime downloadDateTime = DateTime.MinValue;

        /// <summary>
        /// 優先レベル。
        /// </summary>
        private int priorityLevel = 7;

        /// <summary>
        /// 備考欄。
        /// </summary>
        private string notes = string.Empty;

        /// <summary>
        /// 暗号化パスワード取得コールバック。
        /// </summary>
        private Func<string, string> getDecryptionPasswordCallback;

        /// <summary>
        /// 暗号化パスワード取得不成功通知コールバック。
        /// </summary>
        private Action<string> informDecryptionFailedCallback;

        /// <summary>
        /// 初期化処理をします。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <param name="sourceFolder">コピー元ファイルを含むフォルダ。</param>
        public DictationFile(string fileName, DictationFolder sourceFolder)
        {
            DebugLogWritter.Info(MethodBase.GetCurrentMethod(), "IN");

            this.fileName = fileName;
            // The destination name starts as the source name. SetRenamedFileName and
            // ReplaceDownloadedDate may replace it later, and SetRoutingInformation resets it back
            // to this value.
            this.routingInfo.DestinationFileName = fileName;
            this.sourceFolder = sourceFolder;
            var filePath = Path.Combine(sourceFolder.FolderPath, fileName);

            // The static switch makes header failures raise DssHeaderException, which the two
            // catch blocks below rely on. Because it is a static setting, it also applies to every
            // later DssHeaderControl use.
            DssHeaderControl.EnableThrowException = true;
            try
            {
                // The control is disposed at the end of this block, so every header value needed
                // later is copied into fields inside it.
                using (var headerControl = DssHeaderControl.GetHeaderControl(filePath, false))
                {
                    // These values are read whether or not HasHeader is true. Only the author,
                    // lock, time, job and priority values below depend on a readable header.
                    this.worktypeID = headerControl.WorkTypeID;
                    this.fileFormat = headerControl.FileFormat;
                    this.qualityDetail = headerControl.QualityDetail;
                    // Only the Encrypted status counts as encrypted. This flag decides whether
                    // Copy makes a plain copy and whether conversion must first find a decryption
                    // password.
                    this.isEncryped = (headerControl.EncryptionStatus == DssEncryptStatus.Encrypted);
                    this.recordingTime = headerControl.RecTimeLength;

                    // Stays false when there is no header or when any of the header reads below
                    // throws, which sends control to the file-system fallback.
                    bool headerGetSuccessed = false;
                    if (headerControl.HasHeader)
                    {
                        try
                        {
                            // An exception partway through keeps any of authorID, jobNumber and
                            // priorityLevel that were already read. The fallback then overwrites
                            // the lock flag and both times, but not those values.
                            this.authorID = headerControl.AuthorID;
                            // Only the ProtectedForWrite attribute counts as locked; IsLocek
                            // exposes this value.
                            this.isLocked = (headerControl.AttributeFlag == DssAttributeFlag.ProtectedForWrite);
                            this.recordingStartDateTime = headerControl.RecStartDateTime;
                            this.recordingEndDateTime = headerControl.RecEndDateTime;
                            this.jobNumber = headerControl.JobNumber;
                            this.priorityLevel = headerControl.PriorityLevel;

                            headerGetSuccessed = true;
                        }
                        catch (DssHeaderException ex)
                        {
                            // The failure is logged together with its header result and then
                            // swallowed, so the file is still usable with fallback values.
                            DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "DssHeaderException", ex);
                            DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), string.Format("result=[{0}]", ex.HeaderResult.ToString()));
                        }
                    }

                    //ヘッダーが正常に取得できなかった場合
                    if (headerGetSuccessed == false)
                    {
                        // Without header data, the file's own attributes stand in: the read-only
                        // flag becomes the lock state and the last write time becomes the
                        // recording start.
                        FileInfo fileInfo = new FileInfo(filePath);
                        this.isLocked = fileInfo.IsReadOnly;
                        // The end time is the start plus the length in milliseconds. For example,
                        // a RecTimeLength of 90000 gives an end 1 minute 30 seconds after the last
                        // write time.
                        var recordingTimeSpan = new TimeSpan(0, 0, 0, 0, headerControl.RecTimeLength);
                        this.recordingStartDateTime = fileInfo.LastWriteTime;
                        this.recordingEndDateTime = this.recordingStartDateTime + recordingTimeSpan;
                    }

                    // These three are read after the fallback block and outside the inner try, so
                    // a DssHeaderException from them reaches the outer catch.
                    this.priorityStatus = headerControl.PriorityStatus;
                    this.notes = headerControl.Notes;
                    this.optionItems = headerControl.OptionItems;
                }
            }
            catch (DssHeaderException ex)
            {
                // A header error here is logged and swallowed. Fields not yet assigned keep their
                // initial values (empty IDs, MinValue times, priority level 7), and the object is
                // still created.
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "DssHeaderException", ex);
            }

            // An unknown format from the header falls back to the extension.
            if (this.fileFormat == DssFileFormat.Invalid)
            {
                // GetFileFormatFromExtension maps .dss/.$dss, .ds2, .wma/.$wma, .wav/.$wav and
                // .mp3/.$mp3 and returns Invalid for anything else, so the format can still end up
                // Invalid.
                this.fileFormat = this.GetFileFormatFromExtension(filePath);
            }

            DebugLogWritter.Info(MethodBase.GetCurrentMethod(), "OUT");
        }

        /// <summary>
        /// ファイル名を取得します。
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        /// <summary>
        /// ファイルのパスを取得します。
        /// </summary>
        public string FilePath
        {
            get
            {
                // Built on each call from the source folder path, the same combination the
                // constructor used to read the header.
                return Path.Combine(this.sourceFolder.FolderPath, this.fileName);
            }
        }

        /// <summary>
        /// ファイルのフォーマットを取得します。
        /// </summary>
        public DssFileFormat FileFormat
        {
            get
            {
                return this.fileFormat;
            }
        }

        /// <summary>
        /// ファイルの品質を取得します。
        /// </summary>
        public DssQuality DssFormatQuality
        {
            get
            {
                // Quality is read from the detail captured by the constructor's header read.
                return this.qualityDetail.Quality;
            }
        }

        /// <summary>
        /// コピー元フォルダのタイプを取得します。
        /// </summary>
        public DictationFolder.FolderType SourceFolderType
        {
            get
            {
                return this.sourceFolder.Type;
            }
        }

        /// <summary>
        /// コピー先のディクテーショントレーのフォルダを取得します。
        /// </summary>
        public DictationTrayFolder DestinationFolder
        {
            get
            {
                // Null until SetRoutingInformation succeeds. After SetRoutesToOffline it is an
                // OfflineFolder wrapping the tray folder chosen earlier.
                return this.destinationFolder;
            }
        }

        /// <summary>
        /// コピー先のディクテーショントレーのフォルダパスを取得します。
        /// </summary>
        public string DestinationFolderPath
        { 
            get
            {
                // Set from the chosen tray folder, and replaced by the offline folder path when
                // the destination cannot be reached.
                return this.routingInfo.DestinationFolderPath;
            }
        }

        /// <summary>
        /// テンポラリフォルダのフォルダパスを取得します。
        /// </summary>
        public string TempFolderPath
        {
            get
            {
                // tempFolder exists only once CopyWithEdit has run, so reading this earlier
                // dereferences null.
                return this.tempFolder.FolderPath;
            }
        }

        /// <summary>
        /// ファイルがロック状態になっているかを取得します。
        /// </summary>
        public bool IsLocek
        {
            get
            {
                // Comes from the header's write-protect attribute, or from the file's read-only
                // flag when the header could not be read.
                return this.isLocked;
            }
        }

        /// <summary>
        /// 暗号化を有効にするか。
        /// </summary>
        public bool EnablesEncryption
        {
            get
            {
                // Copied from the tray folder by SetRoutingInformation. EnablesFileEdit turns it
                // off when the user cancels the password dialog.
                return this.routingInfo.EnablesEncryption;
            }
        }

        /// <summary>
        /// 暗号化パスワードを取得します。
        /// </summary>
        public string EncryptionPassword
        {
            get
            {
                // Holds the tray password or the one typed into the password dialog.
                // CopyWithConvertedFormat also tries it first as the decryption password for files
                // that are already encrypted.
                return this.routingInfo.EncryptionPassword;
            }
        }

        /// <summary>
        /// 暗号化時の暗号化バージョンを取得します。
        /// </summary>
        public Encrypter.DssProEncryptionFormat EncryptionVersion
        {
            get
            {
                // Taken from the tray folder, and possibly replaced by the format chosen in the
                // password dialog.
                return this.routingInfo.EncryptionFormat;
            }
        }

        /// <summary>
        /// 特定フォルダを取得出来なかったかどうかを取得します。
        /// </summary>
        public bool CanNotGetSpecificFolder
        {
            get
            {
                // Set when a specific folder ID could not be resolved, and never reset. Routing
                // may still succeed through the fallback to the download folder list, so true here
                // does not mean SetRoutingInformation returned false.
                return this.canNotGetSpecificFolder;
            }
        }

        /// <summary>
        /// 特定フォルダを取得出来なかった場合のそのパスを取得します。
        /// </summary>
        public string DestinationSpecificFolderPath
        {
            get
            {
                // Holds the path built for the specific folder before its existence check, so it
                // is available even when the folder is missing. It is not updated if building the
                // folder threw.
                return this.destinationSpecificFolderPath;
            }
        }

        /// <summary>
        /// 録音時間[msec]を取得します。
        /// </summary>
        public int RecordingTime
        {
            get
            {
                // Milliseconds from the header. ExistsSameDictation compares it with the
                // candidate's length using a 300 ms margin.
                return this.recordingTime;
            }
        }

        /// <summary>
        /// ダウンロード日時を設定します。
        /// </summary>
        public DateTime DownloadDateTime
        {
            set
            {
                // ReplaceDownloadedDate uses this value. While it stays MinValue, the
                // download-date token is left in the destination name.
                this.downloadDateTime = value;
            }

            private get
            {
                return this.downloadDateTime;
            }
        }

        /// <summary>
        ///     Sets the routing information.
        /// </summary>
        /// <returns>If setting was success, <see langword="true"/>.</returns>
        /// <param name="downloadFolderList">Download folder list.</param>
        /// <param name="configXml">Config xml.</param>
        public bool SetRoutingInformation(List<DownloadFolder> downloadFolderList, ConfigXml configXml)
        {
            //元のファイル名をリセットしとく(規則によって書き換わるのでフォールバックしておく)
            this.routingInfo.DestinationFileName = this.fileName;

            // Tracks whether a destination has been chosen so far. False after the advanced branch
            // means the plain download-folder match is tried next.
            bool enablesSpecified = false;

            bool enablesAdvanced = configXml.EnablesAdvancedDownload;
            if (enablesAdvanced)
            {
                // With the SpecifiedFolder rule, every file goes to one configured folder. If that
                // folder cannot be resolved, control falls through to the source-type match below
                // instead of failing.
                if (configXml.AdvancedDownloadRoutingRule == ConfigXml.RoutingRule.SpecifiedFolder)
                {
                    enablesSpecified = this.SetRoutingInformation(configXml.AdvancedDownlaodSpecificFolderID);
                }
                else
                {
                    // The rule path already falls back to the source-type match itself. So false
                    // here means neither a rule nor a download folder applied, and the whole call
                    // fails.
                    enablesSpecified = this.SetRoutingInformationFromAdvancedDownloadRules(downloadFolderList, configXml.AdvancedDownlaodRoutingRuleList);
                    if (enablesSpecified == false)
                    {
                        return false;
                    }
                }
            }

            // Reached without advanced download, or when the specified folder could not be used.
            // The first download folder whose type equals the source folder's type becomes the
            // destination.
            if (enablesSpecified == false)
            {
                enablesSpecified = this.SetRoutingInformationFromDestinationFolder(downloadFolderList);
                if (enablesSpecified == false)
                {
                    return false;
                }
            }

            // Runs last because it checks the chosen destination path and swaps in the offline
            // folder when that path cannot be reached. Its return value is not used here.
            this.SetRoutesToOffline(configXml.OfflineFolderPath);

            return true;
        }

        /// <summary>
        /// Sets the routing information.
        /// </summary>
        /// <param name="folderID">Folder ID.</param>
        /// <returns>Result.(<see langword="true"/>or<see langword="false"/>)</returns>
        private bool SetRoutingInformation(string folderID)
        {
            try
            {
                // A new ConfigXml is built here rather than using the caller's instance, with the
                // same true argument CopyWithEdit passes.
                ConfigXml configXml = new ConfigXml(true);
                FolderInfoXml info = configXml.CreateFolderInfoXml(folderID);
                DictationTrayFolder dictationFolder = DictationTrayFolder.CreateInstance(configXml, info);
                // Recorded before the check so that DestinationSpecificFolderPath can report the
                // missing folder.
                this.destinationSpecificFolderPath = dictationFolder.FolderPath;

                //特定フォルダが見つからない場合は失敗
                if ((dictationFolder.Type == DictationFolder.FolderType.SubFolder) && Directory.Exists(dictationFolder.FolderPath) == false)
                {
                    // Only SubFolder-type folders are checked for existence; other folder types
                    // are accepted even if their directory is missing. CopyWithoutEdit creates
                    // missing directories when it copies.
                    this.canNotGetSpecificFolder = true;
                    return false;
                }

                // On success, the destination folder and its encryption settings are copied into
                // routingInfo.
                this.SetRoutingInformation(dictationFolder);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while reading the folder info or creating the tray folder is
                // logged and counted as a missing specific folder.
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "Exception", ex);
                this.canNotGetSpecificFolder = true;
                return false;
            }
        }

        /// <summary>
        /// Copies the tray folder and its encryption settings (enabled flag, password, format) into
        /// the routing state. Every successful routing path ends here, and the password dialog in
        /// EnablesFileEdit may later change the password and format.
        /// </summary>
        private void SetRoutingInformation(DictationTrayFolder folder)
        {
            if (folder == null)
            {
                // A null folder throws before any routing field changes, so no partial route is
                // recorded.
                throw new ArgumentNullException("folder");
            }
            
            this.destinationFolder = folder;
            this.routingInfo.DestinationFolderPath = this.destinationFolder.FolderPath;
            this.routingInfo.EnablesEncryption = this.destinationFolder.EnablesEncryption;
            this.routingInfo.EncryptionPassword = this.destinationFolder.EncryptionPassword;
            this.routingInfo.EncryptionFormat = this.destinationFolder.EncryptionFormat;
        }

        /// <summary>
        /// Sets the routing information form destination folder.
        /// </summary>
        /// <param name="downlaodFolderList">Download folder list.</param>
        /// <returns><see langword="true"/>:success, <see langword="false"/>:fail.</returns>
        private bool SetRoutingInformationFromDestinationFolder(List<DownloadFolder> downlaodFolderList)
        {
            // List order decides: the first folder whose Type equals the source folder's type
            // wins. An empty list or no match returns false and leaves routing untouched.
            foreach (DownloadFolder folder in downlaodFolderList)
            {
                if (this.sourceFolder.Type != folder.Type)
                {
                    continue;
                }

                this.SetRoutingInformation(folder);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the routing information form advanced download rule.
        /// </summary>
        /// <param name="downlaodFolderList">Download folder list.</param>
        /// <param name="specificRuleList">Specific rule list.</param>
        /// <returns><see langword="true"/>:success, <see langword="false"/>:fail.</returns>
        private bool SetRoutingInformationFromAdvancedDownloadRules(List<DownloadFolder> downlaodFolderList, List<ConfigXml.RoutingRuleInfo> specificRuleList)
        {
            // Cleared so that the check after the loop can tell whether a rule actually set a
            // destination. SetRoutingInformation(string) assigns it only on success.
            this.destinationFolder = null;

            //規則のリストを優先順でソートする
            specificRuleList.Sort(
                delegate(ConfigXml.RoutingRuleInfo x, ConfigXml.RoutingRuleInfo y)
                {
                    // Sorts the caller's list in place by ascending Priority, so a lower number is
                    // tried first. List.Sort is not stable, so rules with equal priority have no
                    // fixed order.
                    return x.Priority.CompareTo(y.Priority);
                });

            //ソートされた規則群に対して順にマッチング
            foreach (ConfigXml.RoutingRuleInfo routingRule in specificRuleList)
            {
                //著者ID/ワークタイプIDが両方共空の規則は処理できない
                if (string.IsNullOrEmpty(routingRule.AuthorID) && string.IsNullOrEmpty(routingRule.WorktypeID))
                {
                    // A rule with neither ID would match every file under the wildcard logic
                    // below, so it is skipped with a warning instead.
                    DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "Author ID and Worktype ID are null or empty (Processing can not occur)", null);
                    continue;
                }

                //条件不一致

                //著者ID不一致
                if ((string.IsNullOrEmpty(routingRule.AuthorID) == false) && (routingRule.AuthorID != this.authorID))
                {
                    // An empty ID in a rule is a wildcard; a non-empty one must equal the file's
                    // value exactly, case-sensitive. For example, a rule with AuthorID "A1" and an
                    // empty WorktypeID matches every file by author A1, whatever its worktype.
                    continue;
                }

                //ワークタイプID不一致
                if ((string.IsNullOrEmpty(routingRule.WorktypeID) == false) && (routingRule.WorktypeID != this.worktypeID))
                {
                    continue;
                }

                //フォルダIDが空では処理出来ない
                if (string.IsNullOrEmpty(routingRule.SpecificFolderID))
                {
                    DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "SpecificFolderID is null or empty (Processing can not occur)", null);
                    // A matching rule without a folder ID is skipped, and the next rule in
                    // priority order is tried.
                    continue;
                }

                // The first usable match ends the search even if its folder cannot be resolved. In
                // that case no lower-priority rule is tried, and the fallback below decides
                // instead.
                this.SetRoutingInformation(routingRule.SpecificFolderID);

                break;
            }

            if (this.destinationFolder == null)
            {
                // No rule set a destination, either because none matched or because the matched
                // folder failed, so the source-type match decides.
                bool success = this.SetRoutingInformationFromDestinationFolder(downlaodFolderList);
                if (success == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the online Offline and sets. 
        /// </summary>
        /// <returns><see langword="true"/>:Offline, <see langword="false"/>:Online.</returns>
        /// <param name="offlineFolderRootPath">Offline folder root path.</param>
        private bool SetRoutesToOffline(string offlineFolderRootPath)
        {
            bool isOnline = false;
            // Checks reachability at most twice and waits 300 ms after each failed check. An
            // unreachable destination therefore costs about 600 ms per file before the offline
            // route is taken.
            for (int i = 0; i < 2; i++)
            {
                isOnline = FolderAccessChecker.GetInstance().IsOnline(this.routingInfo.DestinationFolderPath);
                if (isOnline)
                {
                    break;
                }

                System.Threading.Thread.Sleep(300);
            }

            if (isOnline)
            {
                // A reachable destination keeps the existing route and returns false.
                return false;
            }

            //トレーフォルダ名を取得
            string trayFolderName = DictationFolder.GetFolderName(this.sourceFolder.Type);

            //絶対パス
            string offlineFolderPath = Path.Combine(offlineFolderRootPath, trayFolderName);

            // The offline location is the offline root plus the folder name for the source
            // folder's type. It therefore depends on the source type, not on the tray that was
            // chosen.
            this.routingInfo.DestinationFolderPath = offlineFolderPath;

            // The previously chosen folder is handed to the OfflineFolder. EnablesFileEdit and the
            // copy methods afterwards read EnablesFormatConvert and related flags from this
            // wrapper, while routingInfo keeps the encryption settings already copied.
            this.destinationFolder = new OfflineFolder(this.sourceFolder.Type, offlineFolderPath, this.destinationFolder);

            return true;
        }

        /// <summary>
        /// リネームフォーマットに則したファイル名を設定します。
        /// </summary>
        /// <param name="formatList">リネームフォーマットのリスト。</param>
        /// <param name="separator">区切り文字列の指示。</param>
        public void SetRenamedFileName(List<ConfigXml.RenameFormatInfo> formatList, ConfigXml.RenameSeparator separator)
        {
            string separatorString = string.Empty;
            // Any separator value not listed leaves the separator empty, the same as None.
            switch (separator)
            {
                case ConfigXml.RenameSeparator.None:
                    separatorString = string.Empty;
                    break;
                case ConfigXml.RenameSeparator.Space:
                    separatorString = " ";
                    break;
                case ConfigXml.RenameSeparator.Hyphen:
                    separatorString = "-";
                    break;
                case ConfigXml.RenameSeparator.Period:
                    separatorString = ".";
                    break;
                case ConfigXml.RenameSeparator.Underscore:
                    separatorString = "_";
                    break;
            }

            //リネームフォーマットを優先順でソートする
            formatList.Sort(
                delegate(ConfigXml.RenameFormatInfo x, ConfigXml.RenameFormatInfo y)
                {
                    // Sorts the caller's list in place by ascending Priority, which fixes the
                    // order of the name parts.
                    return x.Priority.CompareTo(y.Priority);
                });

            // Parts are appended to this string. The separator goes only between parts, never
            // before the first one.
            string destinationFileName = string.Empty;

            //ソートされた項目群に対して順に結合
            foreach (ConfigXml.RenameFormatInfo renameFormat in formatList)
            {
                //Enable記録されていない場合は飛ばす
                if (renameFormat.Enables == false)
                {
                    // Disabled entries add neither a part nor a separator.
                    continue;
                }

                if (destinationFileName.Length > 0)
                {
                    destinationFileName += separatorString;
                }

                switch (renameFormat.Format)
                {
                    case ConfigXml.RenameFormat.FileName:
                        if ((this.fileName != null) && (this.fileName.Length > 0))
                        {
                            // Only the source name without its extension is used; the extension is
                            // added back once at the end.
                            destinationFileName += Path.GetFileNameWithoutExtension(this.fileName);
                        }
                        else
                        {
                            // A missing value is written as "#" here and in the cases below.
                            // Priority and DownloadedDate are the exceptions: they always add
                            // text.
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.AuthorID:
                        if ((this.authorID != null) && (this.authorID.Length > 0))
                        {
                            destinationFileName += this.authorID;
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.WorktypeID:
                        if ((this.worktypeID != null) && (this.worktypeID.Length > 0))
                        {
                            destinationFileName += this.worktypeID;
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.JobNumber:
                        // A job number of 0 or less counts as missing.
                        if (this.jobNumber > 0)
                        {
                            destinationFileName += this.jobNumber.ToString();
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.Priority:
                        {
                            // Adds one of two glossary strings, chosen by whether the header's
                            // priority status is Set.
                            if (this.priorityStatus == DssPriorityStatus.Set)
                            {
                                destinationFileName += Glossary.GetString(2036);
                            }
                            else
                            {
                                destinationFileName += Glossary.GetString(2037);
                            }
                        }

                        break;
                    case ConfigXml.RenameFormat.PriorityLevel:
                        // The priority level defaults to 7 when no header was read, and only
                        // values of 0 or less become "#".
                        if (this.priorityLevel > 0)
                        {
                            destinationFileName += this.priorityLevel.ToString();
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.CreatedDate:
                        // MinValue means the time was never set. Fallback times taken from the
                        // file system are real values and are written.
                        if (this.recordingStartDateTime != DateTime.MinValue)
                        {
                            string dateText = this.GetDateTimeText(this.recordingStartDateTime);
                            destinationFileName += dateText;
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.CompletedDate:
                        if (this.recordingEndDateTime != DateTime.MinValue)
                        {
                            // The completion time uses the same culture-based format as the
                            // creation time.
                            string dateText = this.GetDateTimeText(this.recordingEndDateTime);
                            destinationFileName += dateText;
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                    case ConfigXml.RenameFormat.DownloadedDate:
                        // The download time is not known yet, so a token is inserted here and
                        // replaced by ReplaceDownloadedDate when the copy starts. Truncation to
                        // 200 characters happens before that substitution, so the token, not the
                        // date text, counts toward the limit.
                        destinationFileName += DictationFile.DownloadedDateReplacer;
                        break;
                    case ConfigXml.RenameFormat.OptionItem1:
                    case ConfigXml.RenameFormat.OptionItem2:
                    case ConfigXml.RenameFormat.OptionItem3:
                    case ConfigXml.RenameFormat.OptionItem4:
                    case ConfigXml.RenameFormat.OptionItem5:
                    case ConfigXml.RenameFormat.OptionItem6:
                    case ConfigXml.RenameFormat.OptionItem7:
                    case ConfigXml.RenameFormat.OptionItem8:
                    case ConfigXml.RenameFormat.OptionItem9:
                    case ConfigXml.RenameFormat.OptionItem10:
                        {
                            if (this.optionItems == null)
                            {
                                destinationFileName += "#";
                            }
                            else
                            {
                                // Relies on OptionItem1 to OptionItem10 being consecutive enum
                                // values. For example, OptionItem3 gives index 2, the third entry
                                // of optionItems.
                                int index = (int)renameFormat.Format - (int)ConfigXml.RenameFormat.OptionItem1;
                                string item = string.Empty;
                                // An index past the end of the header's option items leaves the
                                // part empty, which becomes "#".
                                if (index < this.optionItems.Length)
                                {
                                    if ((this.optionItems[index].Name != null) && (this.optionItems[index].Name.Length > 0))
                                    {
                                        // Name and Id are joined with no separator: Name "Dept"
                                        // and Id "7" give "Dept7". Either one may be missing on
                                        // its own.
                                        item += this.optionItems[index].Name;
                                    }

                                    if ((this.optionItems[index].Id != null) && (this.optionItems[index].Id.Length > 0))
                                    {
                                        item += this.optionItems[index].Id;
                                    }
                                }

                                if (item.Length > 0)
                                {
                                    destinationFileName += item;
                                }
                                else
                                {
                                    destinationFileName += "#";
                                }
                            }
                        }

                        break;
                    case ConfigXml.RenameFormat.Comment:
                        if ((this.notes != null) && (this.notes.Length > 0))
                        {
                            // Notes are inserted as they are; characters not allowed in file names
                            // are replaced further down.
                            destinationFileName += this.notes;
                        }
                        else
                        {
                            destinationFileName += "#";
                        }

                        break;
                }
            }

            if (destinationFileName.Length == 0)
            {
                // With no enabled part, the destination name stays as it was: the source file name
                // after the constructor or SetRoutingInformation.
                return;
            }

            //ファイル名に利用出来ない文字が無いかどうかチェック、あれば置換する
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            // Each character rejected by Path.GetInvalidFileNameChars becomes "#". For example, a
            // note "a/b" turns into "a#b".
            foreach (char invalidFileNameChar in invalidFileNameChars)
            {
                destinationFileName = destinationFileName.Replace(invalidFileNameChar.ToString(), "#");
            }

            //ファイル名が200文字を超えるかどうかをチェック
            //200根拠：ワープロアプリが扱える識別子の長さの上限が260文字ほどなので、ドライブ文字・拡張子等を差し引いてマージンを持って200くらい。
            if (destinationFileName.Length > 200)
            {
                // The cut is made before the extension is appended, so the full name is at most
                // 200 characters plus the source extension.
                destinationFileName = destinationFileName.Substring(0, 200);
            }

            //拡張子を付加
            destinationFileName += Path.GetExtension(this.fileName);

            // The copy methods later combine this name with the tray or temporary folder path.
            // Copy may still add an _N suffix if the name is taken.
            this.routingInfo.DestinationFileName = destinationFileName;
        }

        /// <summary>
        /// ファイル名文字列置き換え(ダウンロード日付)をします。
        /// </summary>
        private void ReplaceDownloadedDate()
        {
            // Without a download time, the token from SetRenamedFileName stays in the name.
            if (this.DownloadDateTime == DateTime.MinValue)
            {
                return;
            }

            string text = this.GetDateTimeText(this.DownloadDateTime);
            // Replaces every occurrence of the token. Once it is replaced, the second call from
            // CopyWithEdit finds nothing to change.
            this.routingInfo.DestinationFileName = this.routingInfo.DestinationFileName.Replace(DictationFile.DownloadedDateReplacer, text);
        }

        /// <summary>
        /// 日時表記文字列を取得します。
        /// </summary>
        /// <param name="dt">日時を含んだデータ型。</param>
        /// <returns>日時表記文字列。</returns>
        private string GetDateTimeText(DateTime dt)
        {
            // 現在のカルチャーの日時情報を取得
            System.Globalization.DateTimeFormatInfo dateFormatInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            // Patterns come from the current culture, so the same recording can give differently
            // ordered text on machines with different regional settings.
            string shortDatePattern = dateFormatInfo.ShortDatePattern;
            // Month and day are forced to two digits. 'M' is padded only in the date pattern and
            // 'm' only in the time pattern, because in .NET patterns 'M' is the month and 'm' the
            // minute.
            shortDatePattern = this.ConvertDigitOneToTwo(shortDatePattern, 'M');
            shortDatePattern = this.ConvertDigitOneToTwo(shortDatePattern, 'd');

            string longTimePattern = dateFormatInfo.LongTimePattern;
            // Both the 24-hour 'H' and the 12-hour 'h' are padded, since the culture pattern may
            // use either.
            longTimePattern = this.ConvertDigitOneToTwo(longTimePattern, 'H');
            longTimePattern = this.ConvertDigitOneToTwo(longTimePattern, 'h');
            longTimePattern = this.ConvertDigitOneToTwo(longTimePattern, 'm');
            longTimePattern = this.ConvertDigitOneToTwo(longTimePattern, 's');

            // The two patterns are joined without a separator. For "MM/dd/yyyy" and "hh:mm:ss tt",
            // the result after the removals below is month, day, four-digit year, hour, minute and
            // second as one run of digits, followed directly by the AM/PM designator.
            string dateTimeText = dt.ToString(shortDatePattern + longTimePattern);
            
            //この文字は日付や時間の区切り文字に含まれるので削除しておく
            dateTimeText = dateTimeText.Replace("/", string.Empty);
            // Removing these separators keeps the text compact and drops '/' and ':', which a file
            // name cannot hold.
            dateTimeText = dateTimeText.Replace("-", string.Empty);
            dateTimeText = dateTimeText.Replace(".", string.Empty);
            dateTimeText = dateTimeText.Replace(":", string.Empty);
            dateTimeText = dateTimeText.Replace(" ", string.Empty);
            
            //ファイル名に利用出来ない文字が無いかどうかチェック、あれば削除する
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach (char invalidFileNameChar in invalidFileNameChars)
            {
                // Anything still not allowed, for example from a culture's designator or literal
                // text, is removed here rather than replaced with "#" as SetRenamedFileName does.
                dateTimeText = dateTimeText.Replace(invalidFileNameChar.ToString(), string.Empty);
            }
            
            //ファイルパスに利用出来ない文字が無いかどうかチェック、あれば削除する
            char[] invalidPathChars = Path.GetInvalidPathChars();
            foreach (char invalidPathChar in invalidPathChars)
            {
                dateTimeText = dateTimeText.Replace(invalidPathChar.ToString(), string.Empty);
            }
            
            return dateTimeText;
        }

        /// <summary>
        /// 指定された文字を2文字で表記になるように文字列に挿入します。
        /// </summary>
        /// <param name="text">挿入対象の日時表記の文字列。</param>
        /// <param name="letter">挿入する文字。</param>
        /// <returns>挿入した文字列。</returns>
        private string ConvertDigitOneToTwo(string text, char letter)
        {
            //参照渡しだと改変されて次回取得時に文字列がおかしくなるので、値渡し
            string targetText = text;

            //エスケープ文字対策
            bool isEscapeOn = false;

            // Scans the pattern once, doubling each single occurrence of the letter outside quoted
            // literals and leaving runs of two or more as they are. For example, "M/d/yyyy"
            // becomes "MM/d/yyyy" with 'M', then "MM/dd/yyyy" with 'd'.
            for (int i = 0; i < targetText.Length; i++)
            {
                // Quoted text is literal in .NET format patterns, so a letter between single
                // quotes, such as the h in H 'h' mm, must not be padded. The quote check below
                // tracks that state across iterations.
                char target = targetText.ToCharArray(i, 1)[0];

                //エスケープ文字の場合
                if (target.Equals('\''))
                {
                    //次回ループまでエスケープ状態を引き継ぐ
                    if (isEscapeOn)
                    {
                        isEscapeOn = false;
                    }
                    else
                    {
                        isEscapeOn = true;
                    }

                    continue;
                }

                //エスケープ文字列中
                else if (isEscapeOn)
                {
                    continue;
                }

                //指定文字以外は無視
                else if (target.Equals(letter) == false)
                {
                    continue;
                }

                // Moves to the character after the found letter to see whether the letter is
                // already doubled.
                i++;

                //もう文字列がない場合
                if (i >= targetText.Length)
                {
                    //現在の文字が1文字だったとして2文字にして挿入する
                    targetText = targetText.Insert(i - 1, letter.ToString());
                    // The letter was the last character, so the inserted copy doubles it: "h:m"
                    // with 'm' becomes "h:mm".
                    break;
                }

                //2文字目をチェック
                char firstSecond = targetText.ToCharArray(i, 1)[0];

                //指定文字以外は無視
                if (letter.Equals(firstSecond) == false)
                {
                    //指定文字を2文字にして挿入する
                    targetText = targetText.Insert(i, letter.ToString());
                }

                //2文字表記の文字列があった場合に次回チェックスキップさせる
                i++;

                // Skips the rest of a run such as "MMMM", so a full month-name pattern is left
                // alone. On reaching a different character, i steps back one so the outer loop's
                // increment lands on it.
                for (; i < targetText.Length; i++)
                {
                    char skip = targetText.ToCharArray(i, 1)[0];
                    if (letter.Equals(skip) == false)
                    {
                        i--;
                        break;
                    }
                }
            }

            // A pattern without the letter comes back unchanged.
            return targetText;
        }

        /// <summary>
        /// ファイルの編集が有効になるかどうかの確認をします。
        /// </summary>
        /// <returns>有効ならtrue。</returns>
        private bool EnablesFileEdit()
        {
            //暗号化済みでトレーが暗号化指定していてダウンロード設定で暗号化指定の場合は編集無し
            if (this.isEncryped && (this.destinationFolder.EnablesFormatConvert == false) && this.routingInfo.EnablesEncryption)
            {
                // An encrypted file going to a tray that encrypts but does not convert needs no
                // editing, because the plain copy made by Copy is already encrypted.
                return false;
            }

            //未暗号化で暗号化指定があるが暗号化パスワードが空の場合は、
            //パスワード入力ダイアログで暗号化パスワードを取得する。
            if ((!this.isEncryped) &&
                this.routingInfo.EnablesEncryption &&
                this.routingInfo.EncryptionPassword == string.Empty)
            {

                // Only an unencrypted file bound for encryption with an empty password prompts.
                // The modal dialog holds up the copy until the user answers.
                using (EncryptionProPasswordDialog epd = new EncryptionProPasswordDialog())
                {
                    epd.FileName = this.fileName;
                    epd.Password = this.routingInfo.EncryptionPassword;
                    epd.EncryptionFormat = this.routingInfo.EncryptionFormat;
                    epd.StartPosition = FormStartPosition.CenterScreen;
                    epd.ShowInTaskbar = true;
                    epd.ShowIcon = true;
                    epd.Icon = Properties.Resources.Icon_FD;
                    if (DialogResult.Cancel != epd.ShowDialog())
                    {
                        // The typed password and format replace the tray values in routingInfo for
                        // this file only.
                        this.routingInfo.EncryptionPassword = epd.Password;
                        this.routingInfo.EncryptionFormat = epd.EncryptionFormat;
                    }
                    else
                    {
                        // Cancelling turns encryption off for this file, so Copy then makes a
                        // plain unencrypted copy instead of an encrypted one.
                        this.routingInfo.EnablesEncryption = false;
                    }
                }

            }

            // Editing is needed when the tray converts formats or encryption is still on.
            // destinationFolder must already be set by SetRoutingInformation, since it is
            // dereferenced here.
            if (this.destinationFolder.EnablesFormatConvert || this.routingInfo.EnablesEncryption)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ファイルをコピーします。
        /// </summary>
        /// <returns>ファイルコピー結果。</returns>
        public DictationFile.OperationResult Copy()
        {
            // NotOperation remains the result only when neither the plain nor the edited path
            // produced any other result.
            DictationFile.OperationResult ret = DictationFile.OperationResult.NotOperation;

            // Must run before the check below: the password dialog inside it can switch encryption
            // off, which turns this file into a plain copy.
            this.routingInfo.EnablesFileEdit = this.EnablesFileEdit();

            // Receives the path the plain copy actually got, which may carry an _N suffix, so the
            // deletion further down removes the right file.
            string originalFilePath = string.Empty;

            //暗号化済みの場合、もしくは暗号化指定がない場合は、
            //編集無しのコピーを生成しておく。
            if (this.isEncryped || (!this.routingInfo.EnablesEncryption))
            {
                // A plain copy goes to the tray when the file is already encrypted or no
                // encryption is wanted; an unencrypted file that is to be encrypted gets no plain
                // copy here. Exceptions from this step are not caught here and reach the caller.
                ret = this.CopyWithoutEdit(out originalFilePath);

                if (ret == OperationResult.NotOccurredBecauseSameDictation)
                {
                    // If the tray already holds the same recording, nothing else is done, not even
                    // conversion.
                    return ret;
                }
            }

            try
            {
                //ファイル編集をする場合
                if (this.routingInfo.EnablesFileEdit)
                {
                    //編集有りのコピーを生成する。
                    DictationFile.OperationResult postRet = this.CopyWithEdit();

                    //フォーマット変換で元ファイル削除のオプションが有効な場合は
                    //フォーマット変換した際は未変換のファイルを削除する。
                    if (this.destinationFolder.EnablesFormatConvert &&
                        this.destinationFolder.DeletesOriginalFileInFormatConversion &&
                        ret == OperationResult.Success &&
                        postRet == OperationResult.Success)
                    {
                        // The unconverted plain copy is removed only when both copies succeeded
                        // and the tray asks for it, so a failed conversion never costs the only
                        // copy.
                        File.Delete(originalFilePath);
                    }

                    //ファイル編集なしの処理でエラーだった場合は結果を上書きしておく。
                    if (ret != DictationFile.OperationResult.Success)
                    {
                        // The edited result replaces the plain one only when the plain copy did
                        // not succeed. For example, NotOperation followed by a successful
                        // encrypted copy gives Success.
                        ret = postRet;
                    }
                }
            }
            catch (Exception ex)
            {
                // An edited copy that fails still empties the temp folder.
                if (this.tempFolder != null)
                {
                    this.tempFolder.Crean();
                }

                //ファイル編集なしでコピー完了していた場合は
                //ファイル編集有りのみの処理でエラーになっていても
                //コピー完了しているので成功とする。
                if (ret == DictationFile.OperationResult.Success)
                {
                    // The plain copy already reached the tray, so a failed edit is only logged and
                    // Success is returned.
                    DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "Exception", ex);
                }
                else
                {
                    //例外をもう一度投げる
                    throw ex;
                }
            }

            return ret;
        }

        /// <summary>
        /// ファイル編集なしでファイルをコピーします。
        /// </summary>
        /// <param name="copiedFilePath">コピーしたファイルパス。</param>
        /// <returns>ファイルコピー結果。</returns>
        private DictationFile.OperationResult CopyWithoutEdit(out string copiedFilePath)
        {
            // Left empty when the copy is skipped as a duplicate.
            copiedFilePath = string.Empty;

            string sourceFilePath = Path.Combine(this.sourceFolder.FolderPath, this.fileName);

            // Substitutes the download date before the name is used for the duplicate check and
            // the copy.
            this.ReplaceDownloadedDate();

            string destinationFilePath = Path.Combine(this.routingInfo.DestinationFolderPath, this.routingInfo.DestinationFileName);

            //既に同一ファイルがあるかどうかチェック
            if (this.ExistsSameDictation(destinationFilePath, DictationFile.RecodingTimeThresholdMargin))
            {
                // Only the exact target name is compared; copies saved earlier under an _N suffix
                // are not checked.
                return OperationResult.NotOccurredBecauseSameDictation;
            }

            //コピー先ディレクトリを作成
            DirectoryInfo theFolder = new DirectoryInfo(Path.GetDirectoryName(destinationFilePath));
            if (theFolder.Exists == false)
            {
                // Creates any missing folders along the destination path before copying.
                theFolder.Create();
            }

            //コピー実行
            copiedFilePath = this.Copy(sourceFilePath, destinationFilePath);
            // Copy returns the path actually written, which differs from destinationFilePath when
            // an _N suffix was needed.
            return OperationResult.Success;
        }

        /// <summary>
        /// ファイル編集有りでコピーをします。
        /// </summary>
        /// <returns>ファイルコピー結果。</returns>
        private DictationFile.OperationResult CopyWithEdit()
        {
            //テンポラリフォルダを作る
            this.tempFolder = new TempFolder(new ConfigXml(true).TempFolderPath);
            // Each call creates and initializes a new TempFolder from the configured temp path and
            // stores it in tempFolder, which Copy's catch block and TempFolderPath use.
            this.tempFolder.Initialize();

            string sourceFilePath = Path.Combine(this.sourceFolder.FolderPath, this.fileName);

            this.ReplaceDownloadedDate();

            // The working copy takes the final destination name, so the encrypted output, written
            // from this path, carries that name into the tray.
            string destinationFilePath = Path.Combine(this.tempFolder.FolderPath, this.routingInfo.DestinationFileName);

            //テンポラリフォルダにファイルをコピー
            destinationFilePath = this.Copy(sourceFilePath, destinationFilePath);

            //最終的な処理の結果
            DictationFile.OperationResult ret = DictationFile.OperationResult.NotOperation;

            //トレーでフォーマット変換有効の場合
            if (this.destinationFolder.EnablesFormatConvert)
            {
                // Conversion runs first and may ask for a decryption password or be cancelled.
                ret = this.CopyWithConvertedFormat(destinationFilePath);
            }

            //まだ暗号化されていない、かつ、暗号化指定している場合。
            if ((!this.isEncryped) && this.routingInfo.EnablesEncryption)
            {
                //フォーマット変換をしており暗号化前のファイルを削除する指定
                //のときは暗号化は実行しないと。
                if ((!this.destinationFolder.EnablesFormatConvert) ||
                    (!this.destinationFolder.DeletesOriginalFileInFormatConversion))
                {
                    //暗号化を行う
                    DictationFile.OperationResult postRet = this.CopyWithEncryption(destinationFilePath);

                    //フォーマット変換していないにも関わらず暗号化処理が値を設定していた時は
                    //暗号化処理の値を採用する
                    if ((postRet == OperationResult.Success) || (ret == OperationResult.NotOperation))
                    {
                        // An encryption Success always wins; otherwise the encryption result is
                        // used only if conversion left NotOperation. For example, conversion
                        // Cancel with encryption Success gives Success, while conversion Success
                        // with a duplicate encryption keeps Success.
                        ret = postRet;
                    }
                }
            }

            //テンポラリフォルダを削除
            this.tempFolder.Crean();

            // When conversion runs with original deletion, the encryption step is skipped, so only
            // the converted file reaches the tray. The temporary folder is emptied on this normal
            // path; after an exception, Copy's catch block empties it.
            return ret;
        }

        /// <summary>
        /// ファイル編集の形式変換ありでファイルコピーをします。
        /// </summary>
        /// <param name="tempFilePath">テンポラリファイルの絶対パス。</param>
        /// <returns>ファイルコピー結果。</returns>
        private DictationFile.OperationResult CopyWithConvertedFormat(string tempFilePath)
        {
            // An empty password is passed to the converter when the file is not encrypted.
            string decryptionPassword = string.Empty;

            //ファイル編集の際に復号する場合
            if (this.isEncryped)
            {
                // The tray's encryption password is tried first, so files encrypted with it
                // convert without a prompt.
                if (this.DecryptTest(tempFilePath, this.EncryptionPassword))
                {
                    decryptionPassword = this.EncryptionPassword;
                }
                else
                {
                    string password = null;

                    // Prompts until a password passes DecryptTest or the callback returns null.
                    // Each wrong answer triggers the failure callback before the next prompt.
                    while (true)
                    {
                        // With no callback added, this returns null, which ends the loop as a
                        // cancellation. If several callbacks were added, all of them run and the
                        // last one's return value is used.
                        password = this.ExecuteGetDecryptionPasswordCallback(this.fileName);

                        //パスワードがnullの場合はユーザーがキャンセルをしているので
                        //処理を即終了する
                        if (password == null)
                        {
                            // Cancel skips conversion; CopyWithEdit may still replace this result
                            // with an encryption outcome.
                            return OperationResult.Cancel;
                        }

                        if (this.DecryptTest(tempFilePath, password))
                        {
                            decryptionPassword = password;
                            break;
                        }

                        this.ExecuteInformDecryptionFailedCallback(this.fileName);
                    }
                }
            }

            //ソースをデスソーストフォルダにフォーマット変換してファイル出力
            string destinationFilePath = this.ConvertFormat(tempFilePath, decryptionPassword);
            if (string.IsNullOrEmpty(destinationFilePath))
            {
                // A file the converter cannot handle yields NotOperation rather than an error, and
                // Copy then does not delete the plain copy.
                return OperationResult.NotOperation;
            }

            // The tray name comes from the converter's output file, so a changed extension carries
            // over.
            string destinationPath = Path.Combine(this.routingInfo.DestinationFolderPath, Path.GetFileName(destinationFilePath));

            //コピー先ディレクトリを作成
            DirectoryInfo theFolder = new DirectoryInfo(Path.GetDirectoryName(destinationPath));
            if (theFolder.Exists == false)
            {
                theFolder.Create();
            }

            //出力ファイルをコピー
            this.Copy(destinationFilePath, destinationPath);

            // Converted output gets no duplicate check; a name clash in the tray gets an _N suffix
            // from Copy instead.
            return OperationResult.Success;
        }

        /// <summary>
        /// ファイル編集の暗号化有りでファイルコピーをします。
        /// </summary>
        /// <param name="tempFilePath">テンポラリフォルダのパス。</param>
        /// <returns>ファイルコピー結果。</returns>
        private DictationFile.OperationResult CopyWithEncryption(string tempFilePath)
        {
            //暗号化して出力ファイルを作成
            // Encrypter receives the same path as input and output; the path it returns may have a
            // changed extension, and that name is used in the tray.
            string destinationFilePath = this.Encrypt(tempFilePath, this.FileFormat, this.routingInfo.EncryptionPassword, this.routingInfo.EncryptionFormat);

            //暗号化先ディレクトリを作成
            string destinationPath = Path.Combine(this.routingInfo.DestinationFolderPath, Path.GetFileName(destinationFilePath));
            DirectoryInfo theFolder = new DirectoryInfo(Path.GetDirectoryName(destinationPath));
            if (theFolder.Exists == false)
            {
                theFolder.Create();
            }

            //出力ファイルをコピー
            DictationFile.OperationResult ret = DictationFile.OperationResult.NotOperation;
            // The duplicate check reads the header of the tray file that has the encrypted name
            // and compares it with this file's recording times and length.
            if (this.ExistsSameDictation(destinationPath, DictationFile.RecodingTimeThresholdMargin))
            {
                ret = DictationFile.OperationResult.NotOccurredBecauseSameDictation;
            }
            else
            {
                // Copy's returned path is not kept, because nothing later deletes this file.
                this.Copy(destinationFilePath, destinationPath);
                ret = DictationFile.OperationResult.Success;
            }

            return ret;
        }

        /// <summary>
        /// ファイルをコピーします。
        /// </summary>
        /// <param name="sourceFilePath">コピー元絶対ファイルパス。</param>
        /// <param name="destinationFilePath">コピー先絶対ファイルパス。</param>
        /// <returns>コピー後の絶対ファイルパス。</returns>
        private string Copy(string sourceFilePath, string destinationFilePath)
        {
            //コピー開始前にファイルストリームを取得し、CDRMドライブからの場合
            //ドライブ障害を引き起こす（再発行してもファイルが重複する）ので
            //ファイルはコピー中diable状態とする（ReadWrite.ReadWriteシェアモード）。
            using (FileStream fsSource = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Starts with the requested path and switches to an _N variant only if that path
                // already holds a file.
                string theDestinationFilePath = destinationFilePath;

                //既に同名のファイルがあった場合は別名を取得
                do
                {
                    if (System.IO.File.Exists(theDestinationFilePath) == false)
                    {
                        break;
                    }

                    // GetAvoidDuplicationFilePath returns the first free candidate, so the next
                    // pass finds no file and leaves the loop. For rec.wav with rec_1.wav taken,
                    // the result is rec_2.wav.
                    theDestinationFilePath = GetAvoidDuplicationFilePath(theDestinationFilePath);
                }
                while (string.IsNullOrEmpty(theDestinationFilePath) == false);

                //別名を取得できなかった場合は元のパスに戻す
                if (string.IsNullOrEmpty(theDestinationFilePath))
                {
                    // An empty result restores the requested path, and CreateNew below then throws
                    // if a file is there.
                    theDestinationFilePath = destinationFilePath;
                }

                try
                {
                    //コピー先のストリームを作成（NULLを指定できるのは同一ロックのため）
                    using (System.IO.FileStream fsDestination = new FileStream(theDestinationFilePath, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
                    {

                        //数バイトずつ読みながら、ファイルをコピーしていく
                        Byte[] bytBuffer = new Byte[DictationFile.UnitCopySize];
                        bool finish = false;
                        while (finish == false)
                        {
                            //読み込み
                            int iRead = fsSource.Read(bytBuffer, 0, DictationFile.UnitCopySize);
                            // A read returning fewer than 131072 bytes is treated as the last
                            // block: it is written, then the loop stops. A zero-byte read stops at
                            // once, so an empty source yields an empty file.
                            if (iRead < DictationFile.UnitCopySize)
                            {
                                finish = true;
                            }

                            if (iRead == 0)
                            {
                                break;
                            }

                            //書き込み
                            fsDestination.Write(bytBuffer, 0, iRead);
                        }
                    }
                    // Copies the source's last write time to the new file. Headerless files take
                    // their recording start from the last write time, so this keeps a copy's
                    // derived times equal to the source's for ExistsSameDictation.
                    File.SetLastWriteTime(theDestinationFilePath, File.GetLastWriteTime(sourceFilePath));
                }
                catch (Exception)
                {
                    //失敗したらコピー先を削除する（ゴミデータを残してはいけない）
                    try
                    {
                        if (System.IO.File.Exists(theDestinationFilePath))
                        {
                            // After any failure, whatever file is at the chosen path is deleted.
                            // Errors from that delete are swallowed so the original exception is
                            // the one rethrown.
                            System.IO.File.Delete(theDestinationFilePath);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    throw;
                }

                // The returned path is the one written, possibly with an _N suffix. The source
                // stream stays open until after the copy and the timestamp update.
                return theDestinationFilePath;
            }
        }

        /// <summary>
        /// 選り好み判定：指定されたパスに同一ファイルが存在するかどうかを判定します。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <param name="recodingTimeThresholdMargin">録音時間判断マージン[msec]。</param>
        /// <returns>存在すればtrue。</returns>
        private bool ExistsSameDictation(string filePath, int recodingTimeThresholdMargin)
        {
            if (!File.Exists(filePath))
            {
                // No file at the path means no duplicate.
                return false;
            }

            //既にファイルがあった場合はファイルの有無・録音時間等でファイルを飛ばすかの判定を行う
            int recTimeLength = 0;
            DateTime theRecordingStartDateTime = DateTime.MinValue;
            DateTime theRecordingEndDateTime = DateTime.MinValue;

            // The same static exception switch as in the constructor. A DssHeaderException below
            // makes the existing file count as different, so the copy goes ahead under an _N name.
            DssHeaderControl.EnableThrowException = true;
            try
            {
                using (DssHeaderControl headerControl = DssHeaderControl.GetHeaderControl(filePath, false))
                {
                    recTimeLength = headerControl.RecTimeLength;

                    bool headerGetSuccessed = false;
                    if (headerControl.HasHeader)
                    {
                        DssHeaderInfo info;
                        // Unlike the constructor, the times come from one GetHeaderInfo call, and
                        // a non-Success result is logged and handled by the fallback rather than
                        // thrown.
                        DssHeaderResult ret = headerControl.GetHeaderInfo(out info);
                        if (ret == DssHeaderResult.Success)
                        {
                            theRecordingStartDateTime = info.RecStartDateTime;
                            theRecordingEndDateTime = info.RecEndDateTime;
                            headerGetSuccessed = true;
                        }
                        else
                        {
                            DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), string.Format("result=[{0}]", ret.ToString()));
                        }
                    }

                    //ヘッダーが正常に取得できなかった場合
                    if (headerGetSuccessed == false)
                    {
                        // The fallback mirrors the constructor: the last write time is the start,
                        // and that plus RecTimeLength milliseconds is the end.
                        FileInfo fileInfo = new FileInfo(filePath);
                        TimeSpan recordingTimeSpan = new TimeSpan(0, 0, 0, 0, headerControl.RecTimeLength);
                        theRecordingStartDateTime = fileInfo.LastWriteTime;
                        theRecordingEndDateTime = theRecordingStartDateTime + recordingTimeSpan;
                    }
                }
            }
            catch (DssHeaderException ex)
            {
                DebugLogWritter.Warn(MethodBase.GetCurrentMethod(), "DssHeaderException", ex);
                return false;
            }

            // Start and end must each match to the second, ignoring milliseconds, and the lengths
            // may differ by at most the margin. With a margin of 300, lengths of 60000 and 60250
            // ms match, while 60000 and 60400 do not.
            if ((recordingStartDateTime.Year == theRecordingStartDateTime.Year) &&
                (recordingStartDateTime.Month == theRecordingStartDateTime.Month) &&
                (recordingStartDateTime.Day == theRecordingStartDateTime.Day) &&
                (recordingStartDateTime.Hour == theRecordingStartDateTime.Hour) &&
                (recordingStartDateTime.Minute == theRecordingStartDateTime.Minute) &&
                (recordingStartDateTime.Second == theRecordingStartDateTime.Second) &&
                (recordingEndDateTime.Year == theRecordingEndDateTime.Year) &&
                (recordingEndDateTime.Month == theRecordingEndDateTime.Month) &&
                (recordingEndDateTime.Day == theRecordingEndDateTime.Day) &&
                (recordingEndDateTime.Hour == theRecordingEndDateTime.Hour) &&
                (recordingEndDateTime.Minute == theRecordingEndDateTime.Minute) &&
                (recordingEndDateTime.Second == theRecordingEndDateTime.Second) &&
                (Math.Abs(this.recordingTime - recTimeLength) <= recodingTimeThresholdMargin))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// フォーマットを変換します。
        /// </summary>
        /// <param name="sourceFilePath">変換元ファイルパス。</param>
        /// <param name="decryptionPassword">復号パスワード。</param>
        /// <returns>変換したファイルパス。</returns>
        private string ConvertFormat(string sourceFilePath, string decryptionPassword)
        {
            FormatConverter converter = new FormatConverter(this, sourceFilePath, decryptionPassword, this.tempFolder.FolderPath);

            //変換できるかどうかチェック
            if (converter.IsConvertPossible() == false)
            {
                // An empty string tells CopyWithConvertedFormat that no conversion happened.
                return string.Empty;
            }

            //変換
            return converter.StartConvert();
        }

        /// <summary>
        /// 復号パスワードのテストを行います。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <param name="decryptionPassword">復号パスワード。</param>
        /// <returns>正しい復号パスワードであった場合はtrue。</returns>
        private bool DecryptTest(string filePath, string decryptionPassword)
        {
            // A new Decrypter is created for each test, and the password loop in
            // CopyWithConvertedFormat may call this many times.
            return new Decrypter().DecryptTest(filePath, decryptionPassword);
        }

        /// <summary>
        /// 暗号化を行います。
        /// </summary>
        /// <param name="sourceFilePath">変換元ファイルパス。</param>
        /// <param name="fileFormat">入力ファイルフォーマット。</param>
        /// <param name="encryptionPassword">暗号化パスワード。</param>
        /// <param name="encryptionVersion">暗号化バージョン。</param>
        /// <returns>暗号化したファイルパス。</returns>
        private string Encrypt(string sourceFilePath, DssFileFormat fileFormat, string encryptionPassword, Encrypter.DssProEncryptionFormat encryptionVersion = Encrypter.DssProEncryptionFormat.Standard)
        {
            // Only CopyWithEncryption calls this, always with an explicit version, so the Standard
            // default is not used by the code here.
            return new Encrypter().Encrypt(sourceFilePath, sourceFilePath, fileFormat, encryptionPassword, encryptionVersion);
        }

        /// <summary>
        /// ファイルパスからフォーマットを取得します。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <returns>ファイルフォーマット種類。</returns>
        private DssFileFormat GetFileFormatFromExtension(string filePath)
        {
            // The extension is lower-cased, so .DSS and .dss map alike.
            string extension = Path.GetExtension(filePath).ToLower();
            DssFileFormat kind = DssFileFormat.Invalid;

            switch (extension)
            {
                //dss
                case ".dss":
                case ".$dss":
                    kind = DssFileFormat.Dss;
                    break;

                //dsp
                case ".ds2":
                    // Only the plain .ds2 extension maps to DssPro; ConvertFilePath also keeps
                    // .ds2 for DssPro whether or not encryption is on.
                    kind = DssFileFormat.DssPro;
                    break;

                //wma
                case ".wma":
                case ".$wma":
                    kind = DssFileFormat.Wma;
                    break;

                //wav
                case ".wav":
                case ".$wav":
                    kind = DssFileFormat.Wave;
                    break;

                //mp3
                case ".mp3":
                case ".$mp3":
                    kind = DssFileFormat.Mp3;
                    break;

                default:
                    kind = DssFileFormat.Invalid;
                    break;
            }

            return kind;
        }

        /// <summary>
        /// ファイルパスを変換します。
        /// </summary>
        /// <param name="filePath">ファイルパス。</param>
        /// <param name="fileFormat">フォーマット。</param>
        /// <param name="enablesEncryption">暗号化の有効。</param>
        /// <returns>変換したファイルパス。</returns>
        public static string ConvertFilePath(string filePath, DssFileFormat fileFormat, bool enablesEncryption)
        {
            string extension = string.Empty;

            // Encrypted output puts a $ after the dot for Dss, Wma, Wave and Mp3, while DssPro
            // keeps .ds2 either way.
            if (enablesEncryption)
            {
                //フォーマットによって拡張子を変更
                switch (fileFormat)
                {
                    //dss
                    case DssFileFormat.Dss:
                        extension = ".$dss";
                        break;

                    //dsp
                    case DssFileFormat.DssPro:
                        extension = ".ds2";
                        break;

                    //wma
                    case DssFileFormat.Wma:
                        extension = ".$wma";
                        break;

                    //wav
                    case DssFileFormat.Wave:
                        extension = ".$wav";
                        break;

                    //mp3
                    case DssFileFormat.Mp3:
                        extension = ".$mp3";
                        break;

                    default:
                        extension = string.Empty;
                        break;
                }
            }
            else
            {
                //フォーマットによって拡張子を変更
                switch (fileFormat)
                {
                    //dss
                    case DssFileFormat.Dss:
                        extension = ".dss";
                        break;

                    //dsp
                    case DssFileFormat.DssPro:
                        extension = ".ds2";
                        break;

                    //wma
                    case DssFileFormat.Wma:
                        extension = ".wma";
                        break;

                    //wav
                    case DssFileFormat.Wave:
                        extension = ".wav";
                        break;

                    //mp3
                    case DssFileFormat.Mp3:
                        extension = ".mp3";
                        break;

                    default:
                        extension = string.Empty;
                        break;
                }
            }

            if (string.IsNullOrEmpty(extension))
            {
                // A format with no mapped extension returns an empty string instead of a path.
                return string.Empty;
            }

            // Only the extension changes: rec.wav with Wave and encryption on becomes rec.$wav.
            return Path.ChangeExtension(filePath, extension);
        }

        /// <summary>
        /// 重複回避ファイルパスを取得します。
        /// </summary>
        /// <param name="sourceFilePath">元ファイルパス。</param>
        /// <returns>重複回避ファイルパス。</returns>
        /// <remarks>
        /// <para>
        /// 与えられたファイルパスに対して重複回避処理（ファイル名の後ろに_Ｎ（Ｎ：自然数）を付加する。）を行った後新たなファイルパスを返す。
        /// </para>
        /// <para>
        /// 引数不正時、処理に失敗時は空文字を返す。
        /// </para>
        /// </remarks>
        public static string GetAvoidDuplicationFilePath(string sourceFilePath)
        {
            string directiry = Path.GetDirectoryName(sourceFilePath);
            string file = Path.GetFileNameWithoutExtension(sourceFilePath);
            // The suffix goes between the name and the extension, so the directory, name and
            // extension are split first.
            string path = Path.Combine(directiry, file);
            string ext = Path.GetExtension(sourceFilePath);
            StringBuilder builder = new StringBuilder();
            for (ulong i = 1; i <= ulong.MaxValue; i++)
            {
                // Candidates are name_1.ext, name_2.ext and so on, and the first that does not
                // exist is returned; rec.wav with rec_1.wav present gives rec_2.wav. Applied to
                // rec_1.wav itself, the candidates start at rec_1_1.wav.
                builder.Append(path);
                builder.Append("_");
                builder.Append(i.ToString());
                builder.Append(ext);
                if (File.Exists(builder.ToString()) == false)
                {
                    break;
                }

                // The builder is cleared only after a taken candidate, so on exit it holds the
                // free path.
                builder.Clear();
            }

            return builder.ToString();
        }

        /// <summary>
        /// 暗号化パスワード取得コールバックを追加します。
        /// </summary>
        /// <param name="function">コールバック。</param>
        public void AddGetDecryptionPasswordCallback(Func<string, string> function)
        {
            // Callbacks combine with +=, so adding one twice makes it run twice. For this password
            // function, the return value of the last added callback is the one used.
            this.getDecryptionPasswordCallback += function;
        }

        /// <summary>
        /// 暗号化パスワード取得不成功通知コールバックを追加します。
        /// </summary>
        /// <param name="function">コールバック。</param>
        public void AddInformDecryptionFailedCallback(Action<string> function)
        {
            // Every added callback is invoked for each failed decryption attempt.
            this.informDecryptionFailedCallback += function;
        }

        /// <summary>
        /// コピー元フォルダでリードオンリーモードが有効かどうかをチェックする。
        /// </summary>
        /// <returns>リードオンリーモードが有効な場合はtrue</returns>
        public bool EnablesReadOnlyModeAtSourceFolder()
        {
            var folder = this.sourceFolder as DeviceDictationFolder;
            if (folder == null)
            {
                // Only device folders carry a read-only mode; any other source folder reports
                // false.
                return false;
            }

            return folder.EnablesReadOnlyMode;
        }

        /// <summary>
        /// 暗号化パスワード取得コールバックを実行します。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        /// <returns>復号パスワード。</returns>
        private string ExecuteGetDecryptionPasswordCallback(string fileName)
        {
            if (this.getDecryptionPasswordCallback == null)
            {
                // Without a callback, no password can be asked for, and null is returned as if the
                // user cancelled.
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "this.getDecryptionPasswordCallback = null");
                return null;
            }
            else
            {
                return this.getDecryptionPasswordCallback(fileName);
            }
        }

        /// <summary>
        /// 復号パスワード取得不成功通知コールバックを実行します。
        /// </summary>
        /// <param name="fileName">ファイル名。</param>
        private void ExecuteInformDecryptionFailedCallback(string fileName)
        {
            if (this.informDecryptionFailedCallback == null)
            {
                // A missing failure callback is only logged, and the password loop goes on to the
                // next prompt.
                DebugLogWritter.Error(MethodBase.GetCurrentMethod(), "this.informDecryptionFailedCallback = null");
            }
            else
            {
                this.informDecryptionFailedCallback(fileName);
            }
        }

        /// <summary>
        /// ルーティング情報のクラスです。
        /// </summary>
        private struct RoutingInformation
        {
            /// <summary>
            /// コピー先のフォルダパス。
            /// </summary>
            public string DestinationFolderPath;

            /// <summary>
            /// コピー先のファイル名。
            /// </summary>
            public string DestinationFileName;

            /// <summary>
            /// 編集をするかどうかのフラグ。
            /// </summary>
            public bool EnablesFileEdit;

            /// <summary>
            /// 暗号化を有効にするか。
            /// </summary>
            public bool EnablesEncryption;

            /// <summary>
            /// 暗号化のパスワード。
            /// </summary>
            public string EncryptionPassword;

            /// <summary>
            /// 暗号化時の暗号化バージョン。
            /// </summary>
            public Encrypter.DssProEncryptionFormat EncryptionFormat;
        }
    }
}
