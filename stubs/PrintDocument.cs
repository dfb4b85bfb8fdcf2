// Stand-in for System.Drawing.Printing.PrintDocument (System.Drawing.Common, Windows only):
// only what XlsxCore.SetPaperSize calls, so that paper sizes can be set on machines
// without a Windows printer. The one printer it knows is in PrinterSettings.cs.
namespace System.Drawing.Printing
{
	public class PrintDocument
	{
		/// <summary>
		/// Get-only here; the public PrintDocument also lets PrinterSettings be set.
		/// </summary>
		public PrinterSettings PrinterSettings { get; } = new PrinterSettings();
	}
}
