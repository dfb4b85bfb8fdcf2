namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 設定するセルの書式 (XlsxCore.SetCellStyles)
    /// FontName～FontULine がフォント、Pattern～BackColor が塗りつぶし、
    /// HorizontalAlignment～ShrinkToFit が配置の範囲で比較されるので、この順に並べる
    /// </summary>
    public enum CellStyles
    {
        /// <summary>
        /// フォント名
        /// </summary>
        FontName = 0,
        /// <summary>
        /// フォントサイズ
        /// </summary>
        FontPoint = 1,
        /// <summary>
        /// フォント色
        /// </summary>
        FontColor = 2,
        /// <summary>
        /// フォントスタイル
        /// </summary>
        FontStyle = 3,
        /// <summary>
        /// 下線
        /// </summary>
        FontULine = 4,
        /// <summary>
        /// 表示形式
        /// </summary>
        Format = 5,
        /// <summary>
        /// パターン
        /// </summary>
        Pattern = 6,
        /// <summary>
        /// パターンの色
        /// </summary>
        ForeColor = 7,
        /// <summary>
        /// 背景色
        /// </summary>
        BackColor = 8,
        /// <summary>
        /// 横位置
        /// </summary>
        HorizontalAlignment = 9,
        /// <summary>
        /// 縦位置
        /// </summary>
        VerticalAlignment = 10,
        /// <summary>
        /// 文字の方向
        /// </summary>
        Orientation = 11,
        /// <summary>
        /// 折り返して全体を表示する
        /// </summary>
        WrapText = 12,
        /// <summary>
        /// 縮小して全体を表示する
        /// </summary>
        ShrinkToFit = 13,
        /// <summary>
        /// セルのロック
        /// </summary>
        Locked = 14,
        /// <summary>
        /// セルの結合
        /// </summary>
        MergeCells = 15,
        /// <summary>
        /// 上罫線
        /// </summary>
        LineTop = 16,
        /// <summary>
        /// 下罫線
        /// </summary>
        LineBottom = 17,
        /// <summary>
        /// 左罫線
        /// </summary>
        LineLeft = 18,
        /// <summary>
        /// 右罫線
        /// </summary>
        LineRight = 19,
        /// <summary>
        /// 右上がりの斜線
        /// </summary>
        LineRightUp = 20,
        /// <summary>
        /// 左上がりの斜線
        /// </summary>
        LineLeftUp = 21,
    }
}
