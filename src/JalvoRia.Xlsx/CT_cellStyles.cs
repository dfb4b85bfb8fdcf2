using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Common Code Model The part for "cellStyles".
	/// </summary>
	internal class CT_cellStyles : XlsxBase
	{

        internal XlsxBaseAttr count;
		internal List<XlsxBase> searchTable = new List<XlsxBase>();
		/// <summary>
		/// Highest xfId among the styles scanned by SearchCellStyleNo; -1 until then.
		/// </summary>
		internal int maxCellStyleId = -1;


        /// <summary>
		/// Straight structure.
		/// </summary>
		public CT_cellStyles() : base()
		{
		
		}
		
		/// <summary>
		/// Straight structure.
		/// parent is XLSX_Workbook structure please.
		/// </summary>
		public CT_cellStyles(System.Xml.XmlReader reader, XlsxBase parent) : base()
		{
			this.SetParent(parent, null);
			this.GetElementData(reader);
		}

		/// <summary>
		/// dispose process.
		/// </summary>
		/// <param name="disposing">Whether we are discarding?</param>
		protected override void Dispose(bool disposing)
		{
			//  Release the handle is here.
			if (!this.disposed) {
				if (disposing) {

                    if (this.searchTable != null)
                    {
                        this.searchTable.Clear();
                        this.searchTable = null;
                    }
				}
			}

			// Part where you are disposing in the base class. 
			base.Dispose(disposing);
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
					if (reader.Name == "count") {
						this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.count, reader);
					} else {
						this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
					}
				}
				reader.MoveToElement();
			}

			//  If child element is empty exit immediately.
			if (reader.IsEmptyElement) {
				return true;
			}
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) {
					break;
				} else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
						case "cellStyle":
							//  A child element to call GetElementData for each.
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_cellStyle>(reader);
							break;
						default:
							//  A part that is not supported by being stored in the list. 
							//  Because save will leave the do record.　
							this.AppendDefaultNodeList(reader, null, -1, false);
							break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Part of SetElementData.
		/// Sub element call.
		/// </summary>
		internal override bool SetElementData(XlsxXml xml, string namespaceURI)
		{
			// count is recalculated only for a modified element; otherwise it keeps the value read
			// from the file.
			if (this.modify) {
				if (count == null) {
					count = new XlsxBaseAttr();
				}
				this.count.value = this.GetMainChildCount().ToString();
			}
			return this.SetDefaultElementData(xml, namespaceURI);
		}

		

		/// <summary>
		/// Search style index from cellStyleKey.
		/// </summary>
		/// <param name="cellStyleKey"></param>
		internal int SearchCellStyleNo(CellStyleKey cellStyleKey)
		{
            // The table is filled from mainNodeList whenever its size differs from the child
            // count. The same pass records the highest xfId seen.
            int nCount = this.GetMainChildCount();
            if (nCount != this.searchTable.Count)
            {

                for (int i = 0; i < nCount; i++)
                {
                    CT_cellStyle childTag = (CT_cellStyle)(this.mainNodeList[i]);
                    childTag.orgTblNo = i;
                    this.SortedAddChild(childTag, this.searchTable);
                    if (this.maxCellStyleId < childTag.internalxfId)
                    {
                        this.maxCellStyleId = childTag.internalxfId;
                    }
                }
            }

            // Checked after indexing, so a null key still fills searchTable.
            if (cellStyleKey == null) return -1;

            CT_cellStyle key = new CT_cellStyle();
            key.cellStyleKey = cellStyleKey;
            // A match needs only an equal name, because ChildCompare compares nothing else. The
            // key's xfId, builtinId, hidden and iLevel are ignored here.
            int idx = this.BinarySearch(key, SearchMode.FindOnly, this.searchTable);
            if (idx >= 0)
            {
                return ((CT_cellStyle)searchTable[idx]).orgTblNo;
            }

            CT_cellStyle newTag = new CT_cellStyle();
            newTag.xfId = new XlsxBaseAttr();
            newTag.name = new XlsxBaseAttr();
            newTag.SetParent(this, "cellStyle");
            // adding record
            maxCellStyleId++;
            newTag.internalxfId = maxCellStyleId;
            newTag.xfId.value = newTag.internalxfId.ToString();
            newTag.name.value = cellStyleKey.name;
            newTag.orgTblNo = nCount;

            newTag.LearnAttribute("name", null, newTag.name, false, -1);
            newTag.LearnAttribute("xfId", null, newTag.xfId, false, -1);
            newTag.cellStyleKey.xfId = newTag.internalxfId;
            newTag.cellStyleKey.name = newTag.name.value;

            // A negative builtinId, hidden or iLevel in the key means that attribute is left out
            // of the new style.
            if (cellStyleKey.builtinId >= 0)
            {
                if (newTag.builtinId == null)
                {
                    newTag.builtinId = new XlsxBaseAttr();
                }
                newTag.builtinId.value = cellStyleKey.builtinId.ToString();
                newTag.LearnAttribute("builtinId", null, newTag.builtinId, false, -1);
            }
            if (cellStyleKey.hidden >= 0)
            {
                if (newTag.hidden == null)
                {
                    newTag.hidden = new XlsxBaseAttr();
                }
                newTag.hidden.value = cellStyleKey.hidden.ToString();
                newTag.LearnAttribute("hidden", null, newTag.hidden, false, -1);
            }
            if (cellStyleKey.iLevel >= 0)
            {
                if (newTag.iLevel == null)
                {
                    newTag.iLevel = new XlsxBaseAttr();
                }
                newTag.iLevel.value = cellStyleKey.iLevel.ToString();
                newTag.LearnAttribute("iLevel", null, newTag.iLevel, false, -1);
            }

            this.SetModify();
            this.AddChild(newTag, -1, null);
            this.SortedAddChild(newTag, this.searchTable);
            // The count before adding is the new style's index, the same value stored in orgTblNo.
            return nCount;
		}


		// Returns 0 for equal, a positive value when item1 is greater (or has an empty name), a negative value when item2 is greater.
		internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
		{
            CT_cellStyle cellStyle1 = (CT_cellStyle)item1;
            CT_cellStyle cellStyle2 = (CT_cellStyle)item2;
            if (cellStyle1.cellStyleKey.name.Length <= 0)
                return 1;
            return string.Compare(cellStyle1.cellStyleKey.name,cellStyle2.cellStyleKey.name);
		}

	}
}
