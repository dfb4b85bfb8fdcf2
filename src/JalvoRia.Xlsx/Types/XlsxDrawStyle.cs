/*
 * Style references for a shape's line, fill, effect and font; each reference object is created
 * with the instance, so none starts null.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形のスタイル(xdr:style)
    /// </summary>
    internal class XlsxDrawStyle
    {
        internal XlsxDrawStyle_Ref lnRef = new XlsxDrawStyle_Ref();
        internal XlsxDrawStyle_Ref fillRef = new XlsxDrawStyle_Ref();
        internal XlsxDrawStyle_Ref effectRef = new XlsxDrawStyle_Ref();
        internal XlsxDrawStyle_Ref fontRef = new XlsxDrawStyle_Ref();
    }
}
