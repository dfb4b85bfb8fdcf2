/*
 * Keeps the workbook's list of custom number formats, parsed from XML and written back, and finds
 * or adds entries by id or by format code. SearchNumFmtNo finds an id by a linear scan of the
 * child list. It finds a code through searchTable, a second list of the same children ordered by
 * ChildCompare, and appends a missing code to both lists. SearchNumFmtNo also marks the node
 * modified on each insert, and SetElementData then rewrites the count attribute from the child
 * count before output.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_numFmts : XlsxBase
    {
        internal XlsxBaseAttr count;

        /// <summary>
        /// Same children as the main list, ordered by formatCode for BinarySearch; each entry's
        /// orgTblNo records its position in the main list.
        /// </summary>
        internal List<XlsxBase> searchTable = new List<XlsxBase>();

        /// <summary>
        /// ユーザー定義の表示形式番号はこの次から振る(0-163 は組み込み用)
        /// </summary>
        private const int DEF_LastBuiltinNumFmtId = 163;

        public CT_numFmts()
        {
        }

        public CT_numFmts(XmlReader reader, XlsxBase parent)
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
                // Moves the reader back from the last attribute to the element, so that
                // IsEmptyElement below tests the element itself.
                reader.MoveToElement();
            }
            // A self-closing numFmts has no end tag, so reading on would consume the nodes that
            // follow it.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            while (reader.Read())
            {
                // The first EndElement reached in this loop is taken as the closing tag of
                // numFmts.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "numFmt":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_numFmt>(reader);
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
                // Creates and registers the count attribute when the source had none, so a list
                // built from scratch still writes it.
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
        /// Search for the numFmt table and return the table number.
        /// A key with numFmtId (&gt; 0) looks the id up; a key with a formatCode looks the code up
        /// and adds it with a new numFmtId at the end of the table if it was not found.
        /// </summary>
        /// <param name="numFmtKey">
        /// The search key.
        /// </param>
        /// <returns>
        /// numFmt table number (-1: not found)
        /// </returns>
        internal int SearchNumFmtNo(NumFmtKey numFmtKey)
        {
            int i;
            int cnt = GetMainChildCount();
            CT_numFmt numFmt;
            int no;

            // Fills searchTable from the main list whenever their sizes differ, such as on the
            // first search after parsing, and stores each child's main-list index in orgTblNo.
            if (cnt != searchTable.Count)
            {
                for (i = 0; i < cnt; i++)
                {
                    numFmt = (CT_numFmt)mainNodeList[i];
                    numFmt.orgTblNo = i;
                    SortedAddChild(numFmt, searchTable);
                }
            }
            if (numFmtKey == null)
            {
                return -1;
            }
            // An id above zero is matched only by scanning internalNumFmtId; if that id is absent
            // the result is -1, with no fallback to the format code.
            if (numFmtKey.numFmtId > 0)
            {
                for (i = 0; i < cnt; i++)
                {
                    if (((CT_numFmt)mainNodeList[i]).internalNumFmtId == numFmtKey.numFmtId)
                    {
                        return i;
                    }
                }
                return -1;
            }
            if (string.IsNullOrEmpty(numFmtKey.formatCode))
            {
                return -1;
            }
            // A throwaway node that carries only the caller's key is the probe for BinarySearch,
            // which compares through ChildCompare.
            numFmt = new CT_numFmt();
            numFmt.numFmtKey = numFmtKey;
            no = BinarySearch(numFmt, SearchMode.FindOnly, searchTable);
            if (no >= 0)
            {
                return ((CT_numFmt)searchTable[no]).orgTblNo;
            }
            // The new id is one past the largest id in use and never below 164: an empty list
            // gives 164, and ids 164 and 170 give 171.
            int newId = DEF_LastBuiltinNumFmtId;
            for (i = 0; i < cnt; i++)
            {
                newId = Math.Max(newId, ((CT_numFmt)mainNodeList[i]).internalNumFmtId);
            }
            newId++;
            numFmt = new CT_numFmt();
            numFmt.SetParent(this, "numFmt");
            // The id and the code are set twice, in the key used for searching and as attributes
            // written on output.
            numFmt.internalNumFmtId = newId;
            numFmt.numFmtKey.numFmtId = newId;
            numFmt.numFmtKey.formatCode = numFmtKey.formatCode;
            numFmt.numFmtId = new XlsxBaseAttr();
            numFmt.numFmtId.value = newId.ToString();
            numFmt.LearnAttribute("numFmtId", null, numFmt.numFmtId);
            numFmt.formatCode = new XlsxBaseAttr();
            numFmt.formatCode.value = numFmtKey.formatCode;
            numFmt.LearnAttribute("formatCode", null, numFmt.formatCode);
            // The new node's main-list position is the old count, which is also the value
            // returned.
            numFmt.orgTblNo = cnt;
            this.SetModify();
            this.AddChild(numFmt);
            this.SortedAddChild(numFmt, searchTable);
            return cnt;
        }

        /// <summary>
        /// Orders entries by formatCode alone, using an ordinal comparison, so two codes that
        /// differ only in case are separate entries.
        /// </summary>
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            CT_numFmt f1 = (CT_numFmt)item1;
            CT_numFmt f2 = (CT_numFmt)item2;
            return string.CompareOrdinal(f1.numFmtKey.formatCode, f2.numFmtKey.formatCode);
        }
    }
}
