/*
 * Parses a selection element's attributes. activeCell and sqref are stored in their own fields,
 * and every other attribute is handed to LearnAttribute. CT_sheetView.SetActivate also builds one
 * of these directly and fills activeCell and sqref from a range string.
 */
using System;

namespace JalvoRia.Xlsx {
	/// <summary>
	/// selection info on worksheet
	/// </summary>
	internal class CT_selection : XlsxBase {
		/// <summary>
		/// reference of selected cell
		/// </summary>
		internal XlsxBaseAttr activeCell;

		internal XlsxBaseAttr activeCellId;

		internal XlsxBaseAttr pane;

		internal XlsxBaseAttr simple;

		/// <summary>
		/// Selection Range of Sheet (A1:B2 , )
		/// </summary>
		internal XlsxBaseAttr sqref;

		public CT_selection() {
		}

		public CT_selection(System.Xml.XmlReader reader, XlsxBase parent) {
			SetParent(parent, null);
			if(GetElementData(reader) != true) {
			}
		}

		internal override bool GetElementData(System.Xml.XmlReader reader) {
			SetOriginalNodeName(reader);

			if(reader.HasAttributes == true) {
				int attrcount = reader.AttributeCount;
				for(int ii = 0 ; ii < attrcount ; ii ++) {
					reader.MoveToAttribute(ii);
					// Only these two names get a typed field; any other name falls to the default
					// branch.
					switch(reader.Name) {
					case "activeCell":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref activeCell, reader);
						break;
					case "sqref":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sqref, reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value, null, false, -1);
						break;
					}
				}
				reader.MoveToElement();
			}
			return true;
		}
	}
}
