/*
 * Parses a solid fill. All of its attributes go to LearnAttribute, and the child loop stores a
 * colour found under any of six a: names in the field of that name. Other children go to
 * AppendDefaultNodeList. CreateSchemeClr and CreateSrgbClr add a colour child in code:
 * CreateSchemeClr derives val from an optional drawValue, and CreateSrgbClr writes the string it
 * is given. CT_grpSpPr reads this node for both xdr:solidFill and a:solidFill.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_solidFill : XlsxBase
    {
        /// <summary>
        /// Every colour field except scrgbClr uses CT_schemeClr. Each field stays null unless its
        /// element appears.
        /// </summary>
        internal CT_schemeClr hslClr;
        internal CT_schemeClr prstClr;
        internal CT_schemeClr schemeClr;
        internal CT_scrgbClr scrgbClr;
        internal CT_schemeClr srgbClr;
        internal CT_schemeClr sysClr;

        public CT_solidFill ()
        {
        }

        public CT_solidFill (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Drops the six colour references on the first explicit dispose only; base.Dispose runs on
        /// every call.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.hslClr = null;
                    this.prstClr = null;
                    this.schemeClr = null;
                    this.scrgbClr = null;
                    this.srgbClr = null;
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
                    // The fill has no attribute fields, so every attribute reaches LearnAttribute.
                    this.LearnAttribute(reader.Name, reader.Value);
                }
                // Returns the reader to the element so that IsEmptyElement reports on solidFill
                // itself.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // Stops at the first EndElement. Each branch must consume its child's subtree, or a
            // colour's end tag would end the fill early.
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
                        // Each colour name fills its own field. Two different colour elements in
                        // one fill set two fields.
                        case "a:srgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.srgbClr, reader);
                            break;
                        case "a:hslClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.hslClr, reader);
                            break;
                        case "a:prstClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.prstClr, reader);
                            break;
                        case "a:schemeClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.schemeClr, reader);
                            break;
                        case "a:scrgbClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.scrgbClr, reader);
                            break;
                        case "a:sysClr":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.sysClr, reader);
                            break;

                        // Unmatched children go to AppendDefaultNodeList with the reader.
                        default:
                            this.AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates a scheme colour child, appends it, and chooses val before registering it with
        /// LearnAttribute.
        /// </summary>
        internal CT_schemeClr CreateSchemeClr (string tagName, XlsxDrawValue drawValue)
        {
            CT_schemeClr obj = new CT_schemeClr();

            obj.val = new XlsxBaseAttr();

            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            obj.val.value = "lt1";
            // Only a positive schemeClr_val replaces the default "lt1". A null drawValue gives
            // "lt1", and so does a value of 0 or below; a positive value gives whatever
            // ST_SchemeColorVal.GetName returns for it. When drawValue is not null, its solidFill
            // is dereferenced and must be set.
            if ((drawValue != null) && (drawValue.solidFill.schemeClr_val > 0))
            {
                obj.val.value = ST_SchemeColorVal.GetName(drawValue.solidFill.schemeClr_val);
            }

            obj.LearnAttribute("val", null, obj.val);
            this.SetModify();
            return obj;
        }

        /// <summary>
        /// Returns a CT_schemeClr, the same type as the srgbClr field.
        /// </summary>
        internal CT_schemeClr CreateSrgbClr (string tagName, string s)
        {
            CT_schemeClr obj = new CT_schemeClr();

            obj.val = new XlsxBaseAttr();

            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            // s is written unchanged; no format check is done here.
            obj.val.value = s;
            obj.LearnAttribute("val", null, obj.val);
            this.SetModify();
            return obj;
        }
    }
}
