/*
 * Reads a conditionalFormatting element, keeping its sqref range and a list of cfRule children.
 * Each cfRule keeps type, dxfId, priority, stopIfTrue and operator as attributes and its formula
 * children as a list of CT_formula. Unknown attributes and elements go to LearnAttribute and
 * AppendDefaultNodeList.
 */
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// One conditional-format block. The range comes from sqref, and the rules come from the
    /// repeated cfRule children.
    /// </summary>
    internal class CT_conditionalFormatting : XlsxBase
    {
        internal XlsxBaseAttr sqref;

        public CT_conditionalFormatting() { }
        public CT_conditionalFormatting(XmlReader reader, XlsxBase parent)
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
                    // Only sqref is stored in a field. Every other attribute is learned by name,
                    // so it is neither checked nor dropped.
                    switch (reader.Name)
                    {
                        case "sqref": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref sqref, reader); break;
                        default: LearnAttribute(reader.Name, reader.Value); break;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // cfRule uses the array helper because a block can hold several rules.
                        case "cfRule": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_cfRule>(reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// One rule. All five attributes are kept as raw attribute objects, so priority and dxfId are
    /// not parsed into numbers here.
    /// </summary>
    internal class CT_cfRule : XlsxBase
    {
        internal XlsxBaseAttr type;
        internal XlsxBaseAttr dxfId;
        internal XlsxBaseAttr priority;
        internal XlsxBaseAttr stopIfTrue;
        /// <summary>
        /// Prefixed with an underscore because operator is a C# keyword. It is filled from the
        /// "operator" attribute.
        /// </summary>
        internal XlsxBaseAttr _operator;
        public CT_cfRule() { }
        public CT_cfRule(XmlReader reader, XlsxBase parent)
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
                    switch (reader.Name)
                    {
                        case "type": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref type, reader); break;
                        case "dxfId": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref dxfId, reader); break;
                        case "priority": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref priority, reader); break;
                        case "stopIfTrue": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref stopIfTrue, reader); break;
                        case "operator": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref _operator, reader); break;
                        default: LearnAttribute(reader.Name, reader.Value); break;
                    }
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // A rule can carry more than one formula, so formula elements go through
                        // the array helper in document order.
                        case "formula": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_formula>(reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
}
