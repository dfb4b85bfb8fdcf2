/*
 * Holds the font list of a style sheet and maps a set of font properties to that font's position
 * in the list, adding a font when none matches. SearchFontNo keeps searchTable, a second list of
 * the same CT_font objects sorted with CT_font.Compare. Each font's orgTblNo leads from a sorted
 * position back to the list position. SetElementData refreshes count from the child count before
 * the default output.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_fonts : XlsxBase
    {
        internal XlsxBaseAttr count;

        /// <summary>
        /// A sorted view of the fonts, used only for binary search. Its entries are this list's own
        /// children, and its length is compared with the child count to decide whether it has to be
        /// filled.
        /// </summary>
        internal List<XlsxBase> searchTable = new List<XlsxBase>();

        public CT_fonts()
        {
        }
        
        public CT_fonts(XmlReader reader, XlsxBase parent)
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
                    // After disposal searchTable is null, so SearchFontNo must not be called on a
                    // disposed list.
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
                        case "font":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_font>(reader);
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
                    LearnAttribute("count", null, this.count);
                }
                this.count.value = GetMainChildCount().ToString();
            }
            return SetDefaultElementData(xml, namespaceURI);
        }

        /// <summary >
        /// Search for the font table and add it if it was not found at the end of the font table.
        /// Return the table number.
        /// </summary>
        /// <param name="fontKey">
        /// The search key that has is the font property.
        /// </param>
        /// <returns>
        /// font table number
        /// </returns>
        internal int SearchFontNo(FontKey fontKey)
        {
            int i;
            int cnt = GetMainChildCount();
            CT_font font;
            int no;
            
            // The sorted table is filled only when its size differs from the child count, such as
            // on the first call after reading. A font added by this method goes into both lists,
            // so the sizes stay equal and later calls skip this loop.
            if (cnt != searchTable.Count)
            {
                for (i = 0; i < cnt; i++)
                {
                    font = (CT_font)mainNodeList[i];
                    // orgTblNo records the list position, so a hit in the sorted table can be
                    // reported as an index into the font list.
                    font.orgTblNo = i;
                    SortedAddChild(font, searchTable);
                }
            }
            // A null key still fills the table, then returns -1 without searching.
            if (fontKey == null)
            {
                return -1;
            }
            font = new CT_font();
            font.fontKey = fontKey;
            no = BinarySearch(font, SearchMode.FindOnly, searchTable);
            if (no >= 0)
            {
                return ((CT_font)searchTable[no]).orgTblNo;
            }
            // Example: with four fonts and no match, the new font gets orgTblNo 4. It is appended
            // to the list, inserted in sorted order, and 4 is returned.
            font = new CT_font();
            font.fontKey = fontKey;
            font.SetParent(this, "font");
            font.KeyToTag();
            font.orgTblNo = cnt;
            this.SetModify();
            this.AddChild(font);
            this.SortedAddChild(font, searchTable);
            return cnt;
        }
        
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            CT_font f1 = (CT_font)item1;
            CT_font f2 = (CT_font)item2;
            return CT_font.Compare(f1, f2);
        }
    }
}
