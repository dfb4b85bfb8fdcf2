/*
 * Reads a preset dash element from attributes only. val goes to a field and any other attribute to
 * LearnAttribute. No children are read, and the reader is left on the element.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    /// <summary>
    /// Preset line dash
    /// </summary>
    internal class CT_prstDash : XlsxBase
    {
        /// <summary>
        /// Nothing in this class checks that val is present. When it is missing, the field stays
        /// null and GetElementData still returns true.
        /// </summary>
        internal XlsxBaseAttr val;  //necessary

        public CT_prstDash ()
        {
        }

        public CT_prstDash (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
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
                    // Matching is by qualified name, so only an unprefixed val fills the field.
                    if (reader.Name == "val")
                    {
                        GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref val, reader);
                    }
                    else
                    {
                        this.LearnAttribute(reader.Name, reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            return true;
        }
    }
}
