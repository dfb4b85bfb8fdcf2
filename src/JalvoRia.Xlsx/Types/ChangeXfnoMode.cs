/*
 * Each value picks the one xf component that a format change works on.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// セルの書式(xf)のどこを変えるか
    /// </summary>
    internal enum ChangeXfnoMode
    {
        ChangeBorder,
        ChangeFont,
        ChangeFill,
        ChangeNumFmt,
        ChangeCellStyle,
        ChangeAlignment,
        ChangeProtection,
    }
}
