// Stand-in for the maker's string-table library (GlossaryLibrary.Glossary): reads the program's
// own Glossary.xml (<Glossary><Text ID="n">text</Text></Glossary>) beside the program, once.
namespace GlossaryLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    /// <summary>
    /// ID から表示文字列を取得します。
    /// </summary>
    public static class Glossary
    {
        private static readonly Lazy<Dictionary<int, string>> texts = new Lazy<Dictionary<int, string>>(Load);

        /// <summary>ID の文字列。未知の ID は null。</summary>
        public static string GetString(int id)
        {
            string text;
            return texts.Value.TryGetValue(id, out text) ? text : null;
        }

        /// <summary>ID の文字列から '&amp;' を除いたもの。未知の ID は null。</summary>
        public static string GetStringWithTrimAmpersand(int id)
        {
            string text = GetString(id);
            return text == null ? null : text.Replace("&", string.Empty);
        }

        private static Dictionary<int, string> Load()
        {
            var result = new Dictionary<int, string>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Glossary.xml");
            if (!File.Exists(path))
            {
                return result;
            }
            var document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.SelectNodes("/Glossary/Text"))
            {
                int id;
                if (int.TryParse(element.GetAttribute("ID"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    result[id] = element.InnerText;
                }
            }
            return result;
        }
    }
}
