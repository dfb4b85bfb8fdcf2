namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// ハイパーリンク (XlsxCore.GetHyperlink)
    /// </summary>
    public class Hyperlink
    {
        /// <summary>
        /// リンクを設定したセル
        /// </summary>
        public CellPosition cellPosition;
        /// <summary>
        /// リンク先
        /// </summary>
        public string hyperlink;
    }
}
