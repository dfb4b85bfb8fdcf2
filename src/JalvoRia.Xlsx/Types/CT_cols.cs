/*
 * Keeps a worksheet's column definitions, where each col child covers a 0-based range
 * internalMin..internalMax that is mirrored in its 1-based min and max attributes. Reading fills
 * the list from XML. CreateColumn, ColumnInsert and ColumnDelete first cut any col at the edges of
 * the range they touch with SplitColumn, so each col lies wholly inside or wholly outside that
 * range. They then add, change, remove or shift whole cols and write both range forms through
 * SetColumnRange. New cols go in with SortedAddChild, and ChildCompare orders cols by their first
 * column.
 */
using System;
using System.Globalization;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Column information (cols) : ECMA-376 Part 1 18.3.1.17
    /// mainNodeList の col は min の昇順で、範囲は重ならない。
    /// </summary>
    internal class CT_cols : XlsxBase
    {
        public CT_cols()
        {
            Init();
        }

        public CT_cols(XmlReader reader, XlsxBase parent)
        {
            Init();
            SetParent(parent);
            GetElementData(reader);
        }

        private void Init()
        {
            // col が無くなったら cols 要素ごと出力しない
            baseExtendFlags |= BASEFLAG_NoExportByCountZero;
        }

        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            // Attributes are read first, then MoveToElement returns the reader to the element so
            // that IsEmptyElement below is tested on the element and not on its last attribute.
            if (reader.HasAttributes)
            {
                int attcnt = reader.AttributeCount;
                for (int i = 0; i < attcnt; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value);
                }
                reader.MoveToElement();
            }
            // An empty cols element has no children; reading on would consume the nodes that
            // follow it.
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
                        case "col":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_col>(reader);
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
        /// 指定した列を含む col を返す
        /// </summary>
        /// <param name="rx">列番号(0始まり)</param>
        /// <returns>col。定義が無ければ null</returns>
        internal CT_col SelectColumn(int rx)
        {
            // Linear scan that stops at the first col whose range contains rx; because ranges do
            // not overlap, at most one can match.
            int count = GetMainChildCount();
            for (int i = 0; i < count; i++)
            {
                CT_col col = (CT_col)mainNodeList[i];
                if (col.internalMin <= rx && rx <= col.internalMax)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// columnKey の min～max の列に幅・スタイルを設定する。
        /// 既に定義された列はその情報に columnKey で指定された値(0以上)だけを上書きし、
        /// 定義の無い列には新しい col を作る。deleteThisData のときは範囲の定義を削除する。
        /// </summary>
        /// <param name="columnKey">列情報</param>
        /// <returns>min の列の col。削除したとき・範囲が不正なときは null</returns>
        internal CT_col CreateColumn(ColumnKey columnKey)
        {
            int min = columnKey.min;
            int max = columnKey.max;
            if (min < 0 || max < min || max > XlsxShared.XLSX_MAX_COLUMN)
            {
                return null;
            }
            // Splitting at min and at max+1 cuts any col that crosses an edge. For example, a col
            // 1..9 with min=4, max=6 becomes 1..3, 4..6 and 7..9, so only 4..6 is changed or
            // removed.
            SplitColumn(min);
            SplitColumn(max + 1);
            if (columnKey.deleteThisData)
            {
                RemoveColumn(min, max);
                SetModify();
                return null;
            }

            CT_col first = null;
            int x = min;
            // Walks the range one col at a time. For example, with an existing col 3..5 and a
            // request for 2..7: x=2 has no col and the next col starts at 3, so a new col 2..2 is
            // made; x=3 updates 3..5 and jumps to 6; x=6 finds nothing up to 7, so a new col 6..7
            // is made.
            while (x <= max)
            {
                CT_col col = SelectColumn(x);
                if (col == null)
                {
                    // 次に定義されている列の手前までを新しい col にする
                    int end = max;
                    int count = GetMainChildCount();
                    for (int i = 0; i < count; i++)
                    {
                        CT_col next = (CT_col)mainNodeList[i];
                        if (next.internalMin > x && next.internalMin <= end)
                        {
                            end = next.internalMin - 1;
                        }
                    }
                    col = new CT_col();
                    col.SetParent(this, "col");
                    SetColumnRange(col, x, end);
                    SortedAddChild(col);
                }
                // A negative width or style in columnKey leaves that value of existing cols as it
                // was.
                if (columnKey.width >= 0)
                {
                    if (col.width == null)
                    {
                        col.width = new XlsxBaseAttr();
                        col.LearnAttribute("width", null, col.width);
                    }
                    // The invariant culture writes the number the same way on every system.
                    col.width.value = columnKey.width.ToString(CultureInfo.InvariantCulture);
                    if (col.customWidth == null)
                    {
                        col.customWidth = new XlsxBaseAttr();
                        col.LearnAttribute("customWidth", null, col.customWidth);
                    }
                    // customWidth is set together with width to mark the width as set explicitly.
                    col.customWidth.value = "1";
                }
                if (columnKey.style >= 0)
                {
                    if (col.style == null)
                    {
                        col.style = new XlsxBaseAttr();
                        col.LearnAttribute("style", null, col.style);
                    }
                    col.style.value = columnKey.style.ToString();
                }
                col.SetModify();
                if (first == null)
                {
                    first = col;
                }
                // Stepping past the whole col is safe because the earlier splits keep every col
                // that was found inside min..max.
                x = col.internalMax + 1;
            }
            return first;
        }

        /// <summary>
        /// rx の前に count 列挿入する(rx 以降の列定義を右にずらす。最終列を越えた定義は消す)
        /// </summary>
        internal bool ColumnInsert(int rx, int count)
        {
            SplitColumn(rx);
            // Iterates backwards so that RemoveChild(i) does not shift items that have not been
            // visited yet. Every shifted col moves by the same count, so the ascending order is
            // kept.
            for (int i = GetMainChildCount() - 1; i >= 0; i--)
            {
                CT_col col = (CT_col)mainNodeList[i];
                if (col.internalMin < rx)
                {
                    continue;
                }
                // A col whose start would pass the last column is dropped. One that only runs past
                // the end is cut at XlsxShared.XLSX_MAX_COLUMN.
                if (col.internalMin + count > XlsxShared.XLSX_MAX_COLUMN)
                {
                    RemoveChild(i);
                    continue;
                }
                SetColumnRange(col, col.internalMin + count, Math.Min(col.internalMax + count, XlsxShared.XLSX_MAX_COLUMN));
            }
            SetModify();
            return true;
        }

        /// <summary>
        /// rx から count 列の定義を削除する。condense のときは後ろの列定義を左に詰める
        /// </summary>
        internal bool ColumnDelete(int rx, int count, bool condense)
        {
            // For example, with rx=2 and count=3, ex is 4; a col 1..6 is split into 1..1, 2..4 and
            // 5..6, then 2..4 is removed, and with condense 5..6 becomes 2..4. The 1..1 part stays
            // as a separate col.
            int ex = rx + count - 1;
            SplitColumn(rx);
            SplitColumn(ex + 1);
            RemoveColumn(rx, ex);
            if (condense)
            {
                int colCount = GetMainChildCount();
                for (int i = 0; i < colCount; i++)
                {
                    CT_col col = (CT_col)mainNodeList[i];
                    if (col.internalMin > ex)
                    {
                        SetColumnRange(col, col.internalMin - count, col.internalMax - count);
                    }
                }
            }
            SetModify();
            return true;
        }

        /// <summary>
        /// x 列をまたぐ col を x の手前と x 以降の2つに分ける
        /// </summary>
        private void SplitColumn(int x)
        {
            CT_col col = SelectColumn(x);
            // Nothing to do when no col covers x or a col already starts at x. Calling with x one
            // past the last column simply finds no col.
            if (col == null || col.internalMin == x)
            {
                return;
            }
            // The copy keeps the attributes of the original, so both halves keep the same width
            // and style.
            CT_col right = new CT_col();
            right.Copy(col);
            SetColumnRange(right, x, col.internalMax);
            SetColumnRange(col, col.internalMin, x - 1);
            SortedAddChild(right);
        }

        /// <summary>
        /// min～max に収まる col を削除する
        /// </summary>
        private void RemoveColumn(int min, int max)
        {
            for (int i = GetMainChildCount() - 1; i >= 0; i--)
            {
                CT_col col = (CT_col)mainNodeList[i];
                if (col.internalMin >= min && col.internalMax <= max)
                {
                    RemoveChild(i);
                }
            }
        }

        /// <summary>
        /// col の範囲(0始まり)を設定し、min/max 属性(1始まり)に反映する
        /// </summary>
        private static void SetColumnRange(CT_col col, int min, int max)
        {
            col.internalMin = min;
            col.internalMax = max;
            if (col.min == null)
            {
                col.min = new XlsxBaseAttr();
                col.LearnAttribute("min", null, col.min);
            }
            // Converts to 1-based numbers, so internal column 0 is written as "1".
            col.min.value = (min + 1).ToString();
            if (col.max == null)
            {
                col.max = new XlsxBaseAttr();
                col.LearnAttribute("max", null, col.max);
            }
            col.max.value = (max + 1).ToString();
            col.SetModify();
        }

        internal override int ChildCompare(XlsxBase item1, XlsxBase item2)
        {
            // Comparing by first column alone is enough because ranges do not overlap; a negative
            // result places item1 first.
            return ((CT_col)item1).internalMin - ((CT_col)item2).internalMin;
        }
    }
}
