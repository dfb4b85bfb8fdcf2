/*
 * A shape's 3D scene: the camera preset and rotation, and the light rig type, direction and
 * rotation.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 図形の3D(a:scene3d)
    /// </summary>
    internal class XlsxDrawScene3d
    {
        internal string camera_prst;
        /// <summary>
        /// Both rotation objects are created with the instance, so readers of them need no null
        /// check.
        /// </summary>
        internal XlsxDrawScene3d_rot camera_rot = new XlsxDrawScene3d_rot();
        internal string lightRig_rig;
        internal string lightRig_dir;
        internal XlsxDrawScene3d_rot lightRig_rot = new XlsxDrawScene3d_rot();
    }
}
