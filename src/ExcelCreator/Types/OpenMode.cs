namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// ブックの開き方
    /// </summary>
    public enum OpenMode
    {
        /// <summary>
        /// 開いていない
        /// </summary>
        NotOpen = 0,
        /// <summary>
        /// 新規に作成した (CreateBook)
        /// </summary>
        Create = 1,
        /// <summary>
        /// 読み込み専用で開いた (ReadBook)
        /// </summary>
        Read = 2,
        /// <summary>
        /// 既存のブックを開いた (OpenBook、テンプレートなし)
        /// </summary>
        NewBook = 3,
        /// <summary>
        /// テンプレートから開いた (OpenBook、テンプレートあり)
        /// </summary>
        Template = 4,
    }
}
