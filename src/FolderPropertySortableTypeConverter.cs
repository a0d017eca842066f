/*
 * Type converter for folder property pages that makes the property grid show each page's browsable
 * members through PropertyResourceDescriptor wrappers, in a fixed order. The static
 * GetResourceProperties is also reused by FormatConversionConverter with its own order.
 */
using System;
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォルダのプロパティを Glossary の表示名で、PropertyBase のプロパティ名の順に並べる。
    /// </summary>
    public class FolderPropertySortableTypeConverter : TypeConverter
    {
        /// <summary>
        /// プロパティの並び順
        /// </summary>
        private static readonly string[] PropertyOrder = new string[]
        {
            PropertyBase.PropertyNameEnabled,
            PropertyBase.PropertyNameName,
            PropertyBase.PropertyNameSynchronizeFolderName,
            PropertyBase.PropertyNamePath,
            PropertyBase.PropertyNameEncryption,
            PropertyBase.PropertyNamePassword,
            PropertyBase.PropertyNameAutoDownload,
            PropertyBase.PropertyNameFormatConversion,
        };

        /// <summary>
        /// Returning true tells the grid to ask GetProperties for the member list instead of using
        /// the default reflection list.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetResourceProperties(value, attributes, PropertyOrder);
        }

        /// <summary>
        /// 表示するプロパティを PropertyResourceDescriptor で包み、指定の順に並べる。
        /// </summary>
        /// <param name="value">プロパティ ページ（PropertyBase）</param>
        /// <param name="attributes">絞り込みの属性（null のときは Browsable のもの）</param>
        /// <param name="order">プロパティ名の並び順</param>
        internal static PropertyDescriptorCollection GetResourceProperties(object value, Attribute[] attributes, string[] order)
        {
            // value must be a PropertyBase, or the cast throws. The page is passed to every
            // wrapper and supplies the read-only flag.
            PropertyBase page = (PropertyBase)value;
            // When the grid passes no filter, only members marked Browsable(true) are taken, which
            // is why subclasses re-mark overrides as browsable.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes ?? new Attribute[] { BrowsableAttribute.Yes });

            PropertyDescriptor[] wrapped = new PropertyDescriptor[properties.Count];
            for (int i = 0; i < properties.Count; i++)
            {
                PropertyResourceDescriptor descriptor = new PropertyResourceDescriptor(properties[i], page);
                // Copying the page's ReadOnly to every descriptor makes a read-only page lock all
                // of its rows.
                descriptor.ReadOnly = page.ReadOnly;
                wrapped[i] = descriptor;
            }
            // Sort(string[]) puts the named descriptors first, in the order given, and sorts any
            // remaining ones after them by name.
            return new PropertyDescriptorCollection(wrapped).Sort(order);
        }
    }
}
