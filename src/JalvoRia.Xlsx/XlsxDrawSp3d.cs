/*
 * Plain holder of integer 3D settings for a shape: extrusion height, contour width, and a width
 * and height for each of two bevels.
 */
namespace JalvoRia.Xlsx
{
    internal class XlsxDrawSp3d
    {
        internal int extrusionH;
        internal int contourW;
        internal int bevelB_w;
        internal int bevelB_h;
        internal int bevelT_w;
        internal int bevelT_h;
    }
}
