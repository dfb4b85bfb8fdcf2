namespace JalvoRia.Compression.Libs.zlib
{
	/// <summary>
	/// Information about the current file, filled by UnZip.unzGetCurrentFileInfo (minizip's unz_file_info)
	/// </summary>
	internal class unz_file_info
	{
		/// <summary>0 = stored, 8 = deflated</summary>
		internal uint compression_method;
		/// <summary>size of the file once extracted</summary>
		internal uint uncompressed_size;
	}
}
