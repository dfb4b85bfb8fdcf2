namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 文字の方向
    /// 名前のない値は -90～90 の角度として扱われるので、名前の値はその角度と同じ向き (0, 90, -90)
    /// か角度の範囲外 (縦書き 255 = textRotation の縦書き) にする
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// 横書き (0度)
        /// </summary>
        EXCEL_ORI_0 = 0,
        /// <summary>
        /// 左へ90度回転 (上向き)
        /// </summary>
        EXCEL_ORI_UP = 90,
        /// <summary>
        /// 右へ90度回転 (下向き)
        /// </summary>
        EXCEL_ORI_DOWN = -90,
        /// <summary>
        /// 縦書き (textRotation 255)
        /// </summary>
        EXCEL_ORI_VERTICAL = 255,
    }
}
