/*
 * Parses a line style reference. The idx attribute goes to a field, other attributes go to
 * LearnAttribute, and the child loop stores a colour found under any of six a: names in the field
 * of that name. CreateScrgbClr and CreateSchemeClr add colour children in code. Each appends the
 * new node to this reference's list, registers the node's attributes through LearnAttribute and
 * calls SetModify before returning it.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_lnRef : XlsxBase
    {
        /// <summary>
        /// Null unless the element carries idx; this class does no conversion.
        /// </summary>
        internal XlsxBaseAttr idx;
        internal CT_schemeClr schemeClr;       //optional
        internal CT_scrgbClr scrgbClr;         //optional
        internal CT_schemeClr srgbClr;         //optional
        internal CT_schemeClr hslClr;          //optional
        internal CT_schemeClr prstClr;         //optional
        internal CT_schemeClr sysClr;          //optional

        public CT_lnRef ()
        {
        }

        public CT_lnRef (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Releases the six colour references only on the first explicit dispose; base.Dispose runs
        /// on every call.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.schemeClr = null;
                    this.scrgbClr = null;
                    this.srgbClr = null;
                    this.hslClr = null;
                    this.prstClr = null;
                    this.sysClr = null;
                }
            }
            base.Dispose(disposing);
        }

        internal override bool GetElementData(XmlReader reader)
        {
            // preserve the nodename
            this.SetOriginalNodeName(reader);

            if (reader.HasAttributes)
            {
                int i;
                int nAttrCnt;

                nAttrCnt = reader.AttributeCount;
                for (i = 0; i < nAttrCnt; ++i)
                {
                    reader.MoveToAttribute(i);
                    // Only the exact name idx is stored. Every other attribute is handed to
                    // LearnAttribute.
                    if (reader.Name == "idx")
                    {
                        GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref idx, reader);
                    }
                    else
                    {
                        this.LearnAttribute(reader.Name, reader.Value);
                    }
                }
                // Returns the reader to the element so that IsEmptyElement below reports on lnRef
                // itself.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Stops at the first EndElement. Every branch has to consume its child's subtree so
            // that the end tag seen is this lnRef's own.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Each of the six colour names fills its own field. Several colours in one
                        // reference fill several fields.
                        case "a:schemeClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.schemeClr, reader);
                            break;
                        case "a:scrgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.scrgbClr, reader);
                            break;
                        case "a:srgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.srgbClr, reader);
                            break;
                        case "a:hslClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.hslClr, reader);
                            break;
                        case "a:prstClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.prstClr, reader);
                            break;
                        case "a:sysClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.sysClr, reader);
                            break;

                        // Any other child is passed with the reader to AppendDefaultNodeList.
                        default:
                            this.AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the r, g and b attribute objects before linking the child, and sets their values
        /// only after it is appended. The result is a child whose r, g and b are all "0",
        /// registered in r, g, b order.
        /// </summary>
        internal CT_scrgbClr CreateScrgbClr (string tagName)
        {
            CT_scrgbClr obj = new CT_scrgbClr();

            obj.r = new XlsxBaseAttr();
            obj.g = new XlsxBaseAttr();
            obj.b = new XlsxBaseAttr();

            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            obj.r.value = "0";
            obj.g.value = "0";
            obj.b.value = "0";

            obj.LearnAttribute("r", null, obj.r);
            obj.LearnAttribute("g", null, obj.g);
            obj.LearnAttribute("b", null, obj.b);
            this.SetModify();
            return obj;
        }

        /// <summary>
        /// val is set to the literal "0". The CT_solidFill variant of this method starts from "lt1"
        /// and reads drawValue instead.
        /// </summary>
        internal CT_schemeClr CreateSchemeClr (string tagName, XlsxDrawValue drawValue)
        {
            CT_schemeClr obj = new CT_schemeClr();

            obj.val = new XlsxBaseAttr();

            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            obj.val.value = "0";

            obj.LearnAttribute("val", null, obj.val);
            this.SetModify();
            return obj;
        }
    }
}
