using System.Drawing.Design;

namespace DSS.App.FileDownloader
{
    /// <summary>
    /// フォーマット変換の項目のエディタ。独自の編集画面は持たず、選択肢は型コンバータの一覧を使う。
    /// </summary>
    public class PropertyFormatConversion : UITypeEditor
    {
    }
}
