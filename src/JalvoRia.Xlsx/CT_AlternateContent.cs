/*
 * Reads markup-compatibility and drawing-anchor XML from a forward-only XmlReader into a tree of
 * objects. Each reader constructor first calls SetParent and then GetElementData, which reads the
 * element's attributes and then its child elements until the element's own end tag.
 * CT_AlternateContent keeps mc:Choice, CT_Choice keeps controls, control and xdr:twoCellAnchor,
 * CT_controls leads back into CT_AlternateContent, and CT_Alt_from turns the col/colOff/row/rowOff
 * children into integers. Attributes and elements a class does not name go to LearnAttribute and
 * AppendDefaultNodeList. CT_control also walks six parents up to a CT_worksheet, so the parent
 * chain has to exist before parsing starts.
 */
using System;
using System.Xml;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Anchor corner with cell column and row plus offsets. The four children are kept as nodes,
    /// and integer copies are kept in rc.
    /// </summary>
    internal class CT_Alt_from : XlsxBase
    {
        internal CT_COMMON_has_int_only col;
        internal CT_COMMON_has_int_only colOff;
        internal CT_COMMON_has_int_only row;
        internal CT_COMMON_has_int_only rowOff;
        /// <summary>
        /// Filled only at the end of a non-empty GetElementData. An object made with the
        /// parameterless constructor, or read from a self-closing element, keeps whatever
        /// XlsxDrawRect starts with.
        /// </summary>
        XlsxDrawRect rc = new XlsxDrawRect();

        public CT_Alt_from() { }
        /// <summary>
        /// SetParent runs before GetElementData so that the object is already linked into the tree
        /// while its children are being read.
        /// </summary>
        public CT_Alt_from(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// Only a first call with disposing set clears the child references. base.Dispose runs on
        /// every call so that the base class can do its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    col = null;
                    colOff = null;
                    row = null;
                    rowOff = null;
                }
            }
            base.Dispose(disposing);
        }
        internal override bool GetElementData(XmlReader reader)
        {
            // The reader is on the element's start tag. Each attribute is visited by index and
            // handed to LearnAttribute by name and value.
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                for (var i = 0; i < reader.AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value);
                }
                // The reader moves back to the element so that IsEmptyElement and the Read loop
                // below work from the start tag and not from the last attribute.
                reader.MoveToElement();
            }
            // A self-closing element has no end tag. Reading further would consume sibling nodes
            // that belong to the parent, so parsing stops here.
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                // The first EndElement ends the loop. Each child handler therefore has to leave
                // the reader past that child's content, or the child's end tag would end this
                // element early.
                if (reader.NodeType == XmlNodeType.EndElement) break;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Each of the four fields is passed by ref, so the helper can assign the
                        // node it builds for that child. Unknown children are kept by
                        // AppendDefaultNodeList.
                        case "xdr:col": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref col, reader); break;
                        case "xdr:colOff": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref colOff, reader); break;
                        case "xdr:row": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref row, reader); break;
                        case "xdr:rowOff": GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref rowOff, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            // TryParse writes 0 when the text is not an integer. For example, col "3" gives rc.col
            // 3, and col "x" gives rc.col 0.
            int.TryParse(col.nodeValue, out rc.col);
            int.TryParse(colOff.nodeValue, out rc.colOff);
            int.TryParse(row.nodeValue, out rc.row);
            int.TryParse(rowOff.nodeValue, out rc.rowOff);
            return true;
        }
    }
    /// <summary>
    /// Base for the AlternateContent family. It holds the from and to anchor corners and a generic
    /// path that parses an element as a plain container.
    /// </summary>
    internal class CT_AlternateContentBase : XlsxBase
    {
        internal CT_Alt_from from;
        internal CT_Alt_from to;

        public CT_AlternateContentBase() { }
        public CT_AlternateContentBase(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// Builds a child of this node from the reader and places it in childNodeList. Without
        /// customClass, the child then reads its own subtree through GetDefaultChildElementData.
        /// Always returns true.
        /// </summary>
        internal bool GetDefaultElementData(XmlReader reader, CT_AlternateContentBase customClass = null, int insertPosition = -1, bool insertNext = false)
        {
            // The constructor already runs GetElementData on the reader with this object as the
            // parent, before the list placement below.
            var item = new CT_AlternateContentBase(reader, this);
            item.customClass = customClass;
            // insertNext places the item after the given index. For example, with 5 children,
            // index 2 with insertNext gives Insert(3), and index 4 with insertNext gives 5, which
            // is not below Count, so the item is appended.
            if (insertPosition >= 0 && insertNext) insertPosition += 1;
            if (insertPosition < 0 || insertPosition >= childNodeList.Count) childNodeList.Add(item);
            else childNodeList.Insert(insertPosition, item);
            // With a customClass given, the new item does not parse any children here.
            if (customClass == null) item.GetDefaultChildElementData(reader);
            // From here on, item refers to customClass, so the nodeValue below goes onto
            // customClass while childNodeList still holds the newly built item.
            if (customClass != null) item = customClass;
            // The element's value is copied onto item, or onto customClass when one was given.
            if (reader != null && reader.Value != null) item.nodeValue = reader.Value;
            return true;
        }
        /// <summary>
        /// Generic container parse. It keeps anchor elements as a list, keeps from and to in
        /// fields, and passes everything else to AppendDefaultNodeList.
        /// </summary>
        internal bool GetDefaultChildElementData(XmlReader reader)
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
                        // Both the two-cell and the one-cell anchor elements are read as
                        // CT_twoCellAnchor through the array helper, so repeated anchors are not
                        // limited to one field.
                        case "xdr:twoCellAnchor": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_twoCellAnchor>(reader); break;
                        case "xdr:oneCellAnchor": GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_twoCellAnchor>(reader); break;
                        // from and to are accepted both with and without the xdr: prefix, and both
                        // spellings fill the same field.
                        case "xdr:from": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_Alt_from>(ref from, reader); break;
                        case "from": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_Alt_from>(ref from, reader); break;
                        case "xdr:to": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_Alt_from>(ref to, reader); break;
                        case "to": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_Alt_from>(ref to, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Content of an mc:Choice element. Only the unprefixed controls and control elements and
    /// xdr:twoCellAnchor reach typed fields.
    /// </summary>
    internal class CT_Choice : CT_AlternateContent
    {
        internal CT_control control;
        internal CT_controls controls;
        internal CT_twoCellAnchor twoCellAnchor;
        internal CT_twoCellAnchor oneCellAnchor;
        public CT_Choice() { }
        public CT_Choice(XmlReader reader, XlsxBase parent)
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
                        // Each case hands its field by ref to the child-node helper. Every other
                        // child, xdr:oneCellAnchor included, goes to AppendDefaultNodeList.
                        case "controls": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_controls>(ref controls, reader); break;
                        case "control": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_control>(ref control, reader); break;
                        case "xdr:twoCellAnchor": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_twoCellAnchor>(ref twoCellAnchor, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Fallback content is not interpreted. Its attributes are learned, and every child element is
    /// passed to AppendDefaultNodeList.
    /// </summary>
    internal class CT_Fallback : CT_AlternateContent
    {
        public CT_Fallback() { }
        public CT_Fallback(XmlReader reader, XlsxBase parent)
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
                    AppendDefaultNodeList(reader);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// A single control element. It reads shapeId and raises the worksheet's maxShapeId when this
    /// id is larger, then keeps all child elements through AppendDefaultNodeList.
    /// </summary>
    internal class CT_control : CT_Choice
    {
        internal XlsxBaseAttr shapeId;

        public CT_control() { }
        public CT_control(XmlReader reader, XlsxBase parent)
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
                        case "shapeId":
                            // The attribute is stored before the number is parsed, so it is
                            // recorded even when int.Parse below throws on a non-integer value.
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref shapeId, reader);
                            var tShapeId = int.Parse(reader.Value);
                            // The cast assumes the sixth ancestor is a CT_worksheet. A missing
                            // ancestor or a different type is caught here, and maxShapeId is then
                            // left unchanged.
                            try
                            {
                                // Keeps the largest id seen so far. For example, with maxShapeId
                                // 1025, a shapeId of 1030 sets it to 1030, and a shapeId of 1024
                                // leaves it at 1025.
                                if (((CT_worksheet)parent.parent.parent.parent.parent.parent).maxShapeId < tShapeId) ((CT_worksheet)parent.parent.parent.parent.parent.parent).maxShapeId = tShapeId;
                            }
                            catch { }
                            break;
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
                    AppendDefaultNodeList(reader);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// An mc:AlternateContent element. Only mc:Choice is kept as a typed child, and any other
    /// child, a fallback included, goes to AppendDefaultNodeList.
    /// </summary>
    internal class CT_AlternateContent : CT_AlternateContentBase
    {
        internal CT_AlternateContentBase alternateContentBase;
        internal CT_Choice choice;

        public CT_AlternateContent() { }
        public CT_AlternateContent(XmlReader reader, XlsxBase parent)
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
                        case "mc:Choice": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_Choice>(ref choice, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// A controls list. Its typed child is the AlternateContent wrapper, accepted with or without
    /// the mc: prefix, which leads back into CT_AlternateContent, CT_Choice and CT_control.
    /// </summary>
    internal class CT_controls : CT_Choice
    {
        internal CT_AlternateContent alternateContent;
        public CT_controls() { }
        public CT_controls(XmlReader reader, XlsxBase parent)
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
                        // Both spellings fill the same alternateContent field.
                        case "mc:AlternateContent": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_AlternateContent>(ref alternateContent, reader); break;
                        case "AlternateContent": GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_AlternateContent>(ref alternateContent, reader); break;
                        default: AppendDefaultNodeList(reader); break;
                    }
                }
            }
            return true;
        }
    }
}
