/*
 * Reads one mergeCell element and turns its ref range text into four zero-based coordinates with
 * XlsxShared.A1toXYW. The attribute and the numbers are kept side by side so the merge list can
 * test and update them.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Merged cell (mergeCell) : ECMA-376 Part 1 18.3.1.54
    /// </summary>
    internal class CT_mergeCell : XlsxBase
    {
        internal XlsxBaseAttr reference;

        /// <summary>結合範囲(0始まり)</summary>
        internal int rsx = -1;
        internal int rsy = -1;
        internal int rex = -1;
        internal int rey = -1;

        public CT_mergeCell()
        {
        }

        public CT_mergeCell(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                        case "ref":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // Without a usable ref the coordinates stay at -1. The two relative flags from the
            // conversion are discarded.
            if (XlsxBaseAttr.IsValid(reference))
            {
                int sRelativFlg = 0, eRelativFlg = 0;
                XlsxShared.A1toXYW(reference.value, ref rsx, ref rsy, ref rex, ref rey, ref sRelativFlg, ref eRelativFlg);
            }
            // The coordinates are set before this return, so a self-closing mergeCell still gets
            // them.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            // Child elements are not interpreted; each one is passed to AppendDefaultNodeList
            // until this element's end.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    AppendDefaultNodeList(reader);
                }
            }
            return true;
        }
    }
}
