/*
 * Supplies the property grid's drop-down choices for an audio format, limited to the selectable
 * formats of the file format currently chosen on the FormatConversionProperty being edited.
 */
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 現在の変換先ファイル形式で選択できるフォーマット属性の選択肢を提供する。
    /// </summary>
    public class AudioFormatConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning true restricts the value to the listed choices, so free text cannot be
        /// entered.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The edited object must be a FormatConversionProperty, or this cast throws
            // InvalidCastException.
            FormatConversionProperty property = (FormatConversionProperty)context.Instance;
            return new StandardValuesCollection(AudioFormatInformationConverter.GetAudioFormatStringList(AudioFormatInformationConverter.GetFileFormat(property.TargetFormat)));
        }
    }
}
