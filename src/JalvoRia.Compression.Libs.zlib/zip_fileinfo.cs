namespace JalvoRia.Compression.Libs.zlib
{
	/// <summary>
	/// Date of a file in the archive, as minizip's tm_zip (tm_year: full year, years since 1900, or 0 = 1980; tm_mon: 0-11)
	/// </summary>
	internal struct tm_zip
	{
		internal int tm_sec;
		internal int tm_min;
		internal int tm_hour;
		/// <summary>
		/// One-based; no adjustment is made.
		/// </summary>
		internal int tm_mday;
		/// <summary>
		/// Zero-based: TmzDateToDateTime adds 1, so 12 throws.
		/// </summary>
		internal int tm_mon;
		internal int tm_year;
	}

	/// <summary>
	/// Time information of a file added by Zip.zipOpenNewFileInZip (minizip's zip_fileinfo)
	/// </summary>
	internal class zip_fileinfo
	{
		/// <summary>date and time as tm_zip; used when dosDate is 0</summary>
		internal tm_zip tmz_date;
		/// <summary>MS-DOS date (high 16 bits) and time (low 16 bits)</summary>
		internal uint dosDate;
	}
}
