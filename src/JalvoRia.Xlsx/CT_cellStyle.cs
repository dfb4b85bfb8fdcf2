using System;
using System.Xml;
using System.Xml.Serialization;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Common Code Model The part for "cellStyle".
	/// </summary>
	internal class CT_cellStyle : XlsxBase
	{

		internal XlsxBaseAttr hidden;

		internal XlsxBaseAttr iLevel;

		/// <summary>
		/// Cell style name (i.e. 'Normal').
		/// </summary>
		/// <remarks>Part 4 4.3.1.51 ST_Xstring (Wide Character String)</remarks>
		internal XlsxBaseAttr name;

		/// <summary>
		/// Index to Format record for this style.
		/// </summary>
		internal XlsxBaseAttr xfId;

		/// <summary>
		/// Built-in Identifier for Cell Style.
		/// </summary>
		internal XlsxBaseAttr builtinId;

		/// <summary>
		/// xfId as an integer; 0 when the attribute is absent or not numeric.
		/// </summary>
		internal int internalxfId = 0;
		/// <summary>
		/// Index in the parent's child list, assigned by CT_cellStyles.SearchCellStyleNo; -1 until
		/// then.
		/// </summary>
		internal int orgTblNo = -1;
		/// <summary>
		/// Search key copied from the attributes. CT_cellStyles compares styles through it.
		/// </summary>
		internal CellStyleKey cellStyleKey = new CellStyleKey();


        /// <summary>
		/// Straight structure.
		/// </summary>
		public CT_cellStyle() : base()
		{
		
		}
		
		/// <summary>
		/// Straight structure.
		/// parent is XLSX_Workbook structure please.
		/// </summary>
		public CT_cellStyle(System.Xml.XmlReader reader, XlsxBase parent) : base()
		{
			this.SetParent(parent, null);
			this.GetElementData(reader);
		}
		
		/// <summary>
		/// Part of GetElementData.
		/// Sub element call.
		/// </summary>
		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			this.SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				int nCount      = reader.AttributeCount;
				int nI;
				for (nI = 0; nI < nCount; nI++) {
					reader.MoveToAttribute(nI);
					switch(reader.Name) {
						case "name":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.name, reader);
							break;
						case "xfId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.xfId, reader);
							break;
						case "builtinId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.builtinId, reader);
							break;
						case "hidden":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.hidden, reader);
							break;
						case "iLevel":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.iLevel, reader);
							break;

						default:
							this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
							break;
					}
				}
				reader.MoveToElement();
			}

            // switch cached ID

            if (XlsxBaseAttr.IsValid(this.xfId))
            {
                int.TryParse(xfId.value, out this.internalxfId);
            }
            this.cellStyleKey.xfId = this.internalxfId;
            if (XlsxBaseAttr.IsValid(this.name))
            {
                this.cellStyleKey.name = this.name.value;
            }
            if (XlsxBaseAttr.IsValid(this.hidden))
            {
                int.TryParse(hidden.value, out this.cellStyleKey.hidden);
            }
            if (XlsxBaseAttr.IsValid(this.iLevel))
            {
                int.TryParse(iLevel.value, out this.cellStyleKey.iLevel);
            }
            if (XlsxBaseAttr.IsValid(this.builtinId))
            {
                int.TryParse(builtinId.value, out this.cellStyleKey.builtinId);
            }
			return true;
		}

	}
}
