/*
 * Holds the calculation chain, a list of formula cells each keyed by sheet index and cell
 * reference. Entries are parsed as CT_c2 children into mainNodeList. The first SearchCalcChain
 * call also copies them into searchTable, kept sorted by ChildCompare for binary search. Searches
 * can attach a formula cell, flag entries as deleted or append new ones. SetElementData then drops
 * flagged entries, rewrites mainNodeList in sorted order and recomputes the i attributes before
 * writing.
 */
using System.Collections.Generic;
using System.Xml;

namespace JalvoRia.Xlsx
{

    /// <summary>
    /// Root element of the calculation chain part.
    /// </summary>
    /// <remarks>
    /// Tag name：calcChain, Parent：uri="http://schemas.openxmlformats.org/spreadsheetml/2006/main"
    /// </remarks>
    ///<example>
    ///<code>
    ///   &lt;?xml version="1.0" encoding="UTF-8"?&gt;
    ///   &lt;calcChain xmlns="http://schemas.openxmlformats.org/spreadsheetml/2006/main"&gt;
    ///   &lt;c r="D5" i="1" /&gt;
    ///   &lt;/calcChain&gt;
    /// </code>
    /// </example>
    internal class CT_calcChain : XlsxBase
    {
        //属性群
        internal bool sorted;
        /// <summary>
        /// Set false when searchTable is built, and true once SetElementData has written the
        /// entries back in sorted order.
        /// </summary>
        internal bool updated;

