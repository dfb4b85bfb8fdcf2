/*
 * Holds one page-break list, either row breaks or column breaks as rowBreakMode selects, and keeps
 * its brk children sorted by internalId. Reading hands each brk child to CT_brk. SetBreak inserts
 * or removes a single break through BinarySearch, SortedAddChild and RemoveChild, then marks the
 * list modified. SetElementData then rewrites count and manualBreakCount from the child count
 * without writing the element itself. Both constructors call Init, so every instance carries the
 * count-zero flag.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Page breaks (colBreaks / rowBreaks) : ECMA-376 Part 1 18.3.1.14, 18.3.1.74
    /// </summary>
    internal class CT_colBreaks : XlsxBase
    {
        internal XlsxBaseAttr count;
        internal XlsxBaseAttr manualBreakCount;

        /// <summary>true=rowBreaks(行の改ページ)、false=colBreaks(列の改ページ)</summary>
        internal bool rowBreakMode = false;

        public CT_colBreaks()
        {
            Init();
        }

        public CT_colBreaks(XmlReader reader, XlsxBase parent)
        {
            Init();
            SetParent(parent);
            GetElementData(reader);
        }

        private void Init()
        {
            // brk が無ければ要素ごと出力しない
            baseExtendFlags |= BASEFLAG_NoExportByCountZero;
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
                        case "manualBreakCount":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref manualBreakCount, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
            {
                return true;
            }
            // The loop ends at the first EndElement it meets, so each child handler must read its
            // child through to that child's own end.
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
                        case "brk":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_brk>(reader);
                            break;
                        default:
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 出力前に count と manualBreakCount を更新する(要素の出力は worksheet がまとめて行う)
        /// </summary>
        internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {
            if (this.modify)
            {
                if (this.count == null)
                {
                    this.count = new XlsxBaseAttr();
                    LearnAttribute("count", null, this.count);
                }
                if (this.manualBreakCount == null)
                {
                    this.manualBreakCount = new XlsxBaseAttr();
                    LearnAttribute("manualBreakCount", null, this.manualBreakCount);
                }
                // Both counts come from the live child count, and manualBreakCount simply copies
                // count. For example, three breaks give count="3" and manualBreakCount="3",
                // whatever man values the breaks had when read.
                this.count.value = GetMainChildCount().ToString();
                this.manualBreakCount.value = this.count.value;
            }
            return true;
        }

        /// <summary>
        /// 指定した行(列)の前に改ページを入れる、または外す
        /// </summary>
        /// <param name="id">行(列)番号。この行(列)から次のページになる</param>
        /// <param name="deleteThisData">true=改ページを外す、false=改ページを入れる</param>
        /// <returns>0=正常終了(既にあった・元々無かった・先頭の行(列)で何もしなかった時も0)</returns>
        internal int SetBreak(int id, bool deleteThisData)
        {
            // Both 0 and negative ids fall in this branch, so this method never adds a brk with an
            // id below 1.
            if (id <= 0)
            {
                return 0;
            }
            // This search object carries only internalId, which is all ChildCompare reads, so it
            // can be searched for before it has a parent or attributes.
            CT_brk brk = new CT_brk();
            brk.internalId = id;
            int no = BinarySearch(brk, SearchMode.FindOnly, null);
            if (deleteThisData)
            {
                if (no >= 0)
                {
                    RemoveChild(no);
                    SetModify();
                }
                return 0;
            }
            // Adding an id that is already present changes nothing and does not mark the list
            // modified.
            if (no >= 0)
            {
                return 0;
            }
            // Example: SetBreak(5, false) on a row-break list with no break at 5 builds a brk with
            // id "5", max "16383" and man "1". It inserts the brk in id order and marks the list,
            // so the next SetElementData refreshes both counts.
            brk.SetParent(this, "brk");
            brk.id = new XlsxBaseAttr();
            brk.id.value = id.ToString();
            brk.LearnAttribute("id", null, brk.id);
            // 行の改ページは全列(16383)まで、列の改ページは全行(1048575)まで
            brk.LearnAttribute("max", rowBreakMode ? "16383" : "1048575");
            brk.LearnAttribute("man", "1");
            SortedAddChild(brk);
            SetModify();
            return 0;
        }

        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            // Orders breaks by ascending internalId. For example, ids 3 and 7 give -4, so 3 sorts
            // first; both BinarySearch and SortedAddChild rely on this order.
            return ((CT_brk)item1).internalId - ((CT_brk)item2).internalId;
        }
    }
}
