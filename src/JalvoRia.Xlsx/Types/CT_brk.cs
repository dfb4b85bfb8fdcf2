/*
 * Reads one brk element of a page-break list. The id attribute is kept both as its attribute
 * object and as the integer internalId that the owning break list sorts and searches by. Other
 * attributes go to LearnAttribute and child elements go to AppendDefaultNodeList.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Page break (brk) : ECMA-376 Part 1 18.3.1.3
    /// </summary>
    internal class CT_brk : XlsxBase
    {
        /// <summary>id 属性: 改ページする行(列)番号(0始まり、この行(列)から次のページ)</summary>
        internal XlsxBaseAttr id;
        /// <summary>id の数値</summary>
        internal int internalId;

        public CT_brk()
        {
        }

        public CT_brk(XmlReader reader, XlsxBase parent)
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
                        case "id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref id, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // Returning to the element matters here. While the reader is on an attribute,
                // IsEmptyElement is false, so the read loop below would run on past a self-closing
                // brk.
                reader.MoveToElement();
            }
            // A missing or non-numeric id leaves internalId at 0, because int.TryParse writes 0
            // when it fails.
            if (XlsxBaseAttr.IsValid(id))
            {
                int.TryParse(id.value, out internalId);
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
                    AppendDefaultNodeList(reader);
                }
            }
            return true;
        }
    }
}
