/*
 * Parses a tableStyle element, keeping its dxfId, size and type attributes as fields and passing
 * other attributes to LearnAttribute. Every child element, whatever its name, is handed to
 * AppendDefaultNodeList, and reading stops at the first EndElement.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_tableStyle : XlsxBase
    {
        internal int orgTblNo = -1;				// ソートする前のtblNo、保存して読み込み時の順番を覚えておく

        internal XlsxBaseAttr dxfId;
        internal XlsxBaseAttr size;
        internal XlsxBaseAttr type;

        public CT_tableStyle()
        {
        }
        public CT_tableStyle(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        //全ての要素データの取り込み
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attcnt = reader.AttributeCount;
                for (int atti = 0; atti < attcnt; atti++)
                {
                    reader.MoveToAttribute(atti);
                    switch (reader.Name)
                    {
                        case "dxfId":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref dxfId, reader);
                            break;
                        case "size":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref size, reader);
                            break;
                        case "type":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref type, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // A self-closing element is not read into, because reading on would consume the nodes
            // after it. Text, whitespace and other non-element nodes inside the loop are read past
            // without being stored.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        AppendDefaultNodeList(reader, null);
                    }
                }
            }
            return true;
        }
    }
}
