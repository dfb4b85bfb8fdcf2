/*
 * Reads a calcPr element's attributes into twelve named fields, one per known attribute, and
 * passes any other attribute to LearnAttribute. Only the element's own attributes are read; child
 * content is never consumed, and the reader is left positioned on the element.
 */
using System.Xml;


namespace JalvoRia.Xlsx
{
	internal class CT_calcPr : XlsxBase
	{
		/// <summary>
		/// Each field stays null unless the element carries the matching attribute and
		/// GET_ELEMNTDATA_MACRO_ATTRIBUTES fills it.
		/// </summary>
		internal XlsxBaseAttr	calcCompleted;
		internal XlsxBaseAttr	calcId;
		internal XlsxBaseAttr	calcMode;
		internal XlsxBaseAttr	calcOnSave;
		internal XlsxBaseAttr	concurrentCalc;
		internal XlsxBaseAttr	concurrentManualCount;
		internal XlsxBaseAttr	fullCalcOnLoad;
		internal XlsxBaseAttr	fullPrecision;
		internal XlsxBaseAttr	iterate;
		internal XlsxBaseAttr	iterateCount;
		internal XlsxBaseAttr	iterateDelta;
		internal XlsxBaseAttr	refMode;
	
        public CT_calcPr() : base()
        {
        }
        /// <summary>
        /// The parent is set before parsing, so attribute handling can rely on it.
        /// </summary>
        public CT_calcPr(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		/// <summary>
		/// The switch matches attribute names exactly and case-sensitively. A differently cased
		/// name goes to the default branch.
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
						case "calcCompleted":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref calcCompleted, reader);
							break;
						case "calcId":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref calcId, reader);
							break;
						case "calcMode":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref calcMode, reader);
							break;
						case "calcOnSave":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref calcOnSave, reader);
							break;
						case "concurrentCalc":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref concurrentCalc, reader);
							break;
						case "concurrentManualCount":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref concurrentManualCount, reader);
							break;
						case "fullCalcOnLoad":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fullCalcOnLoad, reader);
							break;
						case "fullPrecision":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fullPrecision, reader);
							break;
						case "iterate":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref iterate, reader);
							break;
						case "iterateCount":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref iterateCount, reader);
							break;
						case "iterateDelta":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref iterateDelta, reader);
							break;
						case "refMode":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref refMode, reader);
							break;
						// Unknown attributes are still kept via LearnAttribute, so they are not
						// lost.
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				// Returns the reader from the last attribute to the element.
				reader.MoveToElement();
			}
			return true;
		}
	}
}
