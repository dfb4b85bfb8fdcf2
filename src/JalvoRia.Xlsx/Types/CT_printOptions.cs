/*
 * Parses a printOptions element. horizontalCentered and verticalCentered are stored in fields,
 * other attributes go to LearnAttribute, and child elements go to AppendDefaultNodeList until the
 * closing tag.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Print options (printOptions) : ECMA-376 Part 1 18.3.1.70
    /// </summary>
    internal class CT_printOptions : XlsxBase
    {
        /// <summary>
        /// Each field holds its attribute as read and stays null when the source omits it.
        /// </summary>
        internal XlsxBaseAttr horizontalCentered;
        internal XlsxBaseAttr verticalCentered;

        public CT_printOptions()
        {
        }

        public CT_printOptions(XmlReader reader, XlsxBase parent)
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
                        case "horizontalCentered":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref horizontalCentered, reader);
                            break;
                        case "verticalCentered":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref verticalCentered, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // Returns the reader from the last attribute to the element before the empty
                // check.
                reader.MoveToElement();
            }
            // An empty element ends here; a further Read would move into the content that follows
            // it.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            while (reader.Read())
            {
                // The first end tag reached closes printOptions.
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
