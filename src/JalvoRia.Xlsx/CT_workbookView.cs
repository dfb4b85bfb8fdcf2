/*
 * Reads a workbookView element's attributes into fourteen named fields and passes any other
 * attribute to LearnAttribute. The switch order differs from the field order, which has no effect
 * because every case matches by name. Child content is never read, and the reader is left
 * positioned on the element.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_workbookView : XlsxBase
	{
		/// <summary>
		/// Each field remains null unless the element carries the matching attribute, because only
		/// the switch below assigns it.
		/// </summary>
		internal XlsxBaseAttr	activeTab;
		internal XlsxBaseAttr	autoFilterDateGrouping;
		internal XlsxBaseAttr	firstSheet;
		internal XlsxBaseAttr	minimized;
		internal XlsxBaseAttr	showHorizontalScroll;
		internal XlsxBaseAttr	showSheetTabs;
		internal XlsxBaseAttr	showVerticalScroll;
		internal XlsxBaseAttr	tabRatio;
		internal XlsxBaseAttr	visibility;
		internal XlsxBaseAttr	windowHeight;
		internal XlsxBaseAttr	different;
		internal XlsxBaseAttr	windowWidth;
		internal XlsxBaseAttr	xWindow;
		internal XlsxBaseAttr	yWindow;
	
        public CT_workbookView() : base()
        {
        }
        /// <summary>
        /// SetParent runs before GetElementData, so the parent is known while attributes are
        /// recorded.
        /// </summary>
        public CT_workbookView(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		/// <summary>
		/// Attribute names are matched exactly and case-sensitively, so a differently cased name
		/// falls through to the default branch and is stored generically.
		/// </summary>
		internal override bool	GetElementData(XmlReader	reader)
		{
			SetOriginalNodeName(reader);
			if (reader.HasAttributes)
			{
				int		sAttributeCount = reader.AttributeCount;
				for (int loopCount=0; loopCount<sAttributeCount; loopCount++)
				{
					reader.MoveToAttribute(loopCount);
					switch (reader.Name)
					{
						case "xWindow":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref xWindow, reader);
							break;
						case "yWindow":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref yWindow, reader);
							break;
						case "windowWidth":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref windowWidth, reader);
							break;
						case "windowHeight":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref windowHeight, reader);
							break;
						case "activeTab":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref activeTab, reader);
							break;
						case "autoFilterDateGrouping":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref autoFilterDateGrouping, reader);
							break;
						case "firstSheet":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref firstSheet, reader);
							break;
						case "minimized":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref minimized, reader);
							break;
						case "showHorizontalScroll":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showHorizontalScroll, reader);
							break;
						case "showSheetTabs":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showSheetTabs, reader);
							break;
						case "showVerticalScroll":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showVerticalScroll, reader);
							break;
						case "tabRatio":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref tabRatio, reader);
							break;
						case "visibility":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref visibility, reader);
							break;
						case "different":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref different, reader);
							break;
						// Attributes without a dedicated field are preserved rather than dropped.
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				// Returns the reader to the element after the attribute walk, as the caller
				// expects.
				reader.MoveToElement();
			}
			return true;
		}
	}
}
