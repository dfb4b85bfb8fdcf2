namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形のスタイルの参照(a:lnRef / a:fillRef / a:effectRef / a:fontRef)
    /// </summary>
    internal class XlsxDrawStyle_Ref
    {
        internal int idx;
        internal int r;                     // a:scrgbClr
        internal int g;
        internal int b;
        internal int schemeClr_val;         // ST_SchemeColorValの番号
    }
}
