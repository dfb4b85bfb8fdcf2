using System;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Settings to output info
	/// </summary>
	internal class CT_pageSetup : XlsxBase
	{
		/// <summary>
		/// Print as  b/w (Black and White)
		/// </summary>
		internal XlsxBaseAttr blackAndWhite;
		/// <summary>
		/// Print Comments
		/// </summary>
		internal XlsxBaseAttr cellComments;
		/// <summary>
		/// Number of copies
		/// </summary>
		internal XlsxBaseAttr copies;
		/// <summary>
		/// Print as  raw data (draft)
		/// </summary>
		internal XlsxBaseAttr draft;
		/// <summary>
		/// Type to print error
		/// </summary>
		internal XlsxBaseAttr errors;
		/// <summary>
		/// Number of page first
		/// </summary>
		internal XlsxBaseAttr firstPageNumber;
		/// <summary>
		/// Vertical number of pages
		/// </summary>
		internal XlsxBaseAttr fitToHeight;
		/// <summary>
		/// Horizontal number of pages
		/// </summary>
		internal XlsxBaseAttr fitToWidth;
		/// <summary>
		/// 横方向分解能
		/// </summary>
		internal XlsxBaseAttr horizontalDpi;
		/// <summary>
		/// 用紙方向　"default" | "portrait" | "landscape"
		/// </summary>
		internal XlsxBaseAttr orientation;
		internal XlsxBaseAttr pageOrder;
		/// <summary>
		/// Paper Size  1:Letter, 2:LETTERSMALL, 3:TABLOID, 4:LEDGER, 5:LEGAL, 6:STATEMENT, 7:EXECUTIVE, 8:A3, 9:A4, 
		///		  10:A4SMALL, 11:A5, 12:B4(JIS), 13:B5(JIS), 14:B6(JIS), 15:FOLIO, 16:QUARTO, 17:10X14, 18:11X17, 19:NOTE, 
		///		  20:ENVELOPE_9, 21:ENVELOPE_10, 22:ENVELOPE_11, 23:ENVELOPE_12, 24:ENVELOPE_14, 25:C, 26:D, 27:E, 
		///		  28:ENVELOPE_DL, 29:ENVELOPE_C3, 30:ENVELOPE_C4, 31:ENVELOPE_C5, 32:ENVELOPE_C6, 33:ENVELOPE_C65, 
		///		  34:ENVELOPE_B4, 35:ENVELOPE_B5, 36:ENVELOPE_B6, 37:ENVELOPE_ITALY, 38:ENVELOPE_MONARCH, 39:6 3/4, US_STD_FANFOLD, 
		///		  40:US_STD_FANFOLD, 41:GERMAN_STD_FANFOLD, 42:GERMAN_LEGAL_FANFOLD, 43:A4(ISO), 44:B4(ISO), 45:B5(ISO), 
		///		  46:B6(ISO), 47:(Japanese Double Postcard), 48:A6, 50:JIS Kai 16, 51:JIS Kai32, 52:JIS Kai32-2
		/// </summary>
		internal XlsxBaseAttr paperSize;
		internal XlsxBaseAttr printDriver;
		internal XlsxBaseAttr scale;
		internal XlsxBaseAttr useFirstPageNumber;
		internal XlsxBaseAttr verticalDpi;
		/// <summary>
		/// rId of relationships
		/// </summary>
		internal XlsxBaseAttr r_id;

		public CT_pageSetup()
		{
		}

		public CT_pageSetup(System.Xml.XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			if(GetElementData(reader) != true) {}
		}

		/// <summary>
		/// As with the margins element, only attributes are read and the reader is left on the
		/// element.
		/// </summary>
		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes == true)
			{
				int attrcount = reader.AttributeCount;
				for(int ii = 0 ; ii < attrcount ; ii ++)
				{
					reader.MoveToAttribute(ii);
					switch(reader.Name)
					{
					// Names are matched case-sensitively against reader.Name, so an attribute
					// written in another case falls to the default branch.
					case "paperSize":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref paperSize, reader);
						break;
					case "orientation":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref orientation, reader);
						break;
					case "scale":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref scale, reader);
						break;
					case "verticalDpi":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref verticalDpi, reader);
						break;
					case "blackAndWhite":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref blackAndWhite, reader);
						break;
					case "cellComments":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref cellComments, reader);
						break;
					// reader.Name is the qualified name, so this matches only the "r" prefix. The
					// same id written under a different prefix falls to the default branch.
					case "r:id":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_id, reader);
						break;
					case "copies":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref copies, reader);
						break;
					case "draft":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref draft, reader);
						break;
					case "errors":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref errors, reader);
						break;
					case "firstPageNumber":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref firstPageNumber, reader);
						break;
					case "fitToHeight":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fitToHeight, reader);
						break;
					case "fitToWidth":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fitToWidth, reader);
						break;
					case "horizontalDpi":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref horizontalDpi, reader);
						break;
					case "pageOrder":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref pageOrder, reader);
						break;
					case "printDriver":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref printDriver, reader);
						break;
					case "useFirstPageNumber":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref useFirstPageNumber, reader);
						break;

					// Every field of this class has a case above. A new field needs its own case,
					// or its attribute only reaches LearnAttribute.
					default:
					{
						LearnAttribute(reader.Name , reader.Value, null, false, -1);
					}
					break;
					}
				}
				// Returns to the element node so the caller does not continue from an attribute.
				reader.MoveToElement();
			}
			return true;
		}
	}
}
