namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形のアンカーのセル位置(col, colOff, row, rowOff)
    /// </summary>
    internal class XlsxDrawRect
    {
        internal int col;
        internal int colOff;
        internal int row;
        internal int rowOff;
    }
}
