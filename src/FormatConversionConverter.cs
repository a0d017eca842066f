/*
 * Lets the format-conversion setting expand in the property grid, showing its sub-properties in a
 * fixed order through the shared GetResourceProperties. When collapsed, it shows a one-line
 * summary.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォーマット変換プロパティを展開して表示する。
    /// </summary>
    public class FormatConversionConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// プロパティの並び順
        /// </summary>
        private static readonly string[] PropertyOrder = new string[]
        {
            FormatConversionProperty.PropertyNameFormatConversionEnabled,
            FormatConversionProperty.PropertyNameTargetFormat,
            FormatConversionProperty.PropertyNameFormatAttribute,
            FormatConversionProperty.PropertyNameOriginalDeletion,
        };

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Reuses the folder converter's wrapping and sorting, so the sub-rows get the same
            // resource descriptors and read-only handling as top-level rows.
            return FolderPropertySortableTypeConverter.GetResourceProperties(value, attributes, PropertyOrder);
        }

        /// <summary>
        /// 折りたたんだときの表示: 変換しないときは No、変換するときは変換先の形式。
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            FormatConversionProperty property = value as FormatConversionProperty;
            // The summary is only produced for string output of a FormatConversionProperty. Every
            // other conversion goes to ExpandableObjectConverter.
            if (destinationType == typeof(string) && property != null)
            {
                // When conversion is off, the summary is the localized "No" text. Otherwise it is
                // the FormatAttribute value rather than the target format.
                if (property.FormatConversionEnabled == PropertyBase.YesNo.No)
                {
                    return Glossary.GetString(GlossaryID.No);
                }
                return property.FormatAttribute;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
