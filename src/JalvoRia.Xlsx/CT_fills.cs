/*
 * Parses a fills list and keeps a second list, searchTable, that holds the same CT_fill objects
 * ordered through SortedAddChild, which uses ChildCompare and therefore CT_fill.Compare.
 * SearchFillNo uses that table to find a fill matching a FillKey. When none matches, it appends a
 * new fill built from the key. Either way the caller gets the fill's position in the child list,
 * as recorded in orgTblNo. On writing, count is refreshed from GetMainChildCount when the node is
 * modified.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_fills : XlsxBase
    {
        internal XlsxBaseAttr count;

        /// <summary>
        /// Holds the same fills as the child list, but in search order. Its positions do not match
        /// the child list, which is why each fill stores its own orgTblNo.
        /// </summary>
        internal List<XlsxBase> searchTable = new List<XlsxBase>();

        public CT_fills()
        {
        }
        
        public CT_fills(XmlReader reader, XlsxBase parent)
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
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                return true;
            }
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
                        case "fill":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_fill>(reader);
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
            if (this.modify)
            {
                if (this.count == null)
                {
                    this.count = new XlsxBaseAttr();
                }
                this.count.value = GetMainChildCount().ToString();
            }
            return SetDefaultElementData(xml, namespaceURI);
        }

        /// <summary >
        /// Search for the fill table and add it if it was not found at the end of the fill table.
        /// Return the table number.
        /// </summary>
        /// <param name="fillKey">
        /// The search key that has is the fill property.
        /// </param>
        /// <returns>
        /// fill table number
        /// </returns>
        internal int SearchFillNo(FillKey fillKey)
        {
            int i;
            int cnt = GetMainChildCount();
            CT_fill fill;
            int no;
            
            // The table is filled on the first search: when its size differs from the child count,
            // each child is stamped with its index and inserted. For example, after three fills
            // are parsed and no search has run, the table is empty, so all three are added with
            // orgTblNo 0, 1 and 2.
            if (cnt != searchTable.Count)
            {
                for (i = 0; i < cnt; i++)
                {
                    fill = (CT_fill)mainNodeList[i];
                    fill.orgTblNo = i;
                    SortedAddChild(fill, searchTable);
                }
            }
            // A null key still brings the table in line with the child list above before returning
            // -1.
            if (fillKey == null)
            {
                return -1;
            }
            // This temporary fill carries the key only for the lookup and is never linked to a
            // parent.
            fill = new CT_fill();
            fill.fillKey = fillKey;
            no = BinarySearch(fill, SearchMode.FindOnly, searchTable);
            if (no >= 0)
            {
                // The hit is mapped back to the fill's index in the child list, not its position
                // in searchTable.
                return ((CT_fill)searchTable[no]).orgTblNo;
            }
            fill = new CT_fill();
            fill.fillKey = fillKey;
            fill.SetParent(this, "fill");
            // Each key type that is positive produces its own child node, so a key with both a
            // pattern type and a gradient type gets both a patternFill and a gradientFill.
            if (fill.fillKey.attr.patternType > 0)
            {
                fill.patternFill = fill.CreatePatternFill(fill.fillKey.attr);
            }
            if (fill.fillKey.attr.gradientFillType > 0)
            {
                fill.gradientFill = fill.CreateGradientFill(fill.fillKey.attr);
            }
            if (fill.fillKey.attr.imageId > 0)
            {
                fill.imageFill = fill.CreateImageFill(fill.fillKey.attr);
            }
            // The new fill's number is the old count, so with four fills it becomes number 4.
            // Adding it to both lists keeps their sizes equal, so the next call skips the rebuild.
            fill.orgTblNo = cnt;
            this.SetModify();
            this.AddChild(fill);
            this.SortedAddChild(fill, searchTable);
            return cnt;
        }
        
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            CT_fill f1 = (CT_fill)item1;
            CT_fill f2 = (CT_fill)item2;
            return CT_fill.Compare(f1, f2);
        }
    }
}
