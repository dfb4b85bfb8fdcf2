/*
 * Holds a sheet's list of merged ranges. SetMergeCell validates a range with Excel2007AreaCheck
 * and may remove existing merges that intersect it. It then appends a new CT_mergeCell whose ref
 * text and coordinates are built from the same numbers. ChangeAddress shifts every merge through
 * FormulaCtrl.ChangeAddressXYW. SetElementData writes nothing itself and only refreshes count from
 * the child count when the list is marked modified.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Merged cells (mergeCells) : ECMA-376 Part 1 18.3.1.55
    /// </summary>
    internal class CT_mergeCells : XlsxBase
    {
        internal XlsxBaseAttr count;

        public CT_mergeCells()
        {
            Init();
        }

        public CT_mergeCells(XmlReader reader, XlsxBase parent)
        {
            Init();
            SetParent(parent);
            GetElementData(reader);
        }

        private void Init()
        {
            // mergeCell が無くなったら mergeCells 要素ごと出力しない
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
                        case "mergeCell":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_mergeCell>(reader);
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
        /// 出力前に count を更新する(要素の出力は worksheet がまとめて行う)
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
                // Example: after two merges are read and SetMergeCell adds one more, count becomes
                // "3".
                this.count.value = GetMainChildCount().ToString();
            }
            return true;
        }

        /// <summary>
        /// 結合セルを設定または解除する
        /// </summary>
        /// <param name="sx">開始X座標</param>
        /// <param name="sy">開始Y座標</param>
        /// <param name="ex">終了X座標</param>
        /// <param name="ey">終了Y座標</param>
        /// <param name="deleteThisData">true=範囲に掛かる結合を解除する、false=範囲を結合する</param>
        /// <param name="mergeCellAreaCheckMode">true=結合する範囲に掛かる既存の結合を外してから結合する</param>
        /// <returns>true正常終了、false範囲が不正</returns>
        internal bool SetMergeCell(int sx, int sy, int ex, int ey, bool deleteThisData, bool mergeCellAreaCheckMode)
        {
            // The area check receives the corners by ref, so the values used below are the ones it
            // leaves. On failure nothing is removed or added.
            if (!XlsxShared.Excel2007AreaCheck(ref sx, ref sy, ref ex, ref ey))
            {
                return false;
            }
            if (deleteThisData || mergeCellAreaCheckMode)
            {
                // Going from the last child down keeps the indices of unchecked merges valid as
                // intersecting ones are removed.
                for (int i = GetMainChildCount() - 1; i >= 0; i--)
                {
                    CT_mergeCell mergeCell = (CT_mergeCell)mainNodeList[i];
                    if (XlsxShared.IntersectRect(sx, sy, ex, ey, mergeCell.rsx, mergeCell.rsy, mergeCell.rex, mergeCell.rey))
                    {
                        RemoveChild(i);
                    }
                }
            }
            // When neither flag is set, existing merges are not examined before this range is
            // appended.
            if (!deleteThisData)
            {
                // Example: if the area check accepts it unchanged, SetMergeCell(1, 1, 2, 3, false,
                // true) first removes any merge crossing the area from (1,1) to (2,3). It then
                // appends a merge with rsx 1, rsy 1, rex 2 and rey 3, plus the ref text
                // SetRefAddress builds from those numbers.
                CT_mergeCell mergeCell = new CT_mergeCell();
                mergeCell.SetParent(this, "mergeCell");
                mergeCell.rsx = sx;
                mergeCell.rsy = sy;
                mergeCell.rex = ex;
                mergeCell.rey = ey;
                mergeCell.reference = new XlsxBaseAttr();
                mergeCell.reference.value = XlsxShared.SetRefAddress(sx, sy, ex, ey);
                mergeCell.LearnAttribute("ref", null, mergeCell.reference);
                // AddChild appends, so merges stay in the order they were set rather than sorted.
                AddChild(mergeCell);
            }
            // The list is marked modified even when a delete found nothing to remove.
            SetModify();
            return true;
        }

        /// <summary>
        /// 行・列の挿入・削除に合わせて結合範囲をずらす。範囲が全て削除された結合は消す。
        /// </summary>
        internal bool ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount)
        {
            for (int i = GetMainChildCount() - 1; i >= 0; i--)
            {
                CT_mergeCell mergeCell = (CT_mergeCell)mainNodeList[i];
                if (!XlsxBaseAttr.IsValid(mergeCell.reference))
                {
                    continue;
                }
                // Working on copies means the stored coordinates change only when the call reports
                // a change.
                int sx = mergeCell.rsx;
                int sy = mergeCell.rsy;
                int ex = mergeCell.rex;
                int ey = mergeCell.rey;
                int ret = FormulaCtrl.ChangeAddressXYW(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount,
                    ref sx, ref sy, 3, ref ex, ref ey, 3, false);
                // A result of 2 drops the merge and marks the list. Any other nonzero result
                // stores the new corners and rebuilds the ref text from them, keeping text and
                // numbers in step.
                if (ret == 2)
                {
                    RemoveChild(i);
                    SetModify();
                }
                else if (ret != 0)
                {
                    mergeCell.rsx = sx;
                    mergeCell.rsy = sy;
                    mergeCell.rex = ex;
                    mergeCell.rey = ey;
                    mergeCell.reference.value = XlsxShared.SetRefAddress(sx, sy, ex, ey);
                    mergeCell.SetModify();
                }
            }
            return true;
        }
    }
}
