/*
 * Reads a cellXfs or cellStyleXfs element into CT_xf children and maps XFKey values to the index
 * of an equal entry, appending a new xf when none matches. GetElementData fills the main child
 * list from the XML. SearchXfNo fills searchTable on first use, then binary-searches it with
 * ChildCompare. A new entry's orgTblNo is its position in the main list, and that is the number
 * callers get back. SetElementData refreshes the count attribute from the child count, but only
 * when the node is marked modified.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Common Code Model The part for the "cellXfs".
	/// </summary>
	/// <remarks>
	/// Part 4 Part 1 - 2.1.148 cellStyleXfs(Formatting).
	/// </remarks>
	internal class CT_cellXfs : XlsxBase
	{

		internal XlsxBaseAttr count;
		/// <summary>
		/// When true, SearchXfNo sets xfId to -1 on the key it searches for, so KeyToTag writes no
		/// xfId attribute on entries it adds.
		/// </summary>
		internal bool isCellStyleXfs = false;	//	true if the cellStyleXfs.
		/// <summary>
		/// Holds the same CT_xf objects as the main child list, ordered by ChildCompare; each
		/// entry's orgTblNo keeps its index in the unsorted list.
		/// </summary>
		internal List<XlsxBase> searchTable = new List<XlsxBase>();


		/// <summary>
		/// Straight structure.
		/// </summary>
		public CT_cellXfs() : base()
		{
		
		}
		
		/// <summary>
		/// Straight structure.
		/// parent is XLSX_Workbook structure please.
		/// </summary>
		public CT_cellXfs(System.Xml.XmlReader reader, XlsxBase parent) : base()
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
					// Only count gets a field, so SetElementData can overwrite it; any other
					// attribute goes to LearnAttribute.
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
			// The loop stops at the first EndElement it reads, so it relies on each child handler
			// consuming its own subtree.
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) {
					break;
				} else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
						case "xf":
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_xf>(reader);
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
			// An unmodified node keeps the count it was read with; a modified one writes the
			// current number of main children.
			if (modify) {
				if (count == null) {
					count = new XlsxBaseAttr();
				}
				count.value = this.GetMainChildCount().ToString();
			}
			return this.SetDefaultElementData(xml, namespaceURI);
		}

		/// <summary>
		/// Returns the original-list index of an xf equal to xfKey, appending a new one and
		/// returning its index when there is no match; a null key only fills the search table and
		/// returns -1.
		/// </summary>
		internal int SearchXfNo(XFKey xfKey)
		{
            int nCount = this.GetMainChildCount();
            // The table is filled only when its size differs from the child count; after that,
            // every entry this method adds goes into both lists, so the sizes stay equal.
            if (nCount != this.searchTable.Count)
            {

                for (int i = 0; i < nCount; i++)
                {
                    CT_xf childTag = (CT_xf)(mainNodeList[i]);
                    childTag.orgTblNo = i;
                    this.SortedAddChild(childTag, this.searchTable);
                }
            }

            if (xfKey == null) return -1;

            CT_xf key = new CT_xf();
            key.SetParent(this, "xf");
            // A vertical alignment of 0 copies the vertical value from the first entry in sorted
            // order, when it has one. Any other value, for example 2, sets vertical to "center".
            if (xfKey.alignmentKey.vertical == 0)
            {
                CT_xf bottomXf = nCount > 0 ? (CT_xf)searchTable[0] : null;
                if (bottomXf != null && bottomXf.alignment != null && bottomXf.alignment.vertical != null)
                {
                    key.CreateAlignment(true);
                    if (key.alignment.vertical == null)
                    {
                        key.alignment.vertical = new XlsxBaseAttr();
                    }
                    key.alignment.vertical.value = bottomXf.alignment.vertical.value;
                }
            }
            else
            {
                key.CreateAlignment(true);
                if (key.alignment.vertical == null)
                {
                    key.alignment.vertical = new XlsxBaseAttr();
                }
                key.alignment.vertical.value = "center";
            }
            // Registering vertical makes it one of the alignment node's known attributes.
            if (key.alignment != null && key.alignment.vertical != null)
            {
                key.alignment.LearnAttribute("vertical", null, key.alignment.vertical, false, -1);
            }
            // A protection child is built only when protectionKey.valid is nonzero; locked is
            // always set on it, and hidden only when nonzero.
            if (xfKey.protectionKey.valid != 0)
            {
                CT_protection newAlignment = new CT_protection();
                newAlignment.SetParent(key, "protection");
                key.protection = newAlignment;
                key.AppendDefaultNodeList(null, newAlignment, -1, false);
                newAlignment.SetModify();
                if (key.protection.locked == null)
                {
                    key.protection.locked = new XlsxBaseAttr();
                }
                key.protection.locked.value = xfKey.protectionKey.locked.ToString();
                key.protection.LearnAttribute("locked", null, key.protection.locked, false, -1);
                if (xfKey.protectionKey.hidden != 0)
                {
                    if (key.protection.hidden == null)
                    {
                        key.protection.hidden = new XlsxBaseAttr();
                    }
                    key.protection.hidden.value = xfKey.protectionKey.hidden.ToString();
                    key.protection.LearnAttribute("hidden", null, key.protection.hidden, false, -1);
                }
            }
            // The caller's key object is assigned as-is, not copied, so the xfId of -1 set for
            // cellStyleXfs also lands in the caller's XFKey.
            key.xfKey = xfKey;
            if (this.isCellStyleXfs)
                key.xfKey.xfId = -1;
            // A non-negative result is a position in searchTable; orgTblNo turns it into the index
            // in the unsorted list.
            int idx = this.BinarySearch(key, SearchMode.FindOnly, this.searchTable);
            if (idx >= 0)
            {
                return ((CT_xf)searchTable[idx]).orgTblNo;
            }
            // On a miss, the search key itself becomes the new record. Its attributes are written
            // from the key, it takes the next index nCount, and it is added to both lists;
            // SetModify makes the count get rewritten.
            key.KeyToTag();
            key.orgTblNo = nCount;
            SetModify();
            this.AddChild(key, -1, null);
            this.SortedAddChild(key, this.searchTable);
            return nCount;
		}


		// 0 at the same time, greater item1 is 1, item2 is large, -1 returns the element.
		internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
		{
            // Fields are compared in a fixed order and the first difference decides, as a plain
            // subtraction; for example fontId 3 against 5 gives -2.
            CT_xf xf1 = (CT_xf)item1;
            CT_xf xf2 = (CT_xf)item2;
            int i;
            XFKey xfKey1 = xf1.xfKey;
            XFKey xfKey2 = xf2.xfKey;
            if ((i = xfKey1.numFmtId - xfKey2.numFmtId) != 0) return i;
            if ((i = xfKey1.fontId - xfKey2.fontId) != 0) return i;
            if ((i = xfKey1.fillId - xfKey2.fillId) != 0) return i;
            if ((i = xfKey1.borderId - xfKey2.borderId) != 0) return i;
            if ((i = xfKey1.xfId - xfKey2.xfId) != 0) return i;
            if ((i = xfKey1.ApplyFlags - xfKey2.ApplyFlags) != 0) return i;
            if ((i = xfKey1.pivotButton - xfKey2.pivotButton) != 0) return i;
            if ((i = xfKey1.quotePrefix - xfKey2.quotePrefix) != 0) return i;
            // Alignment keys are compared only when the alignment flag is set; since ApplyFlags
            // already matched, both sides have it.
            if ((xfKey1.ApplyFlags & XFKey.DEF_XF_applyAlignment) != 0)
            {
                i = AlignmentKey.Compare(xfKey1.alignmentKey, xfKey2.alignmentKey);
                if (i != 0) return i;
            }
            if ((xfKey1.ApplyFlags & XFKey.DEF_XF_applyProtection) != (xfKey2.ApplyFlags & XFKey.DEF_XF_applyProtection))
            {
                return 1;
            }
            // Protection keys count only when both records apply protection.
            if ((xfKey1.ApplyFlags & XFKey.DEF_XF_applyProtection) != 0)
            {
                i = ProtectionKey.Compare(xfKey1.protectionKey, xfKey2.protectionKey);
                if (i != 0) return i;
            }
            return 0;
		}

	}
}
