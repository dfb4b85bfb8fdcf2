/*
 * Wraps the styles part around a CT_styleSheet. The reader constructor parses it, passing isStrict
 * on to the stylesheet parser, and SetElementData hands writing to the stylesheet.
 */
using System.Xml;
#pragma warning disable 1587

namespace JalvoRia.Xlsx
{
    /// <summary> Xlsx styles </summary>
    internal class XlsxStyles : XlsxDisposable
    {
        internal XmlsEntry xmlsEntry;
        internal CT_styleSheet styleSheet;
        internal CT_Relationship myOwnRelationship;

        /// <summary> Constructor </summary>
        public XlsxStyles() 
            : base() 
        {
        }

        /// <summary> Constructor </summary>
        public XlsxStyles(XmlReader reader, bool isStrict) 
            : base() 
        {
            GetElementData(reader, isStrict);
        }

        /// <summary> Releasing resources </summary>
        /// <param name="disposing">true:Called by the Dispose method. false:Called by the Finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    styleSheet?.Dispose();
                    styleSheet = null;
                }
                disposed = true;
            }
        }
        internal bool GetElementData(XmlReader reader, bool isStrict)
        {
            // isStrict is passed through unchanged to the stylesheet constructor.
            styleSheet = new CT_styleSheet(reader, null, isStrict);
            return true;
        }
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // Unlike the calc chain, custom properties and shared strings wrappers, a missing
            // stylesheet counts as success.
            if (styleSheet == null) return true;
            return styleSheet.SetElementData(entry, xml, namespaceURI);
        }
    }
}
