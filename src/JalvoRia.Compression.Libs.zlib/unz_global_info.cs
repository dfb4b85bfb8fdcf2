namespace JalvoRia.Compression.Libs.zlib
{
	/// <summary>
	/// Information about the whole archive, filled by UnZip.unzGetGlobalInfo (minizip's unz_global_info)
	/// </summary>
	internal class unz_global_info
	{
		/// <summary>number of entries in the central directory</summary>
		internal uint number_entry;
	}
}
