/*
 * Parses a pattern fill element. The patternType attribute is kept and other attributes go to
 * LearnAttribute. The body is scanned for fgColor and bgColor children, each parsed as a CT_color,
 * and unknown children are kept through AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_patternFill : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr patternType = null;
		/// <summary/>
		internal CT_color bgColor = null;
		/// <summary/>
		internal CT_color fgColor = null;
		/// <summary/>
		public CT_patternFill()
		{}
		/// <summary/>
		public CT_patternFill(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			// Both color references are dropped only on an explicit dispose; base cleanup runs in
			// every case.
			if (!disposed) {
				if (disposing) {
					fgColor = null;
					bgColor = null;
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
					case "patternType":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref patternType,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				// Text and other non-element nodes between children are skipped. Each color child
				// goes through the single-node macro, so fgColor and bgColor each map to one
				// field.
				if (reader.NodeType != XmlNodeType.Element) continue;
				switch(reader.Name) {
				case "fgColor":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_color>(ref fgColor,reader);
					break;
				case "bgColor":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_color>(ref bgColor,reader);
					break;
				default:
					AppendDefaultNodeList(reader);
					break;
				}
			}
			return true;
		}
	}
}
