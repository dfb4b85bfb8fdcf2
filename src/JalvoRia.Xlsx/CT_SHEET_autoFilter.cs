/*
 * Reads a worksheet autoFilter element into three nested objects: CT_SHEET_autoFilter,
 * CT_filterColumn and CT_filters. Each GetElementData reads attributes first, storing the known
 * ones through GET_ELEMNTDATA_MACRO_ATTRIBUTES and the rest through LearnAttribute. It then reads
 * child elements until the first end tag. A self-closing element stops right after its attributes.
 */
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Holds the filter values of one column. Each filter child goes through the array helper, so
    /// any number of them can appear.
    /// </summary>
    internal class CT_filters : XlsxBase
    {
        internal CT_filter filter;

        public CT_filters() { }
        public CT_filters(XmlReader reader, XlsxBase parent)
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
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "filter": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_filter>(reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// One filtered column, identified by its colId attribute, with its filters child.
    /// </summary>
    internal class CT_filterColumn : XlsxBase
    {
        internal XlsxBaseAttr colId;
        internal CT_filters filters;

        public CT_filterColumn() { }
        public CT_filterColumn(XmlReader reader, XlsxBase parent)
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
                        // colId is kept as the raw attribute. No range check or number parse
                        // happens here.
                        case "colId": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref colId, reader); break;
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
                        // Other child elements of the column are passed to AppendDefaultNodeList
                        // and are not interpreted.
                        case "filters": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_filters>(ref filters, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Root of the autoFilter. It holds the range in ref and one filterColumn field.
    /// </summary>
    internal class CT_SHEET_autoFilter : XlsxBase
    {
        /// <summary>
        /// Named reference because ref is a C# keyword. It receives the XML attribute "ref".
        /// </summary>
        internal XlsxBaseAttr reference;
        internal CT_filterColumn filterColumn;

        public CT_SHEET_autoFilter() { }
        public CT_SHEET_autoFilter(XmlReader reader, XlsxBase parent)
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
                        case "ref": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader); break;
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
                        // Every filterColumn element is handed to the same field through the
                        // child-node helper.
                        case "filterColumn": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_filterColumn>(ref filterColumn, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
}
