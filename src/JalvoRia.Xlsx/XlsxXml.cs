using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
	class XlsxXml
	{
		/// <summary>
		/// Temporary storage area when searching file object
		/// </summary>
		internal JalvoRia.ExcelCreator.TemporaryFile temporaryFile;
		internal XmlReader	reader;
		internal XmlWriter	writer;
		internal string		namespaceURI;
		internal bool		isStrict = false;


		/// <summary>
		/// //prefetch.
		/// </summary>
		/// <remarks>
		/// You are running a pre-load and try to place the current position of the reader to the start element.
		/// 
		/// Reader because XmlDocument.ReadNode built in location is a serious problem.
		/// Element preceded by the space has been confirmed that the Read error occurs when positioning the current node.
		/// 
		/// In this function,At boot time of Reader preread position is the problem.
		/// Search for the start element is running preload.
		/// 
		/// Read in the reader is located in the node Type = Element and have preloaded if not.If Element is end
		/// of the file it will reach the end.
		/// </remarks>
		internal void Attach()
		{
			if (reader == null) return;
			// Leaves the reader on the first element node, passing leading whitespace,
			// declarations and comments. If there is no element, the reader stops at the end.
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.Element) return;
			}
		}

		/// <summary>
		/// Copies only settings. The temporary file reference is shared, and the reader and writer
		/// stay with this instance.
		/// </summary>
		internal void CopyTo(ref XlsxXml s)
		{
			s.temporaryFile = this.temporaryFile;
			s.namespaceURI = this.namespaceURI;
			s.isStrict = this.isStrict;
		}
	}
}
