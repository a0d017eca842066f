/*
 * Numeric string IDs that the format conversion properties pass to the glossary lookup. They come
 * in pairs: each display name ID is followed by its description ID, one number higher.
 */
namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォーマット変換プロパティの Glossary.xml 文字列 ID。
    /// </summary>
    public static class MessageResources
    {
        public const int DisplayNameFormatConversionEnabled = 3450;
        public const int DescriptionFormatConversionEnabled = 3451;
        public const int DisplayNameTargetFormat = 3452;
        public const int DescriptionTargetFormat = 3453;
        public const int DisplayNameFormatAttribute = 3454;
        public const int DescriptionFormatAttribute = 3455;
        public const int DisplayNameOriginalDeletion = 3456;
        public const int DescriptionOriginalDeletion = 3457;
    }
}
