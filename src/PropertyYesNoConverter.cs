/*
 * Enum converter that shows PropertyBase.YesNo values as the localized Yes and No glossary texts
 * and parses exactly those texts back. All other values and types go to EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// PropertyBase.YesNo を Glossary の「Yes」「No」で表示する。
    /// </summary>
    public class PropertyYesNoConverter : EnumConverter
    {
        public PropertyYesNoConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is PropertyBase.YesNo)
            {
                // Any YesNo value other than Yes, including an undefined numeric value, is shown
                // as No.
                return ((PropertyBase.YesNo)value == PropertyBase.YesNo.Yes) ? Glossary.GetString(GlossaryID.Yes) : Glossary.GetString(GlossaryID.No);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            // An exact, case-sensitive match against the current glossary texts. Any other text,
            // such as the enum member name, is parsed by EnumConverter instead.
            if (text == Glossary.GetString(GlossaryID.Yes))
            {
                return PropertyBase.YesNo.Yes;
            }
            if (text == Glossary.GetString(GlossaryID.No))
            {
                return PropertyBase.YesNo.No;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
