/*
 * Keeps two fixed tables and answers lookups over them in both directions by linear scan. One
 * table maps each DssFileFormat to its display name. The other lists every format attribute with
 * its file format, its display text and whether it may be offered as a conversion target. Public
 * methods turn attributes into display strings, turn strings back into enum values, and build the
 * choice lists the property grid shows, in table order. Unknown input falls back to an empty
 * string, DssFileFormat.Invalid or FormatAttribute.None instead of throwing.
 */
using System.Collections.Generic;
using DSS.DssFormat;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォーマット属性と、プロパティ グリッドに表示するファイル形式・音声形式の文字列とを相互に変換する。
    /// </summary>
    public static class AudioFormatInformationConverter
    {
        /// <summary>
        /// フォーマット属性 1 件分の情報
        /// </summary>
        private class AudioFormatInformation
        {
            public readonly DictationFile.FormatAttribute Attribute;
            /// <summary>
            /// GetAudioFormatStringList filters by this file format, and
            /// GetFileFormatString(attribute) maps through it to a name.
            /// </summary>
            public readonly DssFileFormat FileFormat;
            /// <summary>
            /// Display texts differ across the table, which keeps GetAudioFormat's reverse lookup
            /// unambiguous, since it returns the first entry whose text matches.
            /// </summary>
            public readonly string Text;
            /// <summary>
            /// 変換先として選択できる属性か（FormatConversionProperty.TargetFormat が同じ形式とみなす属性）
            /// </summary>
            public readonly bool Selectable;

            public AudioFormatInformation(DictationFile.FormatAttribute attribute, DssFileFormat fileFormat, string text, bool selectable)
            {
                Attribute = attribute;
                FileFormat = fileFormat;
                Text = text;
                Selectable = selectable;
            }
        }

        /// <summary>
        /// ファイル形式の表示文字列（変換先の選択肢の順）
        /// </summary>
        private static readonly KeyValuePair<DssFileFormat, string>[] FileFormats = new KeyValuePair<DssFileFormat, string>[]
        {
            new KeyValuePair<DssFileFormat, string>(DssFileFormat.DS2, "DSS"),
            new KeyValuePair<DssFileFormat, string>(DssFileFormat.DSP, "DSS Pro"),
            new KeyValuePair<DssFileFormat, string>(DssFileFormat.WMA, "WMA"),
            new KeyValuePair<DssFileFormat, string>(DssFileFormat.WAV, "WAV"),
        };

        /// <summary>
        /// すべてのフォーマット属性（None を除く）
        /// </summary>
        private static readonly AudioFormatInformation[] AudioFormats = new AudioFormatInformation[]
        {
            new AudioFormatInformation(DictationFile.FormatAttribute.DSS63kbps8kHzMonoLP, DssFileFormat.DS2, "DSS LP 8 kHz Mono", false),
            new AudioFormatInformation(DictationFile.FormatAttribute.DSS137kbps12kHzMonoSP, DssFileFormat.DS2, "DSS SP 12 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.DSSPro63kbps8kHzMonoLP, DssFileFormat.DSP, "DSS Pro LP 8 kHz Mono", false),
            new AudioFormatInformation(DictationFile.FormatAttribute.DSSPro137kbps12kHzMonoSP, DssFileFormat.DSP, "DSS Pro SP 12 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.DSSPro28kbps16kHzMonoQP, DssFileFormat.DSP, "DSS Pro QP 16 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA8kbps800kHzMonoCBR, DssFileFormat.WMA, "WMA 8 kbps 8 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA16kbps2205kHzMonoCBR, DssFileFormat.WMA, "WMA 16 kbps 22.05 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA32kbps4410kHzMonoCBR, DssFileFormat.WMA, "WMA 32 kbps 44.1 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA48kbps4410kHzMonoCBR, DssFileFormat.WMA, "WMA 48 kbps 44.1 kHz Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA64kbps4410kHzMonoCBR, DssFileFormat.WMA, "WMA 64 kbps 44.1 kHz Mono", false),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA12kbps800kHzStereoCBR, DssFileFormat.WMA, "WMA 12 kbps 8 kHz Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA32kbps2250kHzStereoCBR, DssFileFormat.WMA, "WMA 32 kbps 22.05 kHz Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA64kbps4410kHzStereoCBR, DssFileFormat.WMA, "WMA 64 kbps 44.1 kHz Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.WMA128kbps4410kHzStereoCBR, DssFileFormat.WMA, "WMA 128 kbps 44.1 kHz Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM4410kHz16bitStereo, DssFileFormat.WAV, "PCM 44.1 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM4410kHz16bitMono, DssFileFormat.WAV, "PCM 44.1 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM3200kHz16bitStereo, DssFileFormat.WAV, "PCM 32 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM3200kHz16bitMono, DssFileFormat.WAV, "PCM 32 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM2205kHz16bitStereo, DssFileFormat.WAV, "PCM 22.05 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM2205kHz16bitMono, DssFileFormat.WAV, "PCM 22.05 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM1600kHz16bitStereo, DssFileFormat.WAV, "PCM 16 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM1600kHz16bitMono, DssFileFormat.WAV, "PCM 16 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM1200kHz16bitStereo, DssFileFormat.WAV, "PCM 12 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM1200kHz16bitMono, DssFileFormat.WAV, "PCM 12 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM11025kHz16bitStereo, DssFileFormat.WAV, "PCM 11.025 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM11025kHz16bitMono, DssFileFormat.WAV, "PCM 11.025 kHz 16 bit Mono", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM800kHz16bitStereo, DssFileFormat.WAV, "PCM 8 kHz 16 bit Stereo", true),
            new AudioFormatInformation(DictationFile.FormatAttribute.PCM800kHz16bitMono, DssFileFormat.WAV, "PCM 8 kHz 16 bit Mono", true),
        };

        /// <summary>
        /// フォーマット属性が属するファイル形式の文字列を取得する。
        /// </summary>
        /// <param name="attribute">フォーマット属性</param>
        /// <returns>"DSS", "DSS Pro", "WMA", "WAV"。不明な属性は空文字列</returns>
        public static string GetFileFormatString(DictationFile.FormatAttribute attribute)
        {
            // The first entry with this attribute supplies its file format, which the private
            // overload turns into a name; for example, PCM800kHz16bitMono gives DssFileFormat.WAV
            // and then "WAV".
            foreach (AudioFormatInformation information in AudioFormats)
            {
                if (information.Attribute == attribute)
                {
                    return GetFileFormatString(information.FileFormat);
                }
            }
            // Reached for None and for any attribute that is not in the table.
            return string.Empty;
        }

        /// <summary>
        /// ファイル形式の文字列からファイル形式を取得する。
        /// </summary>
        /// <param name="fileFormatString">ファイル形式の文字列</param>
        /// <returns>ファイル形式。不明な文字列は Invalid</returns>
        public static DssFileFormat GetFileFormat(string fileFormatString)
        {
            // The comparison is exact and case-sensitive, so "dss pro" does not match "DSS Pro".
            // Null matches nothing, and both cases end in Invalid.
            foreach (KeyValuePair<DssFileFormat, string> fileFormat in FileFormats)
            {
                if (fileFormat.Value == fileFormatString)
                {
                    return fileFormat.Key;
                }
            }
            return DssFileFormat.Invalid;
        }

        /// <summary>
        /// フォーマット属性の表示文字列を取得する。
        /// </summary>
        /// <param name="attribute">フォーマット属性</param>
        /// <returns>表示文字列。None は空文字列</returns>
        public static string GetAudioFormatString(DictationFile.FormatAttribute attribute)
        {
            // Selectable is not checked here, so attributes that never appear in the choice lists,
            // such as the DSS LP entry, still get their text.
            foreach (AudioFormatInformation information in AudioFormats)
            {
                if (information.Attribute == attribute)
                {
                    return information.Text;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 表示文字列からフォーマット属性を取得する。
        /// </summary>
        /// <param name="audioFormatString">表示文字列</param>
        /// <returns>フォーマット属性。不明な文字列は None</returns>
        public static DictationFile.FormatAttribute GetAudioFormat(string audioFormatString)
        {
            // The match is an exact string match; for example, "WMA 16 kbps 22.05 kHz Mono" gives
            // WMA16kbps2205kHzMonoCBR, while null or unlisted text falls through to None.
            foreach (AudioFormatInformation information in AudioFormats)
            {
                if (information.Text == audioFormatString)
                {
                    return information.Attribute;
                }
            }
            return DictationFile.FormatAttribute.None;
        }

        /// <summary>
        /// 変換先として選択できるファイル形式の文字列を取得する。
        /// </summary>
        public static List<string> GetFileFormatStringList()
        {
            // A new list is built on each call, in FileFormats order: DSS, DSS Pro, WMA, WAV.
            List<string> list = new List<string>();
            foreach (KeyValuePair<DssFileFormat, string> fileFormat in FileFormats)
            {
                list.Add(fileFormat.Value);
            }
            return list;
        }

        /// <summary>
        /// 指定したファイル形式で変換先として選択できるフォーマット属性の表示文字列を取得する。
        /// </summary>
        /// <param name="fileFormat">ファイル形式</param>
        public static List<string> GetAudioFormatStringList(DssFileFormat fileFormat)
        {
            List<string> list = new List<string>();
            foreach (AudioFormatInformation information in AudioFormats)
            {
                // Both conditions must hold. For DS2 only "DSS SP 12 kHz Mono" is returned,
                // because the LP entry is not selectable; DSP gives SP and QP; Invalid gives an
                // empty list.
                if (information.FileFormat == fileFormat && information.Selectable)
                {
                    list.Add(information.Text);
                }
            }
            return list;
        }

        /// <summary>
        /// ファイル形式の文字列を取得する。
        /// </summary>
        private static string GetFileFormatString(DssFileFormat fileFormat)
        {
            // This is the enum-keyed counterpart that the public attribute overload relies on;
            // Invalid or any other format missing from FileFormats yields an empty string.
            foreach (KeyValuePair<DssFileFormat, string> pair in FileFormats)
            {
                if (pair.Key == fileFormat)
                {
                    return pair.Value;
                }
            }
            return string.Empty;
        }
    }
}
