/*
 * Reads one val attribute into a typed field and passes any other attribute to LearnAttribute,
 * without reading content; CT_schemeClr uses this type for its shade, alpha, lumMod and lumOff
 * children.
 */
using System.Xml;

namespace JalvoRia.Xlsx {
	internal class CT_shade : XlsxBase {

		internal XlsxBaseAttr val;

		public CT_shade() {
		}

		public CT_shade(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "val":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref val,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				reader.MoveToElement();
			}
			return true;
		}
	}
}
