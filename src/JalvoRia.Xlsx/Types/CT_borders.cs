/*
 * Reads and writes the border list of a styles part. GetElementData takes the count attribute and
 * each border child, passing other attributes to LearnAttribute and other children to
 * AppendDefaultNodeList. SetElementData sets count to the child count when the list is modified.
 * SearchBorderNo maps a BorderKey to a border index: it finds an equal entry through searchTable,
 * which holds the children sorted by ChildCompare for binary search. Otherwise it appends a new
 * border built from the key.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_borders : XlsxBase
    {
        /// <summary>
        /// The count attribute; it is created on write when the file had none.
        /// </summary>
        internal XlsxBaseAttr count;

        /// <summary>
        /// The border children sorted by ChildCompare; each keeps in orgTblNo its index in
        /// mainNodeList, so a search can return the original index.
        /// </summary>
        internal List<XlsxBase> searchTable = new List<XlsxBase>();

        public CT_borders()
        {
        }
        
        /// <summary>
        /// Sets the parent before parsing the element at the reader.
        /// </summary>
        public CT_borders(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    searchTable.Clear();
                    searchTable = null;
                }
            }
            base.Dispose(disposing);
        }
        
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attcnt = reader.AttributeCount;
                for (int i = 0; i < attcnt; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "count":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref count, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
                }
                // Moves the reader back from the attributes to the element, so that IsEmptyElement
                // and Read act on the element.
                reader.MoveToElement();
            }
            // A self-closing element has no children to read.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            // Reads until an EndElement node; each border child goes to
            // GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_border>.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "border":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_border>(reader);
                            break;
                        default:
                            AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }

        internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {
            // count is rewritten only when modify is set, so an unchanged list keeps the value it
            // was read with.
            if (this.modify)
            {
                if (this.count == null)
                {
                    this.count = new XlsxBaseAttr();
                    LearnAttribute("count", null, this.count);
                }
                this.count.value = GetMainChildCount().ToString();
            }
            return SetDefaultElementData(xml, namespaceURI);
        }

        /// <summary >
        /// Search for the border table and add it if it was not found at the end of the border table.
        /// Return the table number.
        /// </summary>
        /// <param name="borderKey">
        /// The search key that has is the border property.
        /// </param>
        /// <returns>
        /// border table number
        /// </returns>
        internal int SearchBorderNo(BorderKey borderKey)
        {
            int i;
            int cnt = GetMainChildCount();
            CT_border border;
            int no;
            
            // searchTable is filled from the children when its size differs from the child count,
            // such as on the first search after reading, and each child records its index in
            // orgTblNo.
            if (cnt != searchTable.Count)
            {
                for (i = 0; i < cnt; i++)
                {
                    border = (CT_border)mainNodeList[i];
                    border.orgTblNo = i;
                    SortedAddChild(border, searchTable);
                }
            }
            // A null key returns -1 after the table is brought up to date.
            if (borderKey == null)
            {
                return -1;
            }
            border = new CT_border();
            border.borderKey = borderKey;
            // A probe holding only the key is searched; a hit returns the matched entry's index in
            // mainNodeList.
            no = BinarySearch(border, SearchMode.FindOnly, searchTable);
            if (no >= 0)
            {
                return ((CT_border)searchTable[no]).orgTblNo;
            }
            border = new CT_border();
            border.borderKey = borderKey;
            border.SetParent(this, "border");
            // Bit 1 of diagonal sets diagonalDown and bit 2 sets diagonalUp; both may be set.
            if ((borderKey.diagonal & 1) != 0)
            {
                border.diagonalDown = new XlsxBaseAttr();
                border.diagonalDown.value = "1";
                border.LearnAttribute("diagonalDown", null, border.diagonalDown);
            }
            if ((borderKey.diagonal & 2) != 0)
            {
                border.diagonalUp = new XlsxBaseAttr();
                border.diagonalUp.value = "1";
                border.LearnAttribute("diagonalUp", null, border.diagonalUp);
            }
            // Left, right, top, bottom and diagonal are always written; vertical and horizontal
            // only when their style number is above 0.
            border.left = border.Create_has_BorderStyle("left", borderKey.pos[BorderKey.DEF_BorderIndex_left]);
            border.right = border.Create_has_BorderStyle("right", borderKey.pos[BorderKey.DEF_BorderIndex_right]);
            border.top = border.Create_has_BorderStyle("top", borderKey.pos[BorderKey.DEF_BorderIndex_top]);
            border.bottom = border.Create_has_BorderStyle("bottom", borderKey.pos[BorderKey.DEF_BorderIndex_bottom]);
            border.diagonal = border.Create_has_BorderStyle("diagonal", borderKey.pos[BorderKey.DEF_BorderIndex_diagonal]);
            if (borderKey.pos[BorderKey.DEF_BorderIndex_vertical].styleNo > 0)
            {
                border.vertical = border.Create_has_BorderStyle("vertical", borderKey.pos[BorderKey.DEF_BorderIndex_vertical]);
            }
            if (borderKey.pos[BorderKey.DEF_BorderIndex_horizontal].styleNo > 0)
            {
                border.horizontal = border.Create_has_BorderStyle("horizontal", borderKey.pos[BorderKey.DEF_BorderIndex_horizontal]);
            }
            // The new border is appended after the existing children, so its index is cnt, the old
            // count. It is added to both lists, and the list is marked modified so count is
            // rewritten.
            border.orgTblNo = cnt;
            this.SetModify();
            this.AddChild(border);
            this.SortedAddChild(border, searchTable);
            return cnt;
        }
        
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            // Orders by the diagonal flags first, then by each border position through
            // BorderDefine.Compare; 0 only when all agree, which is how SearchBorderNo reuses an
            // entry.
            BorderKey key1 = ((CT_border)item1).borderKey;
            BorderKey key2 = ((CT_border)item2).borderKey;
            int diff = (int)key1.diagonal - (int)key2.diagonal;
            if (diff != 0)
                return diff;
            for (int i = 0; i < BorderKey.DEF_BorderIndex_Count; i++)
            {
                diff = BorderDefine.Compare(key1.pos[i], key2.pos[i]);
                if (diff != 0)
                    return diff;
            }
            return 0;
        }
    }
}
