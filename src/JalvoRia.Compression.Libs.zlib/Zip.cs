using System;
using System.IO;
using System.IO.Compression;

namespace JalvoRia.Compression.Libs.zlib
{
	/// <summary>
	/// Writes a ZIP archive with minizip's zip.c calls (zipOpen, zipOpenNewFileInZip, zipWriteInFileInZip,
	/// zipCloseFileInZip, zipClose) and return codes. The ZIP format and deflate are done by System.IO.Compression.
	/// </summary>
	internal class Zip
	{
		private const int ZIP_OK = 0;
		private const int ZIP_ERRNO = -1;
		private const int ZIP_PARAMERROR = -102;
		private const int Z_DEFLATED = 8;
		private const int Z_BEST_SPEED = 1;

		private ZipArchive archive;
		private Stream currentStream;

		/// <summary>
		/// Creates the archive file pathname (replacing any file of that name)
		/// </summary>
		/// <param name="pathname">archive file</param>
		/// <param name="append">APPEND_STATUS_CREATE (0): the only mode callers use</param>
		/// <returns>false when the file cannot be created</returns>
		internal bool zipOpen(string pathname, int append)
		{
			try
			{
				// FileMode.Create truncates an existing file; the FileStream belongs to the
				// archive and is closed by its Dispose in zipClose.
				archive = new ZipArchive(new FileStream(pathname, FileMode.Create, FileAccess.ReadWrite), ZipArchiveMode.Create);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Opens a new file in the archive for zipWriteInFileInZip
		/// </summary>
		/// <param name="filename">name in the archive</param>
		/// <param name="zipfi">date of the file: dosDate, or tmz_date when dosDate is 0</param>
		/// <param name="extrafield_local">not written (ZipArchive writes no custom extra field)</param>
		/// <param name="size_extrafield_local">size of extrafield_local</param>
		/// <param name="extrafield_global">not written (ZipArchive writes no custom extra field)</param>
		/// <param name="size_extrafield_global">size of extrafield_global</param>
		/// <param name="comment">file comment, or null</param>
		/// <param name="method">0 = stored, 8 = deflated</param>
		/// <param name="level">deflate level: 1 = fastest, others = default</param>
		/// <returns>ZIP_OK, ZIP_PARAMERROR for another method, ZIP_ERRNO on an I/O error</returns>
		internal int zipOpenNewFileInZip(string filename, zip_fileinfo zipfi, byte[] extrafield_local, uint size_extrafield_local,
			byte[] extrafield_global, uint size_extrafield_global, string comment, int method, int level)
		{
			// Only stored and deflated can be mapped to a CompressionLevel.
			if (method != 0 && method != Z_DEFLATED) return ZIP_PARAMERROR;
			try
			{
				// Level 1 maps to Fastest; every other level, 9 included, maps to Optimal.
				ZipArchiveEntry entry = archive.CreateEntry(filename, method == 0 ? CompressionLevel.NoCompression
					: level == Z_BEST_SPEED ? CompressionLevel.Fastest : CompressionLevel.Optimal);
				// The DateTime has an unspecified kind, so DateTimeOffset gives it the local
				// offset. A bad date (month 0, day 32) throws and returns ZIP_ERRNO.
				entry.LastWriteTime = new DateTimeOffset(zipfi.dosDate != 0 ? DosDateToDateTime(zipfi.dosDate) : TmzDateToDateTime(zipfi.tmz_date));
				if (comment != null) entry.Comment = comment;
				// In Create mode only one entry stream can be open, so zipCloseFileInZip must run
				// before the next file is opened.
				currentStream = entry.Open();
			}
			catch
			{
				return ZIP_ERRNO;
			}
			return ZIP_OK;
		}

		/// <summary>
		/// Writes len bytes of buf to the file opened by zipOpenNewFileInZip
		/// </summary>
		/// <returns>ZIP_OK, or ZIP_ERRNO (negative) on an error</returns>
		internal int zipWriteInFileInZip(byte[] buf, uint len)
		{
			try
			{
				currentStream.Write(new ReadOnlySpan<byte>(buf, 0, (int)len));
			}
			catch
			{
				return ZIP_ERRNO;
			}
			return ZIP_OK;
		}

		/// <summary>
		/// Closes the file opened by zipOpenNewFileInZip
		/// </summary>
		/// <returns>ZIP_OK, or ZIP_ERRNO on an error</returns>
		internal int zipCloseFileInZip()
		{
			try
			{
				// Disposing the entry stream writes the rest of the compressed data of the entry.
				currentStream.Dispose();
			}
			catch
			{
				return ZIP_ERRNO;
			}
			finally
			{
				// Cleared even when Dispose fails, so a broken stream is never written to again.
				currentStream = null;
			}
			return ZIP_OK;
		}

		/// <summary>
		/// Writes the central directory and closes the archive file
		/// </summary>
		/// <param name="global_comment">archive comment, or null</param>
		/// <returns>ZIP_OK, or ZIP_ERRNO on an error</returns>
		internal int zipClose(string global_comment)
		{
			try
			{
				if (global_comment != null) archive.Comment = global_comment;
				// The comment must be set before Dispose, which writes the central directory.
				archive.Dispose();
			}
			catch
			{
				return ZIP_ERRNO;
			}
			finally
			{
				archive = null;
			}
			return ZIP_OK;
		}

		/// <summary>
		/// Bits 25-31 hold year-1980, 21-24 the month, 16-20 the day, 11-15 the hour, 5-10 the
		/// minute, 0-4 seconds/2.
		/// </summary>
		private static DateTime DosDateToDateTime(uint dosDate)
		{
			// seconds are kept in 2-second units; a value rounded up to 60 carries into the minute
			return new DateTime((int)(dosDate >> 25) + 1980, (int)(dosDate >> 21) & 0x0F, (int)(dosDate >> 16) & 0x1F,
				(int)(dosDate >> 11) & 0x1F, (int)(dosDate >> 5) & 0x3F, 0).AddSeconds((dosDate & 0x1F) * 2);
		}

		private static DateTime TmzDateToDateTime(tm_zip tmz)
		{
			// 80 to 1979 counts years since 1900 and below 80 is added to 1980, so both 0 and 80
			// give 1980.
			int year = tmz.tm_year >= 1980 ? tmz.tm_year : tmz.tm_year >= 80 ? tmz.tm_year + 1900 : tmz.tm_year + 1980;
			// Seconds are added rather than passed in, so a tm_sec of 60 carries into the minute.
			return new DateTime(year, tmz.tm_mon + 1, tmz.tm_mday, tmz.tm_hour, tmz.tm_min, 0).AddSeconds(tmz.tm_sec);
		}
	}
}
