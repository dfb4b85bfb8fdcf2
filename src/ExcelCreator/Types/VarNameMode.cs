namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 変数のキーワードと挿入方法の持ち方
    /// 全インスタンス共通 (SHARED) か、インスタンスごと (VARMODE_USER) かの2つ。
    /// XlsxCore は共通の値を KEYWORD のとき格納し、XlsxBookData は SHARED のとき使うので同じ値、
    /// XLAT と VARMODE_USER も同様に同じ値にする。
    /// </summary>
    public enum VarNameMode
    {
        /// <summary>
        /// キーワードと挿入方法を全インスタンスで共通にする
        /// </summary>
        SHARED = 0,
        /// <summary>
        /// SHARED と同じ
        /// </summary>
        KEYWORD = SHARED,
        /// <summary>
        /// キーワードと挿入方法をインスタンスごとに持つ
        /// </summary>
        VARMODE_USER = 1,
        /// <summary>
        /// VARMODE_USER と同じ
        /// </summary>
        XLAT = VARMODE_USER,
    }
}
