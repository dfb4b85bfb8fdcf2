/*
 * Holds a printer settings binary as a byte array alongside a separately stored unsigned size.
 */
namespace JalvoRia.Xlsx
{
    /// <summary>
    /// プリンタの設定(printerSettings.bin: DEVMODE)
    /// </summary>
    internal class XlsxPrinterSettingsBin
    {
        internal byte[] data;
        internal uint size;
    }
}
