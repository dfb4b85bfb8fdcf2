/*
 * Models the shared string table. CT_sst parses the si items, keeps the count attributes, and maps
 * a string to its table index, adding an entry when the string is missing. Lookup takes one of two
 * paths. When sst.isValid is set, a sorted dictionary of XlsxStr keys is filled from the parsed
 * items and new strings get only dictionary entries with fresh indices, which SetMainNodeList
 * later puts in index order. Otherwise a list of indices, kept sorted by text length and then
 * text, is binary searched, and a miss appends a new CT_si child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary> CT_si </summary>
    internal class XlsxStr
    {
        /// <summary>
        /// Text used as the lookup key.
        /// </summary>
        internal string s;
        /// <summary>
        /// Table index; UInt32.MaxValue marks a search key whose index must not take part in
        /// comparison.
        /// </summary>
        internal uint orgTblNo;
        /// <summary>
        /// Set to 1 for an item whose text is empty and that contains an r run.
        /// </summary>
        internal Byte r;
    }
    /// <summary> CT_sst.sortedDictionary</summary>
    internal class CS_sst : SortArray<XlsxStr>
    {
        /// <summary>
        /// When true, CT_sst.SearchStringNo uses the dictionary lookup instead of the binary search
        /// over CT_sst children.
        /// </summary>
        internal bool isValid = false;
        internal List<XlsxStr> mainNodeList = null;
        /// <summary>
        /// Key to index. XlsxStrComparer breaks ties on equal text by index, so equal texts at
        /// different indices can exist side by side.
        /// </summary>
        internal SortedDictionary<XlsxStr, int> sortedDictionary = null;
        /// <summary>
        /// Reverse map from index to key, filled in step with sortedDictionary.
        /// </summary>
        internal SortedDictionary<int, XlsxStr> sortedIndexDictionary = null;

        /// <summary> Constructor </summary>
        public CS_sst()
            : base()
        {
            sortedDictionary = new SortedDictionary<XlsxStr, int>(new XlsxStrComparer());
            sortedIndexDictionary = new SortedDictionary<int, XlsxStr>();
            mainNodeList = new List<XlsxStr>(16384);
        }

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    sortedDictionary.Clear();
                    sortedDictionary = null;

                    sortedIndexDictionary.Clear();
                    sortedIndexDictionary = null;

                    mainNodeList.Clear();
                    mainNodeList = null;
                }
            }
            base.Dispose(disposing);
        }

        internal int SearchNo(XlsxStr s)
        {
            // A null key returns -1 without touching either dictionary.
            if (s == null) return -1;
            int index = sortedDictionary.Count;
            if (sortedDictionary.ContainsKey(s))
            {
                return sortedDictionary[s];
            }
            // A miss takes the next free index, which equals the current count, writes it into the
            // key and records it in both maps. Example: with 3 entries, a new string gets index 3.
            index = sortedDictionary.Count;
            s.orgTblNo = (uint)index;
            sortedDictionary.Add(s, index);
            sortedIndexDictionary.Add(index, s);
            return index;
        }

        /// <summary>
        /// Appends every key to mainNodeList and then sorts the list by orgTblNo, turning text
        /// order into table order.
        /// </summary>
        internal void SetMainNodeList()
        {
            foreach (KeyValuePair<XlsxStr, int> pair in sortedDictionary)
            {
                mainNodeList.Add(pair.Key);
            }
            mainNodeList.Sort(new XlsxStrIndexComparer());
        }
    }

    /// <summary> XlsxStr Comparer </summary>
    internal class XlsxStrComparer : IComparer<XlsxStr>
    {
        /// <summary> XlsxStr Comparer</summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public int Compare(XlsxStr item1, XlsxStr item2)
        {
            // When item2 has r == 1 the result is 1 regardless of text, so a comparison with such
            // an item in the second position never returns 0.
            if (item2.r == 1) return 1;
            int num = string.Compare(item1.s, item2.s, StringComparison.Ordinal);
            if (num != 0) return num;
            // Equal text is tie-broken by index only when neither index is UInt32.MaxValue, so a
            // search key with that index matches any entry with the same text.
            if ((item1.orgTblNo != UInt32.MaxValue) && (item2.orgTblNo != UInt32.MaxValue))
                return (int)(item1.orgTblNo - item2.orgTblNo);
            return num;
        }
    }
    /// <summary> XlsxStr Comparer </summary>
    internal class XlsxStrIndexComparer : IComparer<XlsxStr>
    {
        /// <summary> XlsxStr Comparer</summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public int Compare(XlsxStr item1, XlsxStr item2)
        {
            // Orders by index alone, using the same wrap-and-cast subtraction.
            return (int)(item1.orgTblNo - item2.orgTblNo);
        }
    }

    /// <summary> CT_sst </summary>
    internal class CT_sst : XlsxBase
    {
        internal XlsxBaseAttr count;
        internal XlsxBaseAttr uniqueCount;
        /// <summary>
        /// count minus uniqueCount as read from the file, never below 0; SetElementData adds it
        /// back on top of the new unique count.
        /// </summary>
        internal int uniqueCount_difference;
        /// <summary>
        /// Indices into mainNodeList ordered by CT_si_Comparer; used only by BinarySearch.
        /// </summary>
        internal List<int> sortedIndex = new List<int>();
        internal CS_sst sst = new CS_sst();

        /// <summary> Constructor </summary>
        public CT_sst()
        {
        }

        /// <summary> Constructor </summary>
        public CT_sst(XmlReader reader, XlsxBase parent)
        {
            // Capacity is reserved before parsing fills mainNodeList.
            mainNodeList.Capacity = 1024;
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    sst.Dispose();
                    sst = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_sst loads the data from xml.</summary>
        /// <param name="reader">Xml input stream</param>
        /// <returns>result</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int count = reader.AttributeCount;
                for (int i = 0; i < count; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "count": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.count, reader); break;
                        case "uniqueCount": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.uniqueCount, reader); break;
                        default: LearnAttribute(reader.Name, reader.Value, null); break;
                    }
                }
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                // This loop does not stop at an end element; it reads until the reader has no more
                // nodes.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "si") this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_si>(reader);
                        else { AppendDefaultNodeList(reader); }
                    }
                }
            }
            else
            {
                // An empty sst element returns before the counts are read, so
                // uniqueCount_difference stays 0 and the reader is not closed.
                return true;
            }
            int n;
            n = 0;
            if (XlsxBaseAttr.IsValid(this.count))
            {
                int.TryParse(this.count.value, out n);
            }
            int m;
            m = 0;
            if (XlsxBaseAttr.IsValid(this.uniqueCount))
            {
                int.TryParse(this.uniqueCount.value, out m);
            }
            // Example: count="10" and uniqueCount="7" give 3; a missing or unparsable attribute
            // counts as 0.
            uniqueCount_difference = n - m;
            if (uniqueCount_difference < 0) uniqueCount_difference = 0;
            // The reader is closed after a non-empty table is parsed.
            reader.Close();
            return true;
        }
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // An unmodified table reports success without updating counts or writing anything.
            if (!modify) return true;
            // uniqueCount becomes the larger of the child count and the dictionary count, so it
            // covers both lookup paths. Example: 8 unique strings with a stored difference of 3
            // give uniqueCount 8 and count 11.
            int num1 = Math.Max(GetMainChildCount(), sst.sortedDictionary.Count);
            if (!XlsxBaseAttr.IsValid(this.uniqueCount))
            {
                this.uniqueCount = new XlsxBaseAttr();
            }
            this.uniqueCount.value = num1.ToString();
            if (!XlsxBaseAttr.IsValid(this.count))
            {
                this.count = new XlsxBaseAttr();
            }
            this.count.value = (num1 + uniqueCount_difference).ToString();
            // Puts the dictionary keys in index order before the element is written.
            sst.SetMainNodeList();
            return SetDefaultElementData(entry, xml, namespaceURI);
        }
        internal int SearchStringNo(string s)
        {
            int childCount = GetMainChildCount();
            XlsxStr x = null;
            if (sst.isValid)  // Exists because the source string information already exists.
            {
                // The dictionary is filled from the items only while it holds fewer entries than
                // there are items. Each key's text is vValue when the item is collapsed, otherwise
                // the t text, and otherwise "".
                if (sst.sortedDictionary.Count < childCount)
                {
                    for (int i = 0; i < childCount; i++)
                    {
                        CT_si si = (CT_si)mainNodeList[i];
                        x = new XlsxStr();
                        if (si != null)
                        {
                            if (si.vMode > 0)
                            {
                                x.s = si.vValue;
                                x.orgTblNo = (uint)i;
                            }
                            else if (si.t != null && si.t.nodeValue != null)
                            {
                                x.s = si.t.nodeValue;
                                x.orgTblNo = (uint)i;
                            }
                            else
                            {
                                x.s = "";
                                x.orgTblNo = (uint)i;
                            }
                        }
                        // Empty text together with an r run in the delete table sets r = 1, which
                        // XlsxStrComparer handles specially.
                        if (String.IsNullOrEmpty(x.s)) 
                        {
                            if (si.deleteTable != null)
                            {
                                int count = si.deleteTable.deleteList.Count;
                                if (count > 0)
                                {
                                    for (int j = 0; j < count; j++)
                                    {
                                        if (string.Compare(si.deleteTable.deleteList[j].nodeName, "r", false) == 0)
                                        { 
                                            x.r = 1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // An entry is added only when the comparer finds no equal key; the item's
                        // index is both the stored value and the key's orgTblNo.
                        if (!sst.sortedDictionary.ContainsKey(x)) {
                            sst.sortedDictionary.Add(x, i);
                            sst.sortedIndexDictionary.Add(i, x);
                        }
                    }
                }
                x = new XlsxStr();
                x.s = s;
                // UInt32.MaxValue makes the comparer match on text alone; on a miss, SearchNo
                // replaces it with the new index.
                x.orgTblNo = UInt32.MaxValue;
                return sst.SearchNo(x);
            }
            // Temporary item that only carries the search text into BinarySearch.
            CT_si p = new CT_si();
            p.t = new CT_t();
            p.t.nodeValue = s;
            int n = BinarySearch(p);
            if (n >= 0)
            {
                CT_si q = (CT_si)mainNodeList[n];
                p = null;
                return (int)q.orgTblNo;
            }
            // On a miss, the temporary item becomes a real child with t and phoneticPr attached to
            // this table.
            p.SetParent(this, "si");
            p.t = p.CreateValue(true);
            p.phoneticPr = p.CreatePhoneticPr();
            p.t.nodeValue = s;

            int length = p.t.nodeValue.Length;
            // A string that starts or ends with a character from U+0001 through U+0020 gets
            // xml:space="preserve". For an empty string, length - 1 is -1 and the check is
            // skipped.
            if ((length = length - 1) >= 0)
            {
                if ((s[0] > (Char)0 && s[0] <= (Char)0x20) || (s[length] > (Char)0 && s[length] <= (Char)0x20))
                    p.t.LearnAttribute("xml:space", "preserve", null);
            }
            // Every item added here gets fontId 2.
            p.phoneticPr.fontId.value = "2";
            // The index is the child count before AddChild runs.
            p.orgTblNo = childCount;
            AddChild(p);
            return (int)p.orgTblNo;
        }
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            CT_si x = (CT_si)item1;
            CT_si y = (CT_si)item2;
            // Items without text are ordered after those with text; text itself is compared with
            // culture-aware string.Compare.
            if (x.t == null || x.t.nodeValue == null)
            {
                return 1;
            }
            if (y.t == null || y.t.nodeValue == null)
            {
                return -1;
            }
            return string.Compare(x.t.nodeValue, y.t.nodeValue);
        }
        private int BinarySearch(CT_si si)
        {
            // The value searched for is the next index, sortedIndex.Count, and CT_si_Comparer
            // reads any index at or past mainNodeList's end as the search text. A hit returns the
            // stored mainNodeList index. A miss inserts that next index at the insertion point and
            // returns -1.
            int count = sortedIndex.Count;
            int num2 = sortedIndex.BinarySearch(count, new CT_si_Comparer(mainNodeList, si.t.nodeValue));
            if (num2 >= 0)
            {
                return sortedIndex[num2];
            }
            num2 = ~num2;
            sortedIndex.Insert(num2, count);
            return -1;
        }
    }

    /// <summary> MainNodeList comparer </summary>
    internal class CT_si_Comparer : IComparer<int>
    {
        List<XlsxBase> si;
        string text;
        internal CT_si_Comparer(List<XlsxBase> items, string s)
        {
            si = items;
            text = s;
        }
        public int Compare(int x, int y)
        {
            // Ordering is by text length first and then by CompareTo. Example: "zz" sorts before
            // "aaa" because 2 is less than 3. An index at or past the end of the list stands for
            // the search text.
            int count = si.Count;
            string value1 = text;
            string value2 = text;
            if (x < count)
            {
                CT_si x2 = (CT_si)si[x];
                // A null text counts as an empty string.
                value1 = (x2.t.nodeValue != null) ? x2.t.nodeValue : string.Empty;
            }
            if (y < count)
            {
                CT_si y2 = (CT_si)si[y];
                value2 = (y2.t.nodeValue != null) ? y2.t.nodeValue : string.Empty;
            }
            int length1 = value1.Length;
            int length2 = value2.Length;
            if (length1 != length2) return (length1 - length2);
            return value1.CompareTo(value2);
        }
    }
}
