/*
 * Models a picture fill and builds its subtree from an XmlReader or from code. GetElementData
 * stores dpi and rotWithShape in fields and hands every other attribute to LearnAttribute. It then
 * routes the a:blip, a:stretch, a:srcRect and a:tile children into typed fields, and passes any
 * other child to AppendDefaultNodeList. CreateBlip and CreateStretch add children in code. Each
 * sets the child's parent and tag name, appends it to this node's list, fills its attributes and
 * calls SetModify before returning it.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;
    internal class CT_blipFill : XlsxBase
    {
        internal XlsxBaseAttr dpi;      //optional
        internal XlsxBaseAttr rotWithShape;     //optional
        internal CT_blip blip;      //optional
        internal CT_stretch stretch;    //optional
        internal CT_COMMON_has_rect_only srcRect;   //optional
        internal CT_tile tile;      //optional

        public CT_blipFill ()
        {
        }

        /// <summary>
        /// The reader must be positioned on the fill's start element, because GetElementData reads
        /// that element's attributes first. The parent is set before any parsing starts.
        /// </summary>
        public CT_blipFill (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Child references are dropped only when disposing is true and the object is not yet
        /// disposed. The two attribute fields are left as they are, and base.Dispose runs on every
        /// call.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.blip = null;
                    this.srcRect = null;
                    this.stretch = null;
                    this.tile = null;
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
                // Attributes are matched by reader.Name, the qualified name. An attribute spelled
                // with a prefix therefore falls to the default branch rather than to dpi or
                // rotWithShape.
                for (i = 0; i < nAttrCnt; ++i)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "dpi":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref dpi, reader);
                            break;
                        case "rotWithShape":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rotWithShape, reader);
                            break;

                        default:
                            this.LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                // MoveToElement returns the reader from the last attribute to the element itself.
                // IsEmptyElement reads false while the reader sits on an attribute, so without
                // this step a self-closing element would enter the child loop and read past its
                // own end.
                reader.MoveToElement();
            }

            // exit after processing attributes if node is an empty element
            if (reader.IsEmptyElement)
            {
                return true;
            }

            // The loop stops at the first EndElement it meets, and that must be this fill's own
            // end tag. Each branch therefore has to leave the reader past the whole child subtree,
            // or a child's end tag would end the loop early. Text, whitespace and comment nodes
            // fall through both checks and are skipped.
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
                        case "a:blip":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.blip, reader);
                            break;
                        case "a:stretch":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.stretch, reader);
                            break;
                        case "a:srcRect":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.srcRect, reader);
                            break;
                        case "a:tile":
                            this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.tile, reader);
                            break;

                        default:
                            // Unrecognised children are given to AppendDefaultNodeList with the
                            // live reader. That call is then responsible for reading the child's
                            // subtree.
                            this.AppendDefaultNodeList(reader, null);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gives the new blip two attribute objects: an r namespace declaration set to the
        /// relationships namespace URI, and r:embed. Both are registered with LearnAttribute under
        /// their XML names.
        /// </summary>
        internal CT_blip CreateBlip (string tagName, XlsxDrawValue drawValue)
        {
            CT_blip obj = new CT_blip();

            obj.m_xmlns_r = new XlsxBaseAttr();
            obj.r_embed = new XlsxBaseAttr();

            // Parent and tag name are set before the child is appended to this fill's node list.
            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            obj.m_xmlns_r.value = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            obj.LearnAttribute("xmlns:r", null, obj.m_xmlns_r);

            // The relationship id written here is always the literal rId0.
            obj.r_embed.value = "rId0";
            obj.LearnAttribute("r:embed", null, obj.r_embed);

            this.SetModify();
            return obj;
        }

        /// <summary>
        /// After appending the stretch child, builds its fillRect through CT_stretch.CreateFillRect
        /// with the tag a:fillRect and the same drawValue. One call therefore returns a stretch
        /// that already carries a fill rectangle.
        /// </summary>
        internal CT_stretch CreateStretch (string tagName, XlsxDrawValue drawValue)
        {
            CT_stretch obj = new CT_stretch();

            obj.SetParent(this, tagName);
            this.AppendDefaultNodeList(null, obj);

            obj.fillRect = obj.CreateFillRect("a:fillRect", drawValue);

            this.SetModify();
            return obj;
        }
    }
}
