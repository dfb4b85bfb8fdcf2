using System.Xml;
#if NET_5
using System.Runtime.Versioning;
#endif

namespace JalvoRia.Xlsx
{
	internal class CT_vt : XlsxBase
	{
		public CT_vt()
		{
		}
		public CT_vt(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			this.GetElementData(reader);
		}
	}
}
