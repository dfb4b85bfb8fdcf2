namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 塗りつぶしのパターン
    /// 上位8ビットが ST_PatternType の番号 (XlsxCore.GetPattern で取り出す)
    /// </summary>
    public enum Pattern
    {
        /// <summary>
        /// なし (none)
        /// </summary>
        None = 1 << 24,
        /// <summary>
        /// 塗りつぶし (solid)
        /// </summary>
        Solid = 2 << 24,
        /// <summary>
        /// 50% 灰色 (mediumGray)
        /// </summary>
        MediumGray = 3 << 24,
        /// <summary>
        /// 75% 灰色 (darkGray)
        /// </summary>
        DarkGray = 4 << 24,
        /// <summary>
        /// 25% 灰色 (lightGray)
        /// </summary>
        LightGray = 5 << 24,
        /// <summary>
        /// 横縞 (darkHorizontal)
        /// </summary>
        DarkHorizontal = 6 << 24,
        /// <summary>
        /// 縦縞 (darkVertical)
        /// </summary>
        DarkVertical = 7 << 24,
        /// <summary>
        /// 右下がり斜線縞 (darkDown)
        /// </summary>
        DarkDown = 8 << 24,
        /// <summary>
        /// 右上がり斜線縞 (darkUp)
        /// </summary>
        DarkUp = 9 << 24,
        /// <summary>
        /// 格子 (darkGrid)
        /// </summary>
        DarkGrid = 10 << 24,
        /// <summary>
        /// 太線格子 (darkTrellis)
        /// </summary>
        DarkTrellis = 11 << 24,
        /// <summary>
        /// 実線 横縞 (lightHorizontal)
        /// </summary>
        LightHorizontal = 12 << 24,
        /// <summary>
        /// 実線 縦縞 (lightVertical)
        /// </summary>
        LightVertical = 13 << 24,
        /// <summary>
        /// 実線 右下がり斜線縞 (lightDown)
        /// </summary>
        LightDown = 14 << 24,
        /// <summary>
        /// 実線 右上がり斜線縞 (lightUp)
        /// </summary>
        LightUp = 15 << 24,
        /// <summary>
        /// 実線 格子 (lightGrid)
        /// </summary>
        LightGrid = 16 << 24,
        /// <summary>
        /// 実線 斜線格子 (lightTrellis)
        /// </summary>
        LightTrellis = 17 << 24,
        /// <summary>
        /// 12.5% 灰色 (gray125)
        /// </summary>
        Gray125 = 18 << 24,
        /// <summary>
        /// 6.25% 灰色 (gray0625)
        /// </summary>
        Gray0625 = 19 << 24,
    }
}
