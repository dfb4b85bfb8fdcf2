/*
 * Holds the sheet-wide formatting defaults read from a sheetFormatPr element. GetElementData
 * copies each known attribute into its field, keeps unknown attributes through LearnAttribute, and
 * keeps every child element as a default node. This lets the element be written back without
 * losing data.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    internal class CT_sheetFormatPr : XlsxBase
    {
        //sheetFormatPr/@baseColWidth Base Column Width
        internal XlsxBaseAttr baseColWidth;
        //sheetFormatPr/@customHeight Height Manually Changed
        internal XlsxBaseAttr customHeight;
        //sheetFormatPr/@defaultColWidth Default Column Width
        internal XlsxBaseAttr defaultColWidth;
        //sheetFormatPr/@defaultRowHeight Default Row Height
        internal XlsxBaseAttr defaultRowHeight;
        //sheetFormatPr/@outlineLevelCol Column Group Level
        internal XlsxBaseAttr outlineLevelCol;
        //sheetFormatPr/@outlineLevelRow Row Group Level
        internal XlsxBaseAttr outlineLevelRow;
        //sheetFormatPr/@thickBottom Thick Bottom Border
        internal XlsxBaseAttr thickBottom;
        //sheetFormatPr/@thickTop Thick Top Border
        internal XlsxBaseAttr thickTop;
        //sheetFormatPr/@zeroHeight Zero Height
        internal XlsxBaseAttr zeroHeight;

        public CT_sheetFormatPr()
            : base()
        {
        }

        /// <summary>
        /// Sets the parent first, then parses at once, so the reader must be positioned on the
        /// sheetFormatPr start tag.
        /// </summary>
        public CT_sheetFormatPr(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent, null);
            GetElementData(reader);
        }
        #region XlsxBase members
        /// <summary>
        /// Returns true on every path. The reader normally ends on the element's end tag, or on the
        /// element itself when it is self-closing.
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
        {
            #region Attribute
            SetOriginalNodeName(reader);

            if (reader.HasAttributes == true)
            {
                int i = 0;
                int j = reader.AttributeCount;
                while (i < j)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "baseColWidth":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref baseColWidth, reader);
                            break;
                        case "customHeight":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref customHeight, reader);
                            break;
                        case "defaultColWidth":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref defaultColWidth, reader);
                            break;
                        case "defaultRowHeight":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref defaultRowHeight, reader);
                            break;
                        case "outlineLevelCol":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref outlineLevelCol, reader);
                            break;
                        case "outlineLevelRow":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref outlineLevelRow, reader);
                            break;
                        case "thickBottom":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref thickBottom, reader);
                            break;
                        case "thickTop":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref thickTop, reader);
                            break;
                        case "zeroHeight":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref zeroHeight, reader);
                            break;
                        default:
                            // Unknown attributes are kept by name and value rather than dropped.
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                    i++;
                }
                // Moves back from the attributes to the element, so that IsEmptyElement describes
                // the element itself.
                reader.MoveToElement();
            }
            #endregion
            #region Element
            // A self-closing element has no children; reading on would move past it.
            if (reader.IsEmptyElement)
            {
                return (true);
            }
            #endregion
            while (reader.Read())
            {
                // The first end tag ends the loop. This requires each AppendDefaultNodeList call
                // to consume the child's whole subtree.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    AppendDefaultNodeList(reader, null, -1, false);
                }
            }
            return (true);
        }
        #endregion
    }
}
