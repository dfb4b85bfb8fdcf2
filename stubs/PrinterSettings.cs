// Stand-in for System.Drawing.Printing.PrinterSettings (System.Drawing.Common, Windows only):
// one printer, "Stand-in Printer", whose papers winspool.c (DeviceCapabilities) lists.
// GetHdevmode gives its DEVMODEW in memory that kernel32.c's GlobalFree frees.
using System.Runtime.InteropServices;
using System.Text;

namespace System.Drawing.Printing
{
	public class PrinterSettings
	{
		public string PrinterName { get; set; } = "Stand-in Printer";

		/// <summary>
		/// The printer's DEVMODEW (220 bytes, no driver data): Letter, portrait.
		/// A printer the system lacks throws, as Windows' InvalidPrinterException does.
		/// </summary>
		public IntPtr GetHdevmode()
		{
			if (PrinterName != "Stand-in Printer")
			{
				throw new ArgumentException("No printer named " + PrinterName);
			}

			byte[] dm = new byte[220];
			Encoding.Unicode.GetBytes(PrinterName, 0, PrinterName.Length, dm, 0);	// dmDeviceName
			BitConverter.GetBytes((ushort)0x0401).CopyTo(dm, 64);					// dmSpecVersion
			BitConverter.GetBytes((ushort)220).CopyTo(dm, 68);						// dmSize
			BitConverter.GetBytes(0x00010003u).CopyTo(dm, 72);						// dmFields: orientation, paper size, form name
			BitConverter.GetBytes((short)1).CopyTo(dm, 76);							// dmOrientation: portrait
			BitConverter.GetBytes((short)1).CopyTo(dm, 78);							// dmPaperSize: Letter
			Encoding.Unicode.GetBytes("Letter", 0, 6, dm, 102);						// dmFormName

			IntPtr h = Marshal.AllocHGlobal(dm.Length);
			Marshal.Copy(dm, 0, h, dm.Length);
			return h;
		}
	}
}
