/*
 * Parses a gradient fill element. The type and degree attributes and the four edge attributes top,
 * left, right and bottom are kept as raw attributes, and anything else goes to LearnAttribute. The
 * body is then scanned for stop children, while other child elements are kept through
 * AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_gradientFill : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr bottom = null;
		/// <summary/>
		internal XlsxBaseAttr degree = null;
		/// <summary/>
		internal XlsxBaseAttr left = null;
		/// <summary/>
		internal XlsxBaseAttr right = null;
		/// <summary/>
		internal XlsxBaseAttr top = null;
		/// <summary/>
		internal XlsxBaseAttr type = null;
		/// <summary/>
		internal CT_stop stop = null;
		/// <summary/>
		public CT_gradientFill()
		{}
		/// <summary/>
		public CT_gradientFill(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			// Only an explicit dispose drops the stop reference; the base class cleanup always
			// runs.
			if (!disposed) {
				if (disposing) {
					stop = null;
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
					case "top":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref top,reader);
						break;
					case "left":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref left,reader);
						break;
					case "right":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref right,reader);
						break;
					case "bottom":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref bottom,reader);
						break;
					case "type":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref type,reader);
						break;
					case "degree":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref degree,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			// An empty element such as <gradientFill degree="90"/> ends here with only its
			// attributes read.
			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				if (reader.NodeType != XmlNodeType.Element) continue;
				// Stops can repeat, so each one goes through the array macro rather than the
				// single-node macro used for one-off children.
				if (reader.Name == "stop") {
					GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_stop>(reader);
				} else {
					AppendDefaultNodeList(reader);
				}
			}
			return true;
		}
	}
}
