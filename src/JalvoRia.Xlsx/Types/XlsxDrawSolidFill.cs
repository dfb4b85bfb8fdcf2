/*
 * A shape's solid fill, given either as a scheme colour with alpha, luminance and shade modifiers
 * or as an sRGB colour with alpha.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形の塗りつぶし(a:solidFill)
    /// </summary>
    internal class XlsxDrawSolidFill
    {
        internal int schemeClr_val;         // ST_SchemeColorValの番号(0:なし)
        internal int schemeClr_alpha_val;
        internal int schemeClr_lumMod_val;
        internal int schemeClr_lumOff_val;
        internal int schemeClr_shade_val;
        internal string srgbClr_val;        // "RRGGBB"
        internal int srgbClr_alpha_val;
    }
}
