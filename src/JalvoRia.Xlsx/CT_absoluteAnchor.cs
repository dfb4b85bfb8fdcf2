/*
 * Represents an absolute-anchor node that holds one clientData child reference. The reader
 * constructor sets the parent and then parses with the inherited GetElementData, because this
 * class does not override it.
 */
namespace JalvoRia.Xlsx
{
using System.Xml;

    /// <summary>
    /// Absolute Anchor Shape
    /// </summary>

    internal class CT_absoluteAnchor : XlsxBase
    {
        internal CT_clientData clientData;

        public CT_absoluteAnchor ()
        {
        }

        public CT_absoluteAnchor (XmlReader reader, XlsxBase parent)
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }

        /// <summary>
        /// Clears clientData only on the first explicit dispose. base.Dispose runs outside the
        /// guard on every call.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.clientData = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
