/*
 * Holds four format-conversion settings and shows them in a property grid: whether to convert, the
 * target file format, the audio format attribute, and whether to delete the source file. The
 * string properties TargetFormat and FormatAttribute both read and write the one formatAttribute
 * field. TargetFormat shows the family of that attribute, and setting it moves the attribute into
 * the chosen family, while FormatAttribute converts it directly. RefreshProperties.All makes the
 * grid re-read every property after one changes, so both strings stay in step. TargetFormatValue
 * and FormatAttributeValue give typed access outside the grid, and Clone copies all four fields
 * into a new instance.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using DSS.DssFormat;

namespace DSS.App.FileDownloader
{
	/// <summary>
	/// フォーマット変換プロパティ
	/// </summary>
	[TypeConverter(typeof(FormatConversionConverter))]
	public class FormatConversionProperty : PropertyBase, ICloneable
	{
		#region フォーマット変換プロパティ名

		/// <summary>
		/// フォーマット変換の有無プロパティ
		/// </summary>
		public const string PropertyNameFormatConversionEnabled = @"FormatConversionEnabled";

		/// <summary>
		/// 変換先フォーマットプロパティ
		/// </summary>
		public const string PropertyNameTargetFormat = @"TargetFormat";

		/// <summary>
		/// フォーマット属性プロパティ
		/// </summary>
		public const string PropertyNameFormatAttribute = @"FormatAttribute";

		/// <summary>
		/// 変換元ファイル削除プロパティ
		/// </summary>
		public const string PropertyNameOriginalDeletion = @"OriginalDeletion";
		#endregion

		/// <summary>
		/// フォーマット変換の有無プロパティ
		/// </summary>
		private YesNo enabled;

		/// <summary>
		/// 変換先フォーマットプロパティ
		/// </summary>
		private DssFileFormat targetFormat;

		/// <summary>
		/// フォーマット属性プロパティ
		/// </summary>
		private DictationFile.FormatAttribute formatAttribute;

		/// <summary>
		/// 変換元ファイル削除プロパティ
		/// </summary>
		private YesNo originalDeletion;

		#region フォーマット変換の有無プロパティ

		/// <summary>
		/// フォーマット変換の有無プロパティを取得・設定します
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(YesNo.No)]
		[ReadOnly(false)]
		[ResourceDescription(MessageResources.DescriptionFormatConversionEnabled)]
		[ResourceDisplayName(MessageResources.DisplayNameFormatConversionEnabled)]
		public YesNo FormatConversionEnabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		#endregion

		#region 変換先フォーマットプロパティ

		/// <summary>
		/// 変換先フォーマットプロパティを取得・設定します
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(FileFormatConverter))]
		[Editor(typeof(PropertyFormatConversion), typeof(UITypeEditor))]
		[ReadOnly(false)]
		[ResourceDescription(MessageResources.DescriptionTargetFormat)]
		[ResourceDisplayName(MessageResources.DisplayNameTargetFormat)]
		public string TargetFormat
		{
			// The family string comes from formatAttribute, not from the targetFormat field, so it
			// always matches the attribute currently set; TargetFormatValue reads the separate
			// field.
			get { return AudioFormatInformationConverter.GetFileFormatString(formatAttribute); }
			set 
			{
				// Only formatAttribute is changed by this setter; targetFormat stays as it was.
				DssFileFormat nextFormat = AudioFormatInformationConverter.GetFileFormat(value);

				// An attribute already in the chosen family is kept, otherwise that family's
				// fallback is stored; e.g. with WMA32kbps4410kHzMonoCBR set, choosing WMA keeps
				// it, while choosing WAV replaces it with PCM4410kHz16bitMono.
				switch (nextFormat)
				{
					case DssFileFormat.DS2:
						// DS2 has a single attribute here, so it is set without checking the
						// current one.
						formatAttribute = DictationFile.FormatAttribute.DSS137kbps12kHzMonoSP;
						break;
					case DssFileFormat.DSP:
						// 同じフォーマットの時は変更しない
						if ((formatAttribute != DictationFile.FormatAttribute.DSSPro137kbps12kHzMonoSP) &&
							(formatAttribute != DictationFile.FormatAttribute.DSSPro28kbps16kHzMonoQP))
						{
							// Any attribute outside the two DSSPro entries, such as a PCM one,
							// falls back to the 28kbps QP mode.
							formatAttribute = DictationFile.FormatAttribute.DSSPro28kbps16kHzMonoQP;
						}

						break;
					case DssFileFormat.WMA:
						// 同じフォーマットの時は変更しない
						if ((formatAttribute != DictationFile.FormatAttribute.WMA8kbps800kHzMonoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA16kbps2205kHzMonoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA32kbps4410kHzMonoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA48kbps4410kHzMonoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA12kbps800kHzStereoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA32kbps2250kHzStereoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA64kbps4410kHzStereoCBR) &&
							(formatAttribute != DictationFile.FormatAttribute.WMA128kbps4410kHzStereoCBR))
						{
							// Fallback when the current attribute is none of the eight WMA entries
							// listed above.
							formatAttribute = DictationFile.FormatAttribute.WMA8kbps800kHzMonoCBR;
						}

						break;
					case DssFileFormat.WAV:
						// 同じフォーマットの時は変更しない
						if ((formatAttribute != DictationFile.FormatAttribute.PCM4410kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM4410kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM3200kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM3200kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM2205kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM2205kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM1600kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM1600kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM1200kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM1200kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM11025kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM11025kHz16bitMono) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM800kHz16bitStereo) &&
							(formatAttribute != DictationFile.FormatAttribute.PCM800kHz16bitMono))
						{
							// The WAV fallback is the mono variant, while the constructor starts
							// from PCM4410kHz16bitStereo.
							formatAttribute = DictationFile.FormatAttribute.PCM4410kHz16bitMono;
						}

						break;
					default:
						// Formats not listed leave formatAttribute unchanged.
						break;
				}
			}
		}
		#endregion

		#region フォーマット属性プロパティ

		/// <summary>
		/// フォーマット属性プロパティを取得・設定します
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AudioFormatConverter))]
		[Editor(typeof(PropertyFormatConversion), typeof(UITypeEditor))]
		[ReadOnly(false)]
		[ResourceDescription(MessageResources.DescriptionFormatAttribute)]
		[ResourceDisplayName(MessageResources.DisplayNameFormatAttribute)]
		public string FormatAttribute
		{
			get { return AudioFormatInformationConverter.GetAudioFormatString(formatAttribute); }
			// This skips the family check done in TargetFormat: whatever GetAudioFormat returns is
			// stored, and the grid refresh then shows the matching family in TargetFormat.
			set { formatAttribute = AudioFormatInformationConverter.GetAudioFormat(value); }
		}
		#endregion

		#region 変換元ファイル削除プロパティ

		/// <summary>
		/// 変換元ファイル削除プロパティを取得・設定します
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(YesNo.No)]
		[ReadOnly(false)]
		[ResourceDescription(MessageResources.DescriptionOriginalDeletion)]
		[ResourceDisplayName(MessageResources.DisplayNameOriginalDeletion)]
		public YesNo OriginalDeletion
		{
			get { return originalDeletion; }
			set { originalDeletion = value; }
		}
		#endregion

		#region 公開プロパティ

		/// <summary>
		/// 変換先フォーマットプロパティを取得・設定します
		/// </summary>
		[Browsable(false)]
		public DssFileFormat TargetFormatValue
		{
			get { return targetFormat; }
			// Setting this leaves formatAttribute alone, so the TargetFormat string shown in the
			// grid does not change.
			set { targetFormat = value; }
		}

		/// <summary>
		/// フォーマット属性プロパティを取得・設定します
		/// </summary>
		[Browsable(false)]
		public DictationFile.FormatAttribute FormatAttributeValue
		{
			get { return formatAttribute; }
			set { formatAttribute = value; }
		}
		#endregion

		#region コンストラクタ

		/// <summary>
		/// 初期化付きコンストラクタ
		/// </summary>
		public FormatConversionProperty()
		{
			// PCM4410kHz16bitStereo is in the WAV list of the TargetFormat setter, so choosing WAV
			// first keeps this default.
			formatAttribute = DictationFile.FormatAttribute.PCM4410kHz16bitStereo;
		}
		#endregion

		#region ICloneable メンバ

		/// <summary>
		/// オブジェクトを複製します
		/// </summary>
		/// <returns>複製されたクラス</returns>
		public object Clone()
		{
			// The constructor's default attribute is overwritten below, so the copy matches this
			// instance in all four fields.
			FormatConversionProperty cloned = new FormatConversionProperty();
			
			cloned.enabled = this.enabled;
			cloned.targetFormat = this.targetFormat;
			cloned.formatAttribute = this.formatAttribute;
			cloned.originalDeletion= this.originalDeletion;

			return cloned;
		}
		#endregion
	}
}
