/*
 * Declares the Win32 DEVMODEW printer-settings block as a private struct nested in XlsxCore. It is
 * laid out sequentially with Unicode strings, so each field sits at the byte offset noted beside
 * it and the whole struct spans 220 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace JalvoRia.ExcelCreator.Xlsx
{
	public partial class XlsxCore : IDisposable
	{
		/// <summary>
		/// プリンタの設定 (Win32 の DEVMODEW 構造体、220 バイト)
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct DEVMODE
		{
			/// <summary>
			/// ByValTStr with SizeConst 32 under CharSet.Unicode embeds 32 UTF-16 characters, which
			/// is 64 bytes. So dmSpecVersion starts at 64, and dmFormName, starting at 102, ends at
			/// 166.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmDeviceName;		// 0
			public ushort dmSpecVersion;	// 64
			public ushort dmDriverVersion;	// 66
			public ushort dmSize;			// 68
			public ushort dmDriverExtra;	// 70
			public uint dmFields;			// 72
			public short dmOrientation;		// 76
			public short dmPaperSize;		// 78
			public short dmPaperLength;		// 80
			public short dmPaperWidth;		// 82
			public short dmScale;			// 84
			public short dmCopies;			// 86
			public short dmDefaultSource;	// 88
			public short dmPrintQuality;	// 90
			public short dmColor;			// 92
			public short dmDuplex;			// 94
			public short dmYResolution;		// 96
			public short dmTTOption;		// 98
			public short dmCollate;			// 100
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string dmFormName;		// 102
			public ushort dmLogPixels;		// 166
			/// <summary>
			/// No padding is inserted here, because dmLogPixels fills 166 to 168 and 168 is already
			/// a 4-byte boundary for this uint.
			/// </summary>
			public uint dmBitsPerPel;		// 168
			public uint dmPelsWidth;		// 172
			public uint dmPelsHeight;		// 176
			public uint dmDisplayFlags;		// 180 (dmNup)
			public uint dmDisplayFrequency;	// 184
			public uint dmICMMethod;		// 188
			public uint dmICMIntent;		// 192
			public uint dmMediaType;		// 196
			public uint dmDitherType;		// 200
			public uint dmReserved1;		// 204
			public uint dmReserved2;		// 208
			public uint dmPanningWidth;		// 212
			public uint dmPanningHeight;	// 216
		}
	}
}
