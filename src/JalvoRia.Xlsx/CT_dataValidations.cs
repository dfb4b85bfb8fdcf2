/*
 * Reads data-validation lists in both the plain and the x14: forms. CT_dataValidations gathers
 * dataValidation children, and each CT_dataValidation keeps ten named attributes, its text and its
 * formula and range children. Each GetElementData reads attributes, then text and child elements,
 * until the first end tag. The formula children are parsed by CT_formula.
 */
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Container of rules. Plain and x14:dataValidation children are both read as CT_dataValidation
    /// through the array helper.
    /// </summary>
    internal class CT_dataValidations : XlsxBase
    {
        internal CT_dataValidation dataValidation;

        public CT_dataValidations() { }
        public CT_dataValidations(XmlReader reader, XlsxBase parent)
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
                        case "dataValidation": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_dataValidation>(reader); break;
                        // The x14: extension form goes to the same type as the plain form, so both
                        // kinds end up in one list.
                        case "x14:dataValidation": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_dataValidation>(reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// One validation rule. The list of attributes it recognizes is fixed by the switch below, and
    /// any other attribute is learned by name.
    /// </summary>
    internal class CT_dataValidation : XlsxBase
    {
        internal XlsxBaseAttr type;
        internal XlsxBaseAttr _operator;
        internal XlsxBaseAttr allowBlank;
        internal XlsxBaseAttr showInputMessage;
        internal XlsxBaseAttr showErrorMessage;
        internal XlsxBaseAttr errorTitle;
        internal XlsxBaseAttr error;
        internal XlsxBaseAttr promptTitle;
        internal XlsxBaseAttr prompt;
        /// <summary>
        /// The range attribute of the plain form. The x14: form carries its range in the xm_sqref
        /// child element instead.
        /// </summary>
        internal XlsxBaseAttr sqref;
        internal CT_formula formula1;
        internal CT_formula formula2;
        internal CT_xm_sqref xm_sqref;

        public CT_dataValidation() { }
        public CT_dataValidation(XmlReader reader, XlsxBase parent)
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
                        // The XML attribute "operator" lands in _operator, because operator is a
                        // C# keyword.
                        case "operator": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref _operator, reader); break;
                        case "allowBlank": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref allowBlank, reader); break;
                        case "showInputMessage": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showInputMessage, reader); break;
                        case "showErrorMessage": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref showErrorMessage, reader); break;
                        case "errorTitle": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref errorTitle, reader); break;
                        case "error": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref error, reader); break;
                        case "promptTitle": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref promptTitle, reader); break;
                        case "prompt": GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref prompt, reader); break;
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
                // Text and whitespace directly inside the rule become nodeValue. When several such
                // nodes appear, each one overwrites the last, so only the final piece is kept.
                if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    nodeValue = reader.Value;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "formula1": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_formula>(ref formula1, reader); break;
                        case "formula2": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_formula>(ref formula2, reader); break;
                        // The x14:formula1 form fills the same formula1 field as the plain one.
                        // There is no case for x14:formula2, so that element goes to
                        // AppendDefaultNodeList.
                        case "x14:formula1": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_formula>(ref formula1, reader); break;
                        // Both spellings of the range child fill xm_sqref.
                        case "xm:xm_sqref": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_sqref>(ref xm_sqref, reader); break;
                        case "xm_sqref": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_sqref>(ref xm_sqref, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
}
