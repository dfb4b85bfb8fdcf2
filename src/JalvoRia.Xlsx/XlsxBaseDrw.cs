/*
 * Generic node that also carries an XlsxDrawType option value.
 */
namespace JalvoRia.Xlsx
{
	internal class XlsxBaseDrw : XlsxBase
	{
        internal XlsxDrawType optionParam;

        public XlsxBaseDrw()
            : base()
        {
        }
	}
}
