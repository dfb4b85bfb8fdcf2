/*
 * Reads a formula element. Its own text becomes nodeValue, and an xm:f or f child becomes xm_f,
 * which the helper reads together with its value. The loop stops at the formula's end tag, and
 * when several text or whitespace nodes appear, the last one sets nodeValue.
 */
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    internal class CT_formula : XlsxBase
    {
        internal CT_xm_f xm_f;

        public CT_formula() { }
        public CT_formula(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                for (var i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value);
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) break;
                // A plain formula stores its text here. The x14 form nests the text in an f child
                // instead, which is read below.
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    nodeValue = reader.Value;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Both xm:f and plain f fill the same xm_f field.
                        case "xm:f": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_xm_f>(ref xm_f, reader); break;
                        case "f": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_xm_f>(ref xm_f, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
}
