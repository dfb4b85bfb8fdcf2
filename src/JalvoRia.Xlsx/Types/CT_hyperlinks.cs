/*
 * Holds a sheet's hyperlinks element, and reading builds one CT_hyperlink per hyperlink child.
 * When rows or columns move, ChangeAddress passes each link's ref text to
 * FormulaCtrl.ChangeAddressRef, which edits it in place, and acts on the result that call returns.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Hyperlinks (hyperlinks) : ECMA-376 Part 1 18.3.1.48
    /// </summary>
    internal class CT_hyperlinks : XlsxBase
    {
        public CT_hyperlinks()
        {
            Init();
        }

        public CT_hyperlinks(XmlReader reader, XlsxBase parent)
        {
            Init();
            SetParent(parent);
            GetElementData(reader);
        }

        private void Init()
        {
            // hyperlink が無くなったら hyperlinks 要素ごと出力しない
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
                    // No attribute of hyperlinks itself is interpreted; all of them go to
                    // LearnAttribute.
                    LearnAttribute(reader.Name, reader.Value);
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
                        case "hyperlink":
                            this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_hyperlink>(reader);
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
        /// 行・列の挿入・削除に合わせてリンクのセル範囲をずらす。範囲が全て削除されたリンクは消す。
        /// </summary>
        internal bool ChangeAddress(int baseX, int baseY, int deleteXCount, int deleteYCount, int moveXCount, int moveYCount)
        {
            // Walking from the last child down keeps the indices of unvisited links valid when
            // RemoveChild drops one.
            for (int i = GetMainChildCount() - 1; i >= 0; i--)
            {
                CT_hyperlink hyperlink = (CT_hyperlink)mainNodeList[i];
                // Links without a usable ref are left untouched.
                if (!XlsxBaseAttr.IsValid(hyperlink.reference))
                {
                    continue;
                }
                // The reference value is passed by ref, so the new range text lands directly in
                // the link's attribute.
                int ret = FormulaCtrl.ChangeAddressRef(baseX, baseY, deleteXCount, deleteYCount, moveXCount, moveYCount, ref hyperlink.reference.value);
                // A result of 2 removes the link and marks the list modified. Any other nonzero
                // result marks only that link, and 0 leaves everything as is.
                if (ret == 2)
                {
                    RemoveChild(i);
                    SetModify();
                }
                else if (ret != 0)
                {
                    hyperlink.SetModify();
                }
            }
            return true;
        }
    }
}
