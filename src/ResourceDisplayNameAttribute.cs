using System;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// プロパティの表示名を Glossary の ID で指定する属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ResourceDisplayNameAttribute : Attribute
    {
        private readonly int glossaryID;

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="glossaryID">Glossary の文字列 ID</param>
        public ResourceDisplayNameAttribute(int glossaryID)
        {
            this.glossaryID = glossaryID;
        }

        /// <summary>
        /// Glossary の文字列 ID
        /// </summary>
        public int GlossaryID
        {
            get { return glossaryID; }
        }
    }
}
