namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// カラーパレットの色 (値はパレットの番号 0～65、Tools.GetDefaultPalette と同じ並び)
    /// 0 は自動、1～7 は固定色、8～63 は56色パレット、64、65 はシステムの前景色・背景色。
    /// XlsxCore は値に 0x70000000 を付けてパレット番号として渡す (IsIndex, GetColorPal)。
    /// </summary>
    public enum xlColor
    {
        /// <summary>
        /// 自動 (auto)
        /// </summary>
        Auto = 0,
        /// <summary>
        /// 白 #FFFFFF
        /// </summary>
        White = 1,
        /// <summary>
        /// 赤 #FF0000
        /// </summary>
        Red = 2,
        /// <summary>
        /// 明るい緑 #00FF00
        /// </summary>
        BrightGreen = 3,
        /// <summary>
        /// 青 #0000FF
        /// </summary>
        Blue = 4,
        /// <summary>
        /// 黄 #FFFF00
        /// </summary>
        Yellow = 5,
        /// <summary>
        /// ピンク #FF00FF
        /// </summary>
        Pink = 6,
        /// <summary>
        /// 水色 #00FFFF
        /// </summary>
        Turquoise = 7,
        /// <summary>
        /// 黒 #000000
        /// </summary>
        Black = 8,
        /// <summary>
        /// 白 #FFFFFF
        /// </summary>
        PaletteWhite = 9,
        /// <summary>
        /// 赤 #FF0000
        /// </summary>
        PaletteRed = 10,
        /// <summary>
        /// 明るい緑 #00FF00
        /// </summary>
        PaletteBrightGreen = 11,
        /// <summary>
        /// 青 #0000FF
        /// </summary>
        PaletteBlue = 12,
        /// <summary>
        /// 黄 #FFFF00
        /// </summary>
        PaletteYellow = 13,
        /// <summary>
        /// ピンク #FF00FF
        /// </summary>
        PalettePink = 14,
        /// <summary>
        /// 水色 #00FFFF
        /// </summary>
        PaletteTurquoise = 15,
        /// <summary>
        /// 濃い赤 #800000
        /// </summary>
        DarkRed = 16,
        /// <summary>
        /// 緑 #008000
        /// </summary>
        Green = 17,
        /// <summary>
        /// 濃い青 #000080
        /// </summary>
        DarkBlue = 18,
        /// <summary>
        /// 濃い黄 #808000
        /// </summary>
        DarkYellow = 19,
        /// <summary>
        /// 紫 #800080
        /// </summary>
        Violet = 20,
        /// <summary>
        /// 青緑 #008080
        /// </summary>
        Teal = 21,
        /// <summary>
        /// 25% 灰色 #C0C0C0
        /// </summary>
        Gray25 = 22,
        /// <summary>
        /// 50% 灰色 #808080
        /// </summary>
        Gray50 = 23,
        /// <summary>
        /// ツルニチニチソウ #9999FF
        /// </summary>
        Periwinkle = 24,
        /// <summary>
        /// プラム #993366
        /// </summary>
        ChartPlum = 25,
        /// <summary>
        /// アイボリー #FFFFCC
        /// </summary>
        Ivory = 26,
        /// <summary>
        /// 薄い水色 #CCFFFF
        /// </summary>
        ChartLightTurquoise = 27,
        /// <summary>
        /// 濃い紫 #660066
        /// </summary>
        DarkPurple = 28,
        /// <summary>
        /// コーラル #FF8080
        /// </summary>
        Coral = 29,
        /// <summary>
        /// オーシャンブルー #0066CC
        /// </summary>
        OceanBlue = 30,
        /// <summary>
        /// アイスブルー #CCCCFF
        /// </summary>
        IceBlue = 31,
        /// <summary>
        /// 濃い青 #000080
        /// </summary>
        ChartDarkBlue = 32,
        /// <summary>
        /// ピンク #FF00FF
        /// </summary>
        ChartPink = 33,
        /// <summary>
        /// 黄 #FFFF00
        /// </summary>
        ChartYellow = 34,
        /// <summary>
        /// 水色 #00FFFF
        /// </summary>
        ChartTurquoise = 35,
        /// <summary>
        /// 紫 #800080
        /// </summary>
        ChartViolet = 36,
        /// <summary>
        /// 濃い赤 #800000
        /// </summary>
        ChartDarkRed = 37,
        /// <summary>
        /// 青緑 #008080
        /// </summary>
        ChartTeal = 38,
        /// <summary>
        /// 青 #0000FF
        /// </summary>
        ChartBlue = 39,
        /// <summary>
        /// スカイブルー #00CCFF
        /// </summary>
        SkyBlue = 40,
        /// <summary>
        /// 薄い水色 #CCFFFF
        /// </summary>
        LightTurquoise = 41,
        /// <summary>
        /// 薄い緑 #CCFFCC
        /// </summary>
        LightGreen = 42,
        /// <summary>
        /// 薄い黄 #FFFF99
        /// </summary>
        LightYellow = 43,
        /// <summary>
        /// ペールブルー #99CCFF
        /// </summary>
        PaleBlue = 44,
        /// <summary>
        /// ローズ #FF99CC
        /// </summary>
        Rose = 45,
        /// <summary>
        /// ラベンダー #CC99FF
        /// </summary>
        Lavender = 46,
        /// <summary>
        /// ベージュ #FFCC99
        /// </summary>
        Tan = 47,
        /// <summary>
        /// 薄い青 #3366FF
        /// </summary>
        LightBlue = 48,
        /// <summary>
        /// アクア #33CCCC
        /// </summary>
        Aqua = 49,
        /// <summary>
        /// ライム #99CC00
        /// </summary>
        Lime = 50,
        /// <summary>
        /// ゴールド #FFCC00
        /// </summary>
        Gold = 51,
        /// <summary>
        /// 薄いオレンジ #FF9900
        /// </summary>
        LightOrange = 52,
        /// <summary>
        /// オレンジ #FF6600
        /// </summary>
        Orange = 53,
        /// <summary>
        /// ブルーグレー #666699
        /// </summary>
        BlueGray = 54,
        /// <summary>
        /// 40% 灰色 #969696
        /// </summary>
        Gray40 = 55,
        /// <summary>
        /// 濃い青緑 #003366
        /// </summary>
        DarkTeal = 56,
        /// <summary>
        /// シーグリーン #339966
        /// </summary>
        SeaGreen = 57,
        /// <summary>
        /// 濃い緑 #003300
        /// </summary>
        DarkGreen = 58,
        /// <summary>
        /// オリーブ #333300
        /// </summary>
        OliveGreen = 59,
        /// <summary>
        /// 茶 #993300
        /// </summary>
        Brown = 60,
        /// <summary>
        /// プラム #993366
        /// </summary>
        Plum = 61,
        /// <summary>
        /// インディゴ #333399
        /// </summary>
        Indigo = 62,
        /// <summary>
        /// 80% 灰色 #333333
        /// </summary>
        Gray80 = 63,
        /// <summary>
        /// システムの前景色
        /// </summary>
        SystemForeground = 64,
        /// <summary>
        /// システムの背景色
        /// </summary>
        SystemBackground = 65,
    }
}
