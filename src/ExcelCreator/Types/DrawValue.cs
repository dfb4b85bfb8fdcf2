namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 図形・画像の線、塗りつぶし、文字の設定 (XlsxCore.AddImage, AddLine, AddShape, AddTextBox)
    /// 色は 24ビット (0xRRGGBB)
    /// </summary>
    public class DrawValue
    {
        /// <summary>
        /// 線の色
        /// </summary>
        public int lineColor;
        /// <summary>
        /// 線の太さ (EMU、0以下は 9525 = 0.75pt)
        /// </summary>
        public int lineWeight;
        /// <summary>
        /// 線の種類
        /// 下位4ビットは ST_PresetLineDashValues の番号 + 1 (10 は丸点線)、その上は ST_CompoundLine の番号
        /// </summary>
        public int lineStyle;
        /// <summary>
        /// 線なし
        /// </summary>
        public bool islnNoFill;
        /// <summary>
        /// 始点の矢印
        /// 下位4ビットは ST_LineEndTypes の番号、ビット4-5は幅、ビット6-7は長さ (ST_LineEndSizes の番号)
        /// </summary>
        public int arrowTypeS;
        /// <summary>
        /// 終点の矢印 (arrowTypeS と同じ形式)
        /// </summary>
        public int arrowTypeE;
        /// <summary>
        /// 塗りつぶしの色
        /// </summary>
        public int fillColor;
        /// <summary>
        /// 塗りつぶしなし
        /// </summary>
        public bool isNoFill;
        /// <summary>
        /// フォント名
        /// </summary>
        public string fontName;
        /// <summary>
        /// フォントサイズ (1/100 ポイント)
        /// </summary>
        public int fontPoint;
        /// <summary>
        /// フォント色
        /// </summary>
        public int fontColor;
        /// <summary>
        /// フォントスタイル (1:太字 2:斜体)
        /// </summary>
        public int fontStyle;
        /// <summary>
        /// 下線 (0:なし 1:下線 2:二重下線)
        /// </summary>
        public int fontULine;
        /// <summary>
        /// 文字の向き (ST_TextVerticalType の番号、0 は指定なし)
        /// </summary>
        public int textVertical;
        /// <summary>
        /// 文字の縦位置 (ST_TextAnchoringType の番号、0 は上)
        /// </summary>
        public int textAnchor;
        /// <summary>
        /// 文字の横位置 (ST_TextAlignType の番号)
        /// </summary>
        public int textAlign;
    }
}
