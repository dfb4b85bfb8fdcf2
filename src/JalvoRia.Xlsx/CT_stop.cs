/*
 * Parses a gradient stop. The position attribute is kept and other attributes are learned. Color
 * children are read through the array macro, and any other child goes to AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class CT_stop : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr position = null;
		/// <summary/>
		internal CT_color color = null;
		/// <summary/>
		public CT_stop()
		{}
		/// <summary/>
		public CT_stop(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			// The color reference is released only on an explicit dispose.
			if (!disposed) {
				if (disposing) {
					color = null;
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
					case "position":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref position,reader);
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
				if (reader.NodeType != XmlNodeType.Element) continue;
				// Each color child is parsed by the array macro rather than into the single color
				// field, so more than one may appear.
				if (reader.Name == "color") {
					GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_color>(reader);
				} else {
					AppendDefaultNodeList(reader);
				}
			}
			return true;
		}
	}
}
