/*
 * Gathers what is known about one drawing object: identity and type, anchor positions, offset and
 * extent, rotation and flip flags, and raw bytes. It also holds one sub-object for each of the
 * solid, gradient and picture fills, the 3D settings, the line, the style, the text body and the
 * adjustment list. Each of those is created with the instance, so none of them starts null.
 */
using System;

namespace JalvoRia.Xlsx
{
    internal class XlsxDrawValue
    {
        internal const int MAX_YellowPoint = 5;
        internal const Int32 INT32_HIGHVALUE = Int32.MaxValue;

        internal String fileName;
        internal String name;
        internal String descr;
        internal int id;
        internal XlsxDrawType DrawType;
        internal int ShapeType;
        internal int GroupLevelNo;
        internal byte[] pEntry;
        internal uint dwSize;
        internal XlsxDrawPos from = new XlsxDrawPos();
        internal XlsxDrawPos to= new XlsxDrawPos();
        internal int off_x;
        internal int off_y;
        internal int ext_cx;
        internal int ext_cy;
        /// <summary>
        /// Starts at -1 rather than 0, so an untouched value differs from a rotation of 0.
        /// </summary>
        internal int xfrm_rot = -1;
        internal Boolean isTextBox;
        internal Boolean isNoFill;
        internal Boolean isFlipH;
        internal Boolean isFlipV;
        /// <summary>
        /// Starts null, unlike txBody below, which is created with the instance.
        /// </summary>
        internal CT_txBody txBody_DontTouch;
        internal XlsxDrawSolidFill solidFill = new XlsxDrawSolidFill();
        internal XlsxDrawGradFill gradFill = new XlsxDrawGradFill();
        internal XlsxDrawBlipFill blipFill = new XlsxDrawBlipFill();
        internal XlsxDrawScene3d scene3d = new XlsxDrawScene3d();
        internal XlsxDrawSp3d sp3d = new XlsxDrawSp3d();
        internal XlsxDrawLn ln = new XlsxDrawLn();
        internal XlsxDrawStyle style = new XlsxDrawStyle();
        internal XlsxDrawTxBody txBody = new XlsxDrawTxBody();
        internal XlsxDrawAvLst avLst = new XlsxDrawAvLst();
        /// <summary>
        /// Five slots, matching MAX_YellowPoint, each filled with Int32.MaxValue, the same value as
        /// INT32_HIGHVALUE.
        /// </summary>
        internal int[] YellowPoints = {   Int32.MaxValue
                                        , Int32.MaxValue
                                        , Int32.MaxValue
                                        , Int32.MaxValue
                                        , Int32.MaxValue
                                        };
        /// <summary>
        /// Starts true, unlike the other Boolean flags here, which start false.
        /// </summary>
        internal Boolean fPrintsWithSheet = true;
    }
}
