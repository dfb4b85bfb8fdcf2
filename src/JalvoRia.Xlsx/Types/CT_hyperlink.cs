/*
 * Reads one hyperlink element. Its ref attribute is kept as reference and its r:id attribute as
 * r_id; other attributes go to LearnAttribute and any child elements go to AppendDefaultNodeList.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Hyperlink (hyperlink) : ECMA-376 Part 1 18.3.1.47
    /// </summary>
    internal class CT_hyperlink : XlsxBase
    {
        /// <summary>ref 属性: リンクを置くセル範囲</summary>
        internal XlsxBaseAttr reference;
        /// <summary>r:id 属性: リンク先のリレーションID</summary>
        internal XlsxBaseAttr r_id;

        public CT_hyperlink()
        {
        }

        public CT_hyperlink(XmlReader reader, XlsxBase parent)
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
                        // The match is on the prefixed name exactly as written, so a relationship
                        // id under any other prefix falls through to the default branch.
                        case "r:id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_id, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // A self-closing hyperlink has nothing more to read, so returning here leaves the
            // reader positioned on it.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            // The first EndElement ends the loop, so each child handler has to consume its child
            // up to that child's own end.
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
