/*
 * Reads a sheet element's name, sheetId, state, type and r:id attributes into fields, passes any
 * other attribute to LearnAttribute, and then converts sheetId into the integer internalSheetId.
 * The r:id case matches the prefixed attribute name exactly as the reader reports it.
 */
using System;
using System.Xml;


namespace JalvoRia.Xlsx
{
	internal class CT_sheet : XlsxBase
	{
		internal XlsxBaseAttr	name;
		internal XlsxBaseAttr	sheetId;
		internal XlsxBaseAttr	state;
		internal XlsxBaseAttr	type;
		internal XlsxBaseAttr	r_id;
		
		/// <summary>
		/// Integer form of sheetId. It is -1 when sheetId is empty.
		/// </summary>
		internal	int		internalSheetId = -1;
	
        public CT_sheet() : base()
        {
        }
        public CT_sheet(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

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
						case "name":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
							break;
						case "sheetId":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sheetId, reader);
							break;
						case "state":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref state, reader);
							break;
						case "type":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref type, reader);
							break;
						case "r:id":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_id, reader);
							break;
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				reader.MoveToElement();
			}
			// sheetId must have been read by this point. A non-empty value has to be a valid
			// integer, because Int32.Parse throws otherwise. For example, "3" gives 3, and ""
			// gives -1.
			internalSheetId = (!string.IsNullOrEmpty(sheetId.value)) ? Int32.Parse(sheetId.value) : -1;
			return true;
		}
	}
}
