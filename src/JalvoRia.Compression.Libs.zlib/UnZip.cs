using System;
using System.IO;
using System.IO.Compression;

namespace JalvoRia.Compression.Libs.zlib
{
	/// <summary>
	/// Reads a ZIP archive with minizip's unzip.c calls (unzOpen ... unzClose) and return codes.
	/// The ZIP format and inflate are done by System.IO.Compression.
	/// </summary>
	internal class UnZip
	{
		private const int UNZ_OK = 0;
		private const int UNZ_ERRNO = -1;
		private const int UNZ_END_OF_LIST_OF_FILE = -100;
		private const int UNZ_PARAMERROR = -102;

		private ZipArchive archive;
		/// <summary>index of the current file in archive.Entries</summary>
		private int current;
		private Stream currentStream;

		/// <summary>
		/// Opens the archive; the current file is its first file
		/// </summary>
		/// <returns>false when the file cannot be opened or is not a ZIP archive</returns>
		internal bool unzOpen(string path)
		{
			try
			{
				archive = ZipFile.OpenRead(path);
			}
			catch
			{
				return false;
			}
			// An empty archive is opened too: current is then already equal to the entry count, so
			// the file calls below return UNZ_PARAMERROR.
			current = 0;
			return true;
		}

		/// <summary>
		/// Gets the number of files in the archive
		/// </summary>
		/// <returns>UNZ_OK</returns>
		internal int unzGetGlobalInfo(ref unz_global_info pglobal_info)
		{
			pglobal_info = new unz_global_info();
			pglobal_info.number_entry = (uint)archive.Entries.Count;
			return UNZ_OK;
		}

		/// <summary>
		/// Gets the information, the name and the comment of the current file
		/// </summary>
		/// <param name="pfile_info">receives compression_method and uncompressed_size</param>
		/// <param name="szFileName">receives the name, cut to fileNameBufferSize characters</param>
		/// <param name="fileNameBufferSize">size of the name buffer</param>
		/// <param name="extraField">not filled (ZipArchive does not give the extra field)</param>
		/// <param name="extraFieldBufferSize">size of extraField</param>
		/// <param name="szComment">receives the comment, cut to commentBufferSize characters</param>
		/// <param name="commentBufferSize">size of the comment buffer</param>
		/// <returns>UNZ_OK, or UNZ_PARAMERROR when there is no current file</returns>
		internal int unzGetCurrentFileInfo(ref unz_file_info pfile_info, ref string szFileName, uint fileNameBufferSize,
			byte[] extraField, uint extraFieldBufferSize, ref string szComment, uint commentBufferSize)
		{
			// current equals the entry count when the archive is empty or unzGoToNextFile has
			// passed the last file.
			if (current >= archive.Entries.Count) return UNZ_PARAMERROR;
			ZipArchiveEntry entry = archive.Entries[current];
			// ZipArchiveEntry does not give the method. Every stored file has its compressed size equal to its size;
			// a deflated file of that size gained nothing from deflate, and is as small written back stored.
			pfile_info.compression_method = entry.CompressedLength == entry.Length ? 0u : 8u;
			pfile_info.uncompressed_size = (uint)entry.Length;
			// A name shorter than the buffer is kept whole; a longer one keeps its first
			// fileNameBufferSize characters, e.g. 300 characters with size 256 gives 256.
			szFileName = entry.FullName.Length < fileNameBufferSize ? entry.FullName : entry.FullName.Substring(0, (int)fileNameBufferSize);
			szComment = entry.Comment.Length < commentBufferSize ? entry.Comment : entry.Comment.Substring(0, (int)commentBufferSize);
			return UNZ_OK;
		}

		/// <summary>
		/// Makes the next file the current file
		/// </summary>
		/// <returns>UNZ_OK, or UNZ_END_OF_LIST_OF_FILE after the last file</returns>
		internal int unzGoToNextFile()
		{
			if (current + 1 >= archive.Entries.Count)
			{
				// current is parked at the count, not left on the last file, so later info and
				// open calls fail with UNZ_PARAMERROR instead of reading that file again.
				current = archive.Entries.Count;
				return UNZ_END_OF_LIST_OF_FILE;
			}
			current++;
			return UNZ_OK;
		}

		/// <summary>
		/// Opens the current file for unzReadCurrentFile
		/// </summary>
		/// <returns>UNZ_OK, UNZ_PARAMERROR when there is no current file, UNZ_ERRNO when it cannot be opened</returns>
		internal int unzOpenCurrentFile()
		{
			if (current >= archive.Entries.Count) return UNZ_PARAMERROR;
			try
			{
				currentStream = archive.Entries[current].Open();
			}
			catch
			{
				return UNZ_ERRNO;
			}
			return UNZ_OK;
		}

		/// <summary>
		/// Reads up to len bytes of the current file into buf
		/// </summary>
		/// <returns>number of bytes read (0 at the end of the file), or UNZ_ERRNO on an error</returns>
		internal int unzReadCurrentFile(ref byte[] buf, uint len)
		{
			try
			{
				// With throwOnEndOfStream false this fills all len bytes unless the file ends
				// first, so a short count means the end: 10 bytes left and len 4096 returns 10,
				// then 0.
				return currentStream.ReadAtLeast(new Span<byte>(buf, 0, (int)len), (int)len, false);
			}
			catch
			{
				return UNZ_ERRNO;
			}
		}

		/// <summary>
		/// Closes the file opened by unzOpenCurrentFile
		/// </summary>
		/// <returns>UNZ_OK</returns>
		internal int unzCloseCurrentFile()
		{
			// Also runs from unzClose when no file is open.
			if (currentStream != null) currentStream.Dispose();
			currentStream = null;
			return UNZ_OK;
		}

		/// <summary>
		/// Closes the archive
		/// </summary>
		/// <returns>UNZ_OK</returns>
		internal int unzClose()
		{
			unzCloseCurrentFile();
			// archive is null afterwards, so any further call throws NullReferenceException.
			archive.Dispose();
			archive = null;
			return UNZ_OK;
		}
	}
}
