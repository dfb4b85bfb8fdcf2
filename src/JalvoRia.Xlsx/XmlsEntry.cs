using System;
using JalvoRia.ExcelCreator;
using JalvoRia.Compression.Libs.zlib;

namespace JalvoRia.Xlsx
{
	class XmlsEntry : XlsxDisposable
	{
		internal string		fullName;		// × path part contains a full path up.
		internal string		fileName;		// File name
		internal byte[]		fileData;		// File data.XML is unused when the file object is not Null.
		internal uint		fileDataSize;
		internal unz_file_info	fileInfo = new unz_file_info();	// File information
		internal string		temporaryPath;
		internal XlsxXml	xlsxXml = new XlsxXml();
		/// <summary>
		/// 内部検索時の一時的な格納場所
		/// </summary>
		internal TemporaryFile	searchStream;
		internal StreamMode		streamMode;

		public XmlsEntry()
		{
			// デフォルトで圧縮
			fileInfo.compression_method = 8;
		}

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			if (!this.disposed) {
				if (disposing) {
					if (xlsxXml != null && xlsxXml.temporaryFile != null) {
						xlsxXml.temporaryFile.Dispose();
					}
					// The search stream is released only in Stream mode.
					if (streamMode == StreamMode.Stream && searchStream != null) {
						searchStream.Dispose();
					}
				}
				// Setting disposed makes any later call do nothing.
				disposed = true;
			}
		}
		#endregion
	}
}
