/*
 * String converter for path fields: it offers the select-folder and standard-folder commands as a
 * drop-down list and still allows a typed path.
 */
using System.ComponentModel;
using GlossaryLibrary;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// パスの入力欄に「フォルダの選択」と「標準フォルダ」のコマンドを提供する（直接入力も可）。
    /// </summary>
    public class PathSettingConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // False makes the list non-exclusive, so any typed path is accepted, not only the two
            // commands.
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The entries are localized glossary texts, so code that reads the chosen value must
            // compare it with the same glossary strings to recognize a command.
            return new StandardValuesCollection(new string[]
            {
                Glossary.GetString(GlossaryID.SelectFolder),
                Glossary.GetString(GlossaryID.DefalutFolder),
            });
        }
    }
}
