/*
 * Turns the target file-format property into a closed drop-down list in the property grid, filled
 * from AudioFormatInformationConverter's list of format strings.
 */
using System.ComponentModel;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// 変換先ファイル形式の選択肢を提供する。
    /// </summary>
    public class FileFormatConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Because the values are exclusive, the grid offers only the listed strings and does
            // not accept free text.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The list is rebuilt on every call, so it follows whatever GetFileFormatStringList
            // returns at that time.
            return new StandardValuesCollection(AudioFormatInformationConverter.GetFileFormatStringList());
        }
    }
}
