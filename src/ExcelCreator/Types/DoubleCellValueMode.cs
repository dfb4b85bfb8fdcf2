namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 倍精度浮動小数点数型のセル値の格納方法
    /// </summary>
    public enum DoubleCellValueMode
    {
        /// <summary>
        /// 既定の文字列化で格納する
        /// </summary>
        Rounding = 0,
        /// <summary>
        /// 丸めずに17桁で格納する ("G17")
        /// </summary>
        NoRounding = 1,
    }
}
