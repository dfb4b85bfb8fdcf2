/*
 * Three rotation values for a 3D camera or light rig.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形の3Dの回転(a:rot)
    /// </summary>
    internal class XlsxDrawScene3d_rot
    {
        internal int lat;
        internal int lon;
        internal int rev;
    }
}
