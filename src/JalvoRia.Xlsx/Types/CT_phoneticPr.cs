/*
 * Reads a phoneticPr element into this node. fontId is kept in its own field, and every other
 * attribute and child element goes to the base helpers. Reading stops at the element's end tag.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Phonetic properties (phoneticPr) : ECMA-376 Part 1 18.4.3
    /// </summary>
    internal class CT_phoneticPr : XlsxBase
    {
        internal XlsxBaseAttr fontId;

        public CT_phoneticPr()
        {
        }

        public CT_phoneticPr(XmlReader reader, XlsxBase parent)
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
                        case "fontId":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fontId, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // Steps back from the last attribute to the element, so IsEmptyElement reports on
                // the element itself.
                reader.MoveToElement();
            }
            // A self-closing element has no end tag to wait for, so the child loop is skipped.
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
