using JalvoRia.ExcelCreator;

namespace JalvoRia.ExcelCreator.Xlsx
{
	/// <summary>
	/// Holds one book's zip container, book and sheet data, file names, open mode and default font
	/// and column settings.
	/// </summary>
	class XlsxBookInfo
	{
		//情報本体
		internal JalvoRia.Xlsx.XlsxZip	xlsxZip;
		internal JalvoRia.Xlsx.XlsxBookData		xlsxBookData;
		internal JalvoRia.Xlsx.XlsxSheetData		xlsxSheetData;

		/// <summary>
		/// The load flag data inspection.
		/// </summary>
		internal OpenMode		openMode;
		/// <summary>
		/// It is possible to retrieve basic sheet information on the number of the sheet.
		/// </summary>
		internal int		sheetNo;

		internal string		fileName;
		/// <summary>
		/// Treated as base Excel file name. It will be excluded from the path.
		/// </summary>
		internal string		embedName;

		internal string		defaultFontName;
		internal double		defaultFontPoint;
		internal int		defaultColWidth;
		internal int		defaultCharWidth;

		/// <summary>
		/// Stream to save the book does not exist when saved as a file
		/// </summary>
		internal System.IO.Stream		outStream;

		internal bool initFormulaAnswer;

		/// <summary>
		/// Full calculation on load flag
		/// </summary>
		internal bool		fullCalcOnLoad;

	}
}
