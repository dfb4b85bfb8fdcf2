/*
 * Parses a dxf element, storing its alignment, border, fill, font, numFmt and protection children
 * in typed fields and handing any other child to AppendDefaultNodeList. The typed fields are set
 * only during parsing, and Dispose drops them again.
 */
using System.Xml;
namespace JalvoRia.Xlsx
{
/// <summary>
/// セルのスタイル用基本プロパティ。
/// </summary>

    internal class CT_dxf : XlsxBase
    {
        internal CT_alignment alignment;
        internal CT_border border;
        internal CT_fill fill;
        internal CT_font font;
        internal CT_numFmt numFmt;
        internal CT_protection protection;

        public CT_dxf()
        {
        }

        public CT_dxf(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// Only the first managed disposal clears the child references, while base.Dispose runs on
        /// every call so the base class can do its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    alignment = null;
                    border = null;
                    fill = null;
                    font = null;
                    numFmt = null;
                    protection = null;
                }
            }
            base.Dispose(disposing);
        }

        //全ての要素データの取り込み
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            // A self-closing dxf has no children. Reading on would run into the nodes that follow
            // it in the parent.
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
                    // Child names are matched case-sensitively, so a child whose name differs even
                    // by case goes to the default list.
                    switch (reader.Name)
                    {
                        case "alignment":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_alignment>(ref alignment, reader);
                            break;
                        case "border":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_border>(ref border, reader);
                            break;
                        case "fill":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_fill>(ref fill, reader);
                            break;
                        case "font":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_font>(ref font, reader);
                            break;
                        case "numFmt":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_numFmt>(ref numFmt, reader);
                            break;
                        case "protection":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_protection>(ref protection, reader);
                            break;
                        default:
                            AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }
    }
}