        /// <summary>
        /// Sorted view of the same CT_c2 objects held in mainNodeList; it stays empty until
        /// SearchCalcChain first runs.
        /// </summary>
        internal List<XlsxBase> searchTable = new List<XlsxBase>();

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_calcChain()
        {
        }


        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_calcChain(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// ドキュメントが破棄される場合
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (false == this.disposed)
            {
                if (disposing)
                {
                    //Remove all
                    this.searchTable.Clear();
                    this.searchTable = null;
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// xlsx文書
        /// </summary>
        /// <param name="reader">XmlReaderのオブジェクト</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            int cntAttr, iAttr;
            if (reader.HasAttributes)
            {
                cntAttr = reader.AttributeCount;
                for (iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                reader.MoveToElement();
            }

            //内容のチェック
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "c":
                            GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_c2>(reader);
                            break;
                        default://上記以外
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }

            return true;
        }



        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            int cnt = GetMainChildCount();
            int i;
            for (i = 0; i < cnt; i++)
            {
                // Removes entries flagged by SearchCalcChain. i and cnt step back so that the
                // element shifted into the freed slot is checked too.
                if (((CT_c2)mainNodeList[i]).deleted)
                {
                    mainNodeList.RemoveAt(i);
                    i--;
                    cnt--;
                }
            }
            // Reorders only when searchTable was built. It then has to hold exactly the cnt
            // remaining entries, since deletions and additions are applied to both lists.
            if (0 < this.searchTable.Count)
            {
                int nextseq = 0;
                for (i = 0; i < cnt; i++)
                {
                    CT_c2 c = (CT_c2)this.searchTable[i];
                    this.mainNodeList[i] = c;

                    bool iattron = null != c.i;
                    // The i attribute gets a value only where the sheet changes from the previous
                    // entry, because on load an entry without i inherits the previous sheet. For
                    // sorted sheets 1, 1, 2 the values become 1, empty and 2.
                    if (nextseq != c.internali)
                    {
                        if (null == c.i)
                        {
                            c.i = new XlsxBaseAttr();
                        }
                        c.i.value = c.internali.ToString();
                        if (false == iattron)
                        {
                            c.LearnAttribute("i", null, c.i, false, -1);
                        }
                    }
                    else
                    {
                        if (iattron)
                        {
                            c.i.value = "";
                        }
                    }
                    nextseq = c.internali;

                    if (XlsxBaseAttr.IsValid(c.s))
                    {
                        c.s.value = "";
                    }
                }
                this.updated = true;
            }
            return SetDefaultElementData(entry, xml, namespaceURI);

        }

        internal int SearchCalcChain(int sx, int sy, int sheetIndex, bool deleteMode, CT_c entryCell)
        {
            int cnt = GetMainChildCount();

            if (false == this.sorted)//未ソート
            {
                // Builds the sorted table once, and each entry keeps its mainNodeList position in
                // orgTblNo. An entry with no i (internali 0) takes the sheet of the last entry
                // that had one, so i values 1, none, none, 2 become 1, 1, 1, 2. Entries before the
                // first i stay 0.
                int iseq = 0;
                for (int i = 0; i < cnt; i++)
                {
                    CT_c2 nc = (CT_c2)mainNodeList[i];
                    nc.orgTblNo = i;
                    if (0 != nc.internali)
                    {
                        iseq = nc.internali;
                    }
                    nc.internali = iseq;
                    base.SortedAddChild(nc, this.searchTable);
                }
                this.sorted = true;
                this.updated = false;
            }

            // A sheet index below 1 returns -1 without searching or adding, but only after the
            // sorted table exists.
            if (sheetIndex < 1)
            {
                return -1;
            }

            CT_c2 ctc = new CT_c2();
            ctc.rx = sx;
            ctc.ry = sy;
            ctc.internali = sheetIndex;
            int targetIndex = base.BinarySearch(ctc, SearchMode.FindOnly, this.searchTable);
            if (0 <= targetIndex)//見つかった
            {
                // In delete mode, each match is flagged, given orgTblNo -1 and removed from
                // searchTable, and the search repeats until no match is left, so -1 is returned.
                // Otherwise entryCell is attached and the match's orgTblNo is returned. Flagged
                // entries stay in mainNodeList until SetElementData, so positions handed out
                // earlier remain valid.
                for (int i = 0; i < cnt; i++)
                {
                    CT_c2 ctc2 = (CT_c2)this.searchTable[targetIndex];
                    if (deleteMode)
                    {
                        ctc2.deleted = true;
                        ctc2.orgTblNo = -1;
                        this.searchTable.RemoveAt(targetIndex);
                        SetModify();
                    }
                    targetIndex = base.BinarySearch(ctc, SearchMode.FindOnly, this.searchTable);
                    if (false == deleteMode || 0 > targetIndex)
                    {
                        if (null != entryCell)
                        {
                            ctc2.formulaCell = entryCell;
                        }
                        return ctc2.orgTblNo;//戻る;
                    }
                }
            }

            // With no match, a new entry gets r built from the coordinates and i from sheetIndex.
            // It is appended to mainNodeList at position cnt, inserted into searchTable in sorted
            // order, and cnt is returned.
            ctc = new CT_c2();
            ctc.r = new XlsxBaseAttr();
            ctc.i = new XlsxBaseAttr();
            ctc.SetParent(this, "c");
            ctc.rx = sx;
            ctc.ry = sy;
            ctc.internali = sheetIndex;
            ctc.r.value = new XlsxShared.Cells(ctc.rx, ctc.ry).GetName();
            ctc.i.value = sheetIndex.ToString();
            ctc.orgTblNo = cnt;
            ctc.LearnAttribute("r", null, ctc.r, false, -1);
            ctc.LearnAttribute("i", null, ctc.i, false, -1);
            if (null != entryCell)
            {
                ctc.formulaCell = entryCell;
            }
            SetModify();

            AddChild(ctc, -1, null);
            SortedAddChild(ctc, this.searchTable);

            return cnt;
        }
        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            //親クラスを無視して子クラスにキャスト
            CT_c2 ctc1 = (CT_c2)item1;
            CT_c2 ctc2 = (CT_c2)item2;

            // Orders by sheet, then ry, then rx. For two sheet-1 entries with equal ry and rx of 4
            // and 2 the result is 4 - 2 = 2, so the second sorts first.
            int ret = ctc1.internali - ctc2.internali;
            if (0 != ret)
            {
                return ret;
            }

            ret = ctc1.ry - ctc2.ry;
            if (0 != ret)
            {
                return ret;
            }

            return ctc1.rx - ctc2.rx;
        }

    }   // internal class CT_calcChain : XlsxBase

}
