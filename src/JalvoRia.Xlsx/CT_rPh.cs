/*
 * Parses a phonetic run element. All attributes go through LearnAttribute unchanged, and its t
 * child is captured in the t field, while any other child is kept as a default node. CT_si creates
 * these when it meets an rPh element and records them in its delete table.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> CT_rPh </summary>
    internal class CT_rPh : XlsxBase
    {
        /// <summary>
        /// GetElementData does not assign eb or sb; every attribute goes to LearnAttribute with no
        /// target field.
        /// </summary>
        internal XlsxBaseAttr eb;
        internal XlsxBaseAttr sb;
        internal CT_t t;

        /// <summary> Constructor </summary>
        public CT_rPh()
        {
        }

        /// <summary> Constructor </summary>
        public CT_rPh(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // t is only unreferenced here, not disposed, before the base class runs its
                    // own release.
                    t = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> CT_rPh loads the data from xml.</summary>
        /// <param name="reader">Xml input stream</param>
        /// <returns>result</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int count = reader.AttributeCount;
                for (int i = 0; i < count; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value, null);
                }
                reader.MoveToElement();
            }
            // A self-closing element has no children, so t stays null.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement) break;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "t") this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_t>(ref t, reader);
                        else { AppendDefaultNodeList(reader); }
                    }
                }
            }
            return true;
        }
    }
}
