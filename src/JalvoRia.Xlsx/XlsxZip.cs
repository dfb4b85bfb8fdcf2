using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using JalvoRia.Compression.Libs.zlib;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Keeps every package part twice, in the ordered list used for saving and in searchTable keyed
	/// by full path; both must be updated together.
	/// </summary>
	class XlsxZip : XlsxDisposable
	{
		/// <summary>
		/// Directory in which to place temporary files
		/// </summary>
		internal string		temporaryPath;
		internal List<XmlsEntry>	xmlsEntry = new List<XmlsEntry>();
		internal Dictionary<string, XmlsEntry>	searchTable = new Dictionary<string, XmlsEntry>();
		internal Dictionary<string, int>		serialTable = new Dictionary<string, int>();
		private unz_global_info		globalInfo;
		internal	StreamMode			streamMode;

		private const int ZIP_IO_BUFFER_SIZE = 16384;

		static XlsxZip()
		{
			// LoadXmlx が使う "shift_jis" を使えるようにする
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
		}

		#region IDisposable

		protected override void Dispose(bool disposing)
		{
			// Once the collections are nulled, any later call that touches them fails.
			if (!this.disposed) {
				if (disposing) {
					// dispose managed resources
					for (int i = xmlsEntry.Count, ptr = 0 ; ptr < i ; ptr++) {
						xmlsEntry[ptr].Dispose();
					}
					xmlsEntry.Clear();
					xmlsEntry = null;
					searchTable.Clear();
					searchTable = null;
				}
				disposed = true;
			}
		}
		#endregion

		internal bool LoadXmlx(string fileName, string password)
		{
			int index;
			xmlsEntry.Clear();

			TemporaryFile	tFile = new TemporaryFile(temporaryPath);
			// is there any password,Temporary files were decoded
			if (!String.IsNullOrEmpty(password)) {
				byte[] buffer = new byte[2];
				try {
					using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
						// Files of two bytes or fewer are rejected even before the header is
						// compared.
						if (stream.Length <= 2) return false;	// Not a normal file if '2'less than

						stream.Read(buffer, 0, 2);
					}
				}
				catch {
					return false;
				}

				// Only the first two bytes, decoded with the code page registered in the static
				// constructor, decide whether the file is decrypted; a non-matching file is opened
				// as a plain zip even when a password is given.
				string	head = Encoding.GetEncoding("shift_jis").GetString(buffer);
				if (String.Compare(head, "ﾐﾏ") == 0) {
					// FileStreamI/OIn an exception,To prevent a problem of finishing a file,To Dispose
					Crypt	crypt = new Crypt();
					// The temporary file is created and closed first, so that DecryptToPackage can
					// write to its path.
					tFile.Create(false);
					tFile.Close();

					if (crypt.DecryptToPackage(fileName, tFile.GetFileName(), password)) {
						// Read the decrypted temporary file instead
						fileName = tFile.GetFileName();
						tFile.Close();
					} else {
						tFile.Dispose();
						return false;
					}
				}
			}

			UnZip	unZip = new UnZip();
			if (!unZip.unzOpen(fileName)) {
				tFile.Dispose();
				return false;
			}

			int	rc = unZip.unzGetGlobalInfo(ref globalInfo);
			// If global info cannot be read, it is reset to defaults and reading still goes on.
			if (rc != 0) globalInfo = new unz_global_info();
			index = 0;
			do {
				unz_file_info	fileInfo = new unz_file_info();
				string			fileName2 = "";
				string			extraField = "";

				// Names are limited to 512 characters; a failed info read ends the loop and keeps
				// the entries read so far.
				if (unZip.unzGetCurrentFileInfo(ref fileInfo, ref fileName2, 512, null, 0, ref extraField, 0) != 0) break;

				index ++;
				XmlsEntry	xmlsEntry2 = new XmlsEntry();

				xmlsEntry2.fullName = fileName2;
				xmlsEntry2.fileInfo = fileInfo;
				xmlsEntry2.xlsxXml.namespaceURI = null;
				xmlsEntry2.fileDataSize = fileInfo.uncompressed_size;
				// Parts with no data, parts whose path ends in '/', and parts that fail to extract
				// are never added.
				if (xmlsEntry2.fileDataSize > 0) {
					xmlsEntry2.fileData = new byte[xmlsEntry2.fileDataSize];
					int p = 0;
					// p ends just after the last '/', so "xl/worksheets/sheet1.xml" gives
					// "sheet1.xml".
					for (int i = 0 ; i < fileName2.Length ; i++) {
						if (fileName2[i] == '/') p = i + 1;
					}
					xmlsEntry2.fileName = fileName2.Substring(p);
					if (!String.IsNullOrEmpty(xmlsEntry2.fileName)) {
						if (ExportToMemory(unZip, xmlsEntry2.fileData, xmlsEntry2.fileDataSize)) {
							//------------------
							int fullNameLength = fileName2.Length;
							// The last five characters: ".rels" fills them all, while ".xml" and
							// ".vml" start at offset 1, as in "1.xml".
							string entryExt = fullNameLength >= 5 ? fileName2.Substring(fullNameLength - 5):  null;
							if (entryExt != null &&
									(String.Compare(entryExt, 1, ".xml", 0, 4) == 0 ||
									 String.Compare(entryExt, 0, ".rels", 0, 5) == 0 ||
									 String.Compare(entryExt, 1, ".vml", 0, 4) == 0)) {
								// <br> <!DOCTYPE> And encoded, such as skipping,
								if (String.Compare(xmlsEntry2.fileName, 0, "vmlDrawing", 0, 10) == 0 &&
										xmlsEntry2.fileName.EndsWith(".vml") &&
										fileName2.StartsWith("xl/drawings/")) {
									// The leading utf-16 declaration is removed only at position
									// 0, and "<br>" is escaped so the reader accepts the text;
									// SaveXmlx reverses the escape.
									StringBuilder	bld = new StringBuilder(Encoding.UTF8.GetString(xmlsEntry2.fileData));
									bld.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "", 0,
									  "<?xml version=\"1.0\" encoding=\"utf-16\"?>".Length);
									bld.Replace("<br>", "&lt;br&gt;");
									xmlsEntry2.fileData = Encoding.UTF8.GetBytes(bld.ToString());
									xmlsEntry2.fileDataSize = (uint) xmlsEntry2.fileData.Length;
								}
								//----------------
								XmlReaderSettings	xmlReaderSettings = new XmlReaderSettings();
								xmlReaderSettings.IgnoreComments = true;
								xmlReaderSettings.IgnoreProcessingInstructions = true;
								xmlsEntry2.xlsxXml.reader = XmlReader.Create(new MemoryStream(xmlsEntry2.fileData), xmlReaderSettings);
								xmlsEntry2.xlsxXml.Attach();
								// Read from the reader's current node, so it depends on where
								// Attach leaves the reader.
								xmlsEntry2.xlsxXml.namespaceURI = xmlsEntry2.xlsxXml.reader.NamespaceURI;
								// The reader keeps its own MemoryStream over the old array, so
								// dropping fileData here does not cut off parsing.
								if (streamMode == StreamMode.Stream &&
										String.Compare(xmlsEntry2.fileName, 0, "sheet", 0, 5) == 0 &&
										xmlsEntry2.fileName.EndsWith(".xml") &&
										fileName2.StartsWith("xl/worksheets/")) {

									int nameLength = xmlsEntry2.fileName.Length;
									if (String.Compare(xmlsEntry2.fileName, nameLength - 4, ".xml", 0, 4) == 0) {
										xmlsEntry2.searchStream = new TemporaryFile(temporaryPath);
										xmlsEntry2.searchStream.Create(false);
										xmlsEntry2.streamMode = this.streamMode;
									}
									xmlsEntry2.fileData = null;
									xmlsEntry2.fileDataSize = 0;
								}
								// Edit files
								if (String.Compare(xmlsEntry2.fileName, "sharedStrings.xml") == 0 ||
										String.Compare(xmlsEntry2.fileName, "calcChain.xml") == 0) {
									xmlsEntry2.fileData = null;
									xmlsEntry2.fileDataSize = 0;
								}
							}
							xmlsEntry2.temporaryPath = temporaryPath;
							this.xmlsEntry.Add(xmlsEntry2);
							// Dictionary.Add throws on a duplicate path.
							searchTable.Add(xmlsEntry2.fullName, xmlsEntry2);
						}
					}
				}
			} while (unZip.unzGoToNextFile() != -100);
			unZip.unzClose();
			unZip = null;
			// Disposed only after unzClose, because the archive may have been read from the
			// decrypted temporary file.
			tFile.Dispose();
			return true;
		}

		internal bool SaveXmlx(string fileName)
		{
			Zip	zip = new Zip();
			if (!zip.zipOpen(fileName, 0)) return false;

			int count = xmlsEntry.Count;
			for (int i = 0 ; i < count ; i++) {
				// A part with a temporary file is written from that file; otherwise it is written
				// from fileData, in list order.
				if (xmlsEntry[i].xlsxXml.temporaryFile != null) {
					// Temporary file archive on behalf of the file
					if (!ZipAppendFromFile(zip, (int) xmlsEntry[i].fileInfo.compression_method, xmlsEntry[i].fullName, xmlsEntry[i].xlsxXml.temporaryFile.GetFileName())) {}
				}
				else {
					// <br> <!DOCTYPE> And encoded, such as skipping,
					if (String.Compare(xmlsEntry[i].fileName, 0, "vmlDrawing", 0, 10) == 0 &&
							xmlsEntry[i].fileName.EndsWith(".vml") &&
							xmlsEntry[i].fullName.StartsWith("xl/drawings/")) {
						StringBuilder	bld = new StringBuilder(Encoding.UTF8.GetString(xmlsEntry[i].fileData));
						// Undoes the escape from LoadXmlx and replaces fileData, so the entry
						// keeps the unescaped text afterwards.
						bld.Replace("&lt;br&gt;", "<br>");
						xmlsEntry[i].fileData = Encoding.UTF8.GetBytes(bld.ToString());
						xmlsEntry[i].fileDataSize = (uint) xmlsEntry[i].fileData.Length;
					}
					//-----------
					ZipAppendFromMemory(zip, (int) xmlsEntry[i].fileInfo.compression_method, xmlsEntry[i].fullName, xmlsEntry[i].fileData, xmlsEntry[i].fileDataSize);
				}
			}

			// The archive counts as written only if it closes cleanly.
			if (zip.zipClose(null) != 0) return false;

			zip = null;

			return true;
		}

		internal bool CreateXmlx()
		{
			// 2007 is cast to xlsxVersion, like every version passed to the overload below.
			return CreateXmlx(2007);
		}
		internal bool CreateXmlx(int version)
		{
			// Parts go into the list in this order, and SaveXmlx writes them in it; only the parts
			// passed true keep their bytes.
			AppendXmlsEntry("[Content_Types].xml", null, XlsxInitial.Content_Types);
			AppendXmlsEntry("_rels/.rels", null, XlsxInitial.RootRelationships((xlsxVersion)version), true);
			AppendXmlsEntry("docProps/app.xml", null, XlsxInitial.app((xlsxVersion)version), true);
			AppendXmlsEntry("docProps/core.xml", null, XlsxInitial.core, true);
			AppendXmlsEntry("xl/styles.xml", null, XlsxInitial.styles((xlsxVersion)version));
			AppendXmlsEntry("xl/workbook.xml", null, XlsxInitial.workbook((xlsxVersion)version));
			AppendXmlsEntry("xl/_rels/workbook.xml.rels", null, XlsxInitial.Relationships);
			AppendXmlsEntry("xl/theme/theme1.xml", null, XlsxInitial.theme((xlsxVersion)version), true);

			return true;
		}

		internal XmlsEntry AppendXmlsEntry(string name, string namespaceURI, string docData)
		{
			return AppendXmlsEntry(name, namespaceURI, docData, false);
		}

		internal XmlsEntry AppendXmlsEntry(string name, string namespaceURI, string docData, bool setData)
		{
			XmlsEntry	entry = new XmlsEntry();
			entry.fullName = name;
			int pos = 0;
			for (int i = 0 ; i < name.Length ; i++) {
				if (name[i] == '/') pos = i + 1;
			}
			entry.fileName = name.Substring(pos);
			entry.xlsxXml.namespaceURI = namespaceURI;
			// A null docData throws here, before anything is added.
			entry.fileData = Encoding.UTF8.GetBytes(docData);
			entry.fileDataSize = (uint) entry.fileData.Length;
			XmlReaderSettings	xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.IgnoreComments = true;
			xmlReaderSettings.IgnoreProcessingInstructions = true;
			entry.xlsxXml.reader = XmlReader.Create(new MemoryStream(entry.fileData), xmlReaderSettings);
			entry.xlsxXml.Attach();
			entry.xlsxXml.namespaceURI = entry.xlsxXml.reader.NamespaceURI;
			// Unlike LoadXmlx, the path is not checked for "xl/worksheets/".
			if (streamMode == StreamMode.Stream &&
					String.Compare(entry.fileName, 0, "sheet", 0, 5) == 0 &&
					entry.fileName.EndsWith(".xml")) {
				// ファイルを一時保存場所に作成し
				// readerはFileのものに変更する
				// streamのパスを設定
				entry.searchStream = new TemporaryFile(temporaryPath);
				entry.searchStream.Create(false);
				entry.streamMode = this.streamMode;
			}
			// The bytes are dropped only after the reader has been created over them.
			if (!setData) {
				entry.fileData = null;
				entry.fileDataSize = 0;
			}
			entry.temporaryPath = temporaryPath;
			this.xmlsEntry.Add(entry);
			searchTable.Add(entry.fullName, entry);

			return entry;
		}

		internal XmlsEntry AppendBinaryEntry(string name, byte[] data, uint size)
		{
			XmlsEntry	entry = new XmlsEntry();

			entry.fullName = name;
			int pos = 0;
			for (int i = 0 ; i < name.Length ; i++) {
				if (name[i] == '/') pos = i + 1;
			}
			entry.fileName = name.Substring(pos);

			entry.fileDataSize = size;
			entry.fileData = new byte[entry.fileDataSize];
			// Throws if data holds fewer than size bytes.
			System.Array.Copy(data, entry.fileData, entry.fileDataSize);
			entry.temporaryPath = temporaryPath;
			this.xmlsEntry.Add(entry);
			searchTable.Add(entry.fullName, entry);

			return entry;
		}

		/// <summary>
		/// Obtained by copying from externally provided pieces
		/// </summary>
		/// <remarks>
		/// Section of information in a new Entry created
		/// XmlsEntry in List coupled Search is added to Table
		/// 
		/// You must specify the namespaceURI.Read process is performed in.Jump to the top.
		/// The item should also be specified in the 'isStrict' notation strict errors.
		/// If data is null and do not copy the file data are encoded with utf-8.
		/// </remarks>
		internal XmlsEntry CopyEntry(string name, XmlsEntry sourceXmlsEntry)
		{
			// Parts with data that are neither .xml nor .vml are copied as plain bytes, with no
			// reader.
			if (sourceXmlsEntry.fileData != null && 
					!sourceXmlsEntry.fileName.EndsWith(".xml") &&
					!sourceXmlsEntry.fileName.EndsWith(".vml")) {
				return AppendBinaryEntry(name, sourceXmlsEntry.fileData, sourceXmlsEntry.fileDataSize);
			}

			XmlsEntry	entry = new XmlsEntry();
			entry.fullName = name;
			int pos = 0;
			for (int i = 0 ; i < name.Length ; i++) {
				if (name[i] == '/') pos = i + 1;
			}
			entry.fileName = name.Substring(pos);

			entry.xlsxXml.namespaceURI = sourceXmlsEntry.xlsxXml.namespaceURI;
			entry.xlsxXml.isStrict = sourceXmlsEntry.xlsxXml.isStrict;
			// A source with no data gives an entry that has only namespaceURI and isStrict, with
			// no bytes and no reader.
			if (sourceXmlsEntry.fileData != null) {
				entry.fileDataSize = sourceXmlsEntry.fileDataSize;
				entry.fileData = new byte[entry.fileDataSize];
				System.Array.Copy(sourceXmlsEntry.fileData, entry.fileData, (long) entry.fileDataSize);
				XmlReaderSettings	xmlReaderSettings = new XmlReaderSettings();
				xmlReaderSettings.IgnoreComments = true;
				xmlReaderSettings.IgnoreProcessingInstructions = true;
				entry.xlsxXml.reader = XmlReader.Create(new MemoryStream(entry.fileData), xmlReaderSettings);
				entry.xlsxXml.Attach();
				entry.xlsxXml.namespaceURI = entry.xlsxXml.reader.NamespaceURI;

				if (streamMode == StreamMode.Stream &&
						String.Compare(entry.fileName, 0, "sheet", 0, 5) == 0 &&
						entry.fileName.EndsWith(".xml")) {
					// ファイルを一時保存場所に作成し
					// readerはFileのものに変更する
					// streamのパスを設定
					entry.searchStream = new TemporaryFile(temporaryPath);
					entry.searchStream.Create(false);
					entry.streamMode = this.streamMode;
				}
			}
			entry.temporaryPath = temporaryPath;
			this.xmlsEntry.Add(entry);
			searchTable.Add(entry.fullName, entry);

			return entry;
		}

		internal XmlsEntry Search(string prefix, string name)
		{
			string	fullName;
			// A leading '/' makes the path relative to the package root: prefix "xl/" with
			// "/docProps/app.xml" gives "docProps/app.xml", but with "styles.xml" it gives
			// "xl/styles.xml".
			if (prefix != null && name != null && name.StartsWith("/")) { prefix = null; name = name.Substring(1); }	// パッケージルートからのパス
			if (prefix != null) fullName = String.Format("{0}{1}", prefix, name);
			else fullName = name ?? "";
			if (!searchTable.ContainsKey(fullName)) return null;
			return searchTable[fullName];
		}

		/// <remarks>
		/// Returns a uniquely file name is obtained based on the file specification
		/// The file name is non-existing file system volume information file name 
		/// 
		/// File in the XML file does not exist if using the Search or List files
		/// To do so.If that file does not exist,The first time will always return the "file name 1".
		/// End.
		/// If these functions to retrieve the contents of the xml file exists.
		/// Recursion based on whether the information contained in the file name.
		/// 
		/// * In particular considered in this function.
		///   If it does not in Search does not cover the entry to add you later in that time
		///   I cannot determine the serial number.
		/// </remarks>
		/// <param name="filePath">File path</param>
		/// <returns>Next serial number</returns>
		internal int GetNextSerial(string filePath)
		{
			if (serialTable.ContainsKey(filePath)) {
				// After the first call the cached number is only incremented, so entries added
				// later are never scanned.
				return ++ serialTable[filePath];
			}
			else {
				int maxNo = 0;
				int	count = xmlsEntry.Count;
				int length= filePath.Length;
				for (int i = 0 ; i < count ; i++) {
					XmlsEntry	data = xmlsEntry[i];

					if (data.fullName.Length == 0 ||
							String.Compare(data.fullName, 0, filePath, 0, length, false) == 0) {
						// If Tools.wtoi gives 1 and 3 for the remainders, 4 is stored and
						// returned, and the next call returns 5.
						int	no = Tools.wtoi(data.fullName.Substring(length));
						if (no > maxNo) maxNo = no;
					}
				}
				serialTable.Add(filePath, maxNo + 1);
				return maxNo + 1;
			}
		}

		internal bool Remove(XmlsEntry removeXmlsEntry)
		{
			if (!searchTable.ContainsValue(removeXmlsEntry)) return false;
			searchTable.Remove(removeXmlsEntry.fullName);
			xmlsEntry.Remove(removeXmlsEntry);
			// Disposed only after it has left both collections.
			removeXmlsEntry.Dispose();
			return true;
		}

		//------
		/// <summary>
		/// Unpack(reading)
		/// </summary>
		/// <param name="unZip"></param>
		/// <param name="data"></param>
		/// <param name="fileSize"></param>
		private bool ExportToMemory(UnZip unZip, byte[] data, uint fileSize)
		{
			if (unZip.unzOpenCurrentFile() != 0) return false;

			long rc = unZip.unzReadCurrentFile(ref data, fileSize);

			// The current file is closed even after a short read, so the next entry can be opened.
			unZip.unzCloseCurrentFile();

			if (rc != (long) fileSize) return false;

			return true;
		}

		private bool SetTimeStamp(string fileName, ref uint dt)
		{
			FileInfo	fileInfo = new FileInfo(fileName);
			if (!fileInfo.Exists) return false;

			DateTime	t = fileInfo.CreationTime;
			ushort ddate = 0;
			// Day takes bits 0-4, month bits 5-8, and years since 1980 bits 9-15.
			ddate |= (ushort) (t.Day & 0x1F);
			ddate |= (ushort) ((t.Month & 0x0F) << 5);
			ddate |= (ushort) (((t.Year - 1980) & 0x7F) << 9);

			ushort dtime = 0;
			// DOS time keeps seconds in 2-second steps, and odd seconds round up: 13:45:31 gives
			// 16 | 45<<5 | 13<<11 = 28080, and 59 gives 30, which still fits in 5 bits.
			if (t.Second % 2 == 0) {
				dtime |= (ushort) ((t.Second / 2) & 0x1F);
			} else {
				dtime |= (ushort) ((t.Second / 2 + 1) & 0x1F);
			}
			dtime |= (ushort) ((t.Minute & 0x3F) << 5);
			dtime |= (ushort) ((t.Hour & 0x1F) << 11);

			// Date goes in the high 16 bits and time in the low 16 bits.
			dt = (uint) ((ushort) (ddate & 0xFFFF) << 16) | (ushort) (dtime & 0xFFFF);

			return true;
		}

		//Create new ZIP archive,Add a file to the
		private bool ZipAppendFromFile(Zip zip, int method, string zipFileName, string fileName)
		{
			//File time information in the archive
			zip_fileinfo	zfi;
			//Compression method setting
			int	zipmethod = 1;
			// Method 0 stays stored; any other method is written as 8.
			if (method == 0) zipmethod = 0;

			zfi = new zip_fileinfo();
			// The file's creation time is used, and a missing file fails before any archive entry
			// is opened.
			if (!SetTimeStamp(fileName, ref zfi.dosDate)) return false;

			//If successful,After this point that the returned information to prepare archive
			//Open a new file in the archive
			//Open the file on disk

			//------
			int	fileSize;
			int	rc = 0;

			using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
				if (fs == null) return false;

				if (zip.zipOpenNewFileInZip(zipFileName, zfi, null, 0, null, 0, null, zipmethod != 0 ?
						8 : 0, zipmethod) != 0) {
					// error: ZIP_ERRNO
					fs.Close();
					return false;
				}

				byte[] io_buffer = new byte[ZIP_IO_BUFFER_SIZE];
				//to the archive file on disk as a few puppet Conversely,
				//It is recorded in the file in the archive.In between.
				while ((fileSize = fs.Read(io_buffer, 0, ZIP_IO_BUFFER_SIZE)) > 0) {
					// Can't be written read to,Program termination incomplete ZIP
					if (zip.zipWriteInFileInZip(io_buffer, (uint) fileSize) < 0) {
						// WriteFile returns for a description
						rc = -1;
						break;
					}
				}
			}

			// The entry is closed even after a failed write, before the failure is reported.
			if (zip.zipCloseFileInZip() != 0) return false;
			if (rc != 0) return false;

			return true;
		}

		//------
		private bool ZipAppendFromMemory(Zip zip, int method, string zipFileName, byte[] data, uint fileSize)
		{
			//File time information in the archive
			zip_fileinfo	zfi = new zip_fileinfo();
			//Compression method setting
			int	zipmethod = 1;
			if (method == 0) zipmethod = 0;

			// A day of zero is not a valid calendar day, so the lowest valid day is set.
			zfi.tmz_date.tm_mday = 1;
			//If successful,After this point that the returned information to prepare archive
			//Open a new file in the archive
			//Open the file on disk

			//------
			int	rc = 0;
			if (zip.zipOpenNewFileInZip(zipFileName, zfi, null, 0, null, 0, null, zipmethod != 0 ?
					8 : 0, zipmethod) != 0) {
				// error: ZIP_ERRNO
				return false;
			}

			// Can't be written read to,Program termination incomplete ZIP
			if (zip.zipWriteInFileInZip(data, fileSize) < 0) {
				// WriteFile returns for a description
				rc = -1;
			}

			// As with files, the entry is closed before a write failure is reported.
			if (zip.zipCloseFileInZip() != 0) return false;
			if (rc != 0) return false;
			return true;
		}
	}
}
