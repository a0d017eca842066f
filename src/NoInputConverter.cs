/*
 * Type converter that shows a string as one asterisk per character. A password in a property grid
 * then reveals only its length.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// パスワードを伏せ字で表示する。
    /// </summary>
    public class NoInputConverter : StringConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string text = value as string;
            if (destinationType == typeof(string) && text != null)
            {
                // For example "abc" becomes "***". Non-string values and other target types go to
                // StringConverter unchanged.
                return new string('*', text.Length);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
