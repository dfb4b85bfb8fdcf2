/*
 * Parses the workbook root element. The name and conformance attributes are kept, and the sheets,
 * bookViews, calcPr, definedNames, workbookPr and fileVersion children are each parsed into their
 * own typed field, with anything else kept through AppendDefaultNodeList. When writing,
 * SetElementData calls definedNames.SetElementData first and then returns the result of
 * SetDefaultElementData.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_workbook : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr name = null;
		/// <summary/>
		internal XlsxBaseAttr conformance = null;
		/// <summary/>
		internal CT_bookViews bookViews = null;
		/// <summary/>
		internal CT_calcPr calcPr = null;
		/// <summary/>
		internal CT_definedNames definedNames = null;
		/// <summary/>
		internal CT_fileVersion fileVersion = null;
		/// <summary/>
		internal CT_sheets sheets = null;
		/// <summary/>
		internal CT_workbookPr workbookPr = null;

		/// <summary>
		/// Not filled by parsing here; cleared on dispose along with the child nodes.
		/// </summary>
		internal CT_Relationships workbookRelationships = null;
		internal XlsxBookData xlsxBookData = null;

		/// <summary/>
		public CT_workbook()
		{}
		/// <summary/>
		public CT_workbook(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			// Child references, workbookRelationships included, are cleared only on an explicit
			// dispose.
			if (!disposed) {
				if (disposing) {
					bookViews = null;
					calcPr = null;
					definedNames = null;
					workbookPr = null;
					fileVersion = null;
					sheets = null;
					workbookRelationships = null;
				}
			}
			base.Dispose(disposing);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes) {
				for (int i=0, max=reader.AttributeCount; i<max; i++) {
					reader.MoveToAttribute(i);
					switch(reader.Name) {
					case "name":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name,reader);
						break;
					case "conformance":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref conformance,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			// An empty workbook element returns with only its attributes read, leaving every child
			// field null.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				if (reader.NodeType != XmlNodeType.Element) continue;
				switch(reader.Name) {
				case "sheets":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sheets>(ref sheets,reader);
					break;
				case "bookViews":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_bookViews>(ref bookViews,reader);
					break;
				case "calcPr":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_calcPr>(ref calcPr,reader);
					break;
				case "definedNames":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_definedNames>(ref definedNames,reader);
					break;
				case "workbookPr":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_workbookPr>(ref workbookPr,reader);
					break;
				case "fileVersion":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_fileVersion>(ref fileVersion,reader);
					break;
				default:
					AppendDefaultNodeList(reader);
					break;
				}
			}
			return true;
		}
		/// <summary/>
		internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
		{
			// Defined names are written only if they were parsed, and their return value is not
			// used. The method's result comes only from SetDefaultElementData.
			if (definedNames != null) {
				definedNames.SetElementData(xml, namespaceURI);
			}
			return SetDefaultElementData(entry, xml, namespaceURI);
		}
	}
}
