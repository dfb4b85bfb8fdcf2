/*
 * Parses the element under the reader: nineteen named attributes each go into their own
 * XlsxBaseAttr field through GET_ELEMNTDATA_MACRO_ATTRIBUTES, and anything else goes to
 * LearnAttribute. The reader is then moved back to the element, and the child loop keeps a:scene3d
 * and a:sp3d as typed nodes while AppendDefaultNodeList takes every other child. Dispose drops the
 * two child references before the base class runs its own cleanup.
 */
using System.Xml;


namespace JalvoRia.Xlsx {
	internal class CT_bodyPr : XlsxBase {

		internal XlsxBaseAttr anchor;
		internal XlsxBaseAttr anchorCtr;
		internal XlsxBaseAttr bIns;
		internal XlsxBaseAttr compatLnSpc;
		internal XlsxBaseAttr forceAA;
		internal XlsxBaseAttr fromWordArt;
		internal XlsxBaseAttr horzOverflow;
		internal XlsxBaseAttr lIns;
		internal XlsxBaseAttr numCol;
		internal XlsxBaseAttr rIns;
		internal XlsxBaseAttr rot;
		internal XlsxBaseAttr rtlCol;
		internal XlsxBaseAttr spcCol;
		internal XlsxBaseAttr spcFirstLastPara;
		internal XlsxBaseAttr tIns;
		internal XlsxBaseAttr upright;
		internal XlsxBaseAttr vert;
		internal XlsxBaseAttr vertOverflow;
		internal XlsxBaseAttr wrap;
		internal CT_sp3d sp3d;
		internal CT_scene3d scene3d;

		public CT_bodyPr() {
		}

		public CT_bodyPr(XmlReader reader, XlsxBase parent) {
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					sp3d = null;
					scene3d = null;
				}
			}
			base.Dispose(disposing);
		}

		internal override bool GetElementData(XmlReader reader) {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				// The attribute count is read once into iEnd and each attribute is visited by
				// index; which field receives a value depends only on the attribute's name, not
				// its position.
				for (int i = 0, iEnd = reader.AttributeCount; i < iEnd; i++) {
					reader.MoveToAttribute(i);
					switch (reader.Name) {
					case "anchor":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref anchor,	 reader); break; 
					case "anchorCtr":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref anchorCtr,	 reader); break; 
					case "wrap":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref wrap,	 reader); break; 
					case "bIns":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref bIns,	 reader); break; 
					case "lIns":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref lIns,	 reader); break; 
					case "rIns":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rIns,	 reader); break; 
					case "tIns":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref tIns,	 reader); break; 
					case "rtlCol":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rtlCol,	 reader); break; 
					case "rot":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rot,	 reader); break; 
					case "vert":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref vert,	 reader); break; 
					case "compatLnSpc":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref compatLnSpc,	 reader); break; 
					case "forceAA":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref forceAA,	 reader); break; 
					case "fromWordArt":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fromWordArt,	 reader); break; 
					case "horzOverflow":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref horzOverflow,	 reader); break; 
					case "numCol":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref numCol,	 reader); break; 
					case "spcCol":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref spcCol,	 reader); break; 
					case "spcFirstLastPara":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref spcFirstLastPara,	 reader); break; 
					case "upright":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref upright,	 reader); break; 
					case "vertOverflow":	    GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref vertOverflow,	 reader); break; 

					default:
					LearnAttribute(reader.Name, reader.Value);
					break;
					}
				}
				// MoveToElement brings the reader back from the last attribute to the element
				// node; without it, IsEmptyElement and Read below would start from the attribute
				// position.
				reader.MoveToElement();
			}
			// A self-closing element has no content and no end tag, so the loop is skipped;
			// entering it would read past this element into what follows.
			if (reader.IsEmptyElement) return true;
			// The loop stops at the first EndElement it sees, so it relies on each child handler
			// consuming that child's subtree; otherwise a nested end tag would end this element
			// early.
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
					case "a:scene3d":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref scene3d,	 reader); break; 
					case "a:sp3d":	    GET_ELEMNTDATA_MACRO_CHILD_NODE(ref sp3d,	 reader); break; 

					default:
					AppendDefaultNodeList(reader);
					break;
					}
				}
			}
			return true;
		}


	}
}
