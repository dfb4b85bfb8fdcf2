
/*
 * Wraps a drawing object and also stores it in the one typed field that matches its runtime class
 * name, so callers can test which field is non-null instead of casting. The match is on the exact
 * type name; any other class leaves all five typed fields null, with only baseDrw set.
 */
namespace JalvoRia.Xlsx
{
    /// <summary> Drawing object parameters.</summary>
    internal class DrawParam
    {
        internal XlsxBaseDrw baseDrw;
        internal CT_graphicFrame graphicFrame;
        internal CT_cxnSp cxnSp;
        internal CT_grpSp grpSp;
        internal CT_pic pic;
        internal CT_sp sp;
        public DrawParam(XlsxBaseDrw child)
        {
            baseDrw = child;
            switch (child.GetType().Name)
            {
                case "CT_graphicFrame": graphicFrame = (CT_graphicFrame)child; break;
                case "CT_cxnSp": cxnSp = (CT_cxnSp)child; break;
                case "CT_grpSp": grpSp = (CT_grpSp)child; break;
                case "CT_pic": pic = (CT_pic)child; break;
                case "CT_sp": sp = (CT_sp)child; break;
            }
        }
    }
}
