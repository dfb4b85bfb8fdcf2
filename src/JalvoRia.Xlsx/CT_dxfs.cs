/*
 * Parses a dxfs list: the count attribute is kept, other attributes go to LearnAttribute, and each
 * dxf child is added through GET_ELEMNTDATA_MACRO_CHILD_ARRAY. On writing, count is refreshed when
 * the node is marked modified.
 */
using System.Xml;



namespace JalvoRia.Xlsx
{
	internal class CT_dxfs : XlsxBase
	{
		
		internal XlsxBaseAttr count;
		
		internal CT_dxf dxf;
		
		public CT_dxfs()
        {
		}
		
		public CT_dxfs(XmlReader reader, XlsxBase parent)
        {
			SetParent(parent);
			GetElementData(reader);
		}
		
		protected override void Dispose(bool disposing)
        {
			if (!disposed) {
				if (disposing)
                {
					dxf = null;
				}
			}
			base.Dispose(disposing);
		}
		
		//全ての要素データの取り込み
		internal override bool GetElementData(XmlReader reader)
        {
			SetOriginalNodeName(reader);
			if (reader.HasAttributes)
            {
				int attcnt = reader.AttributeCount;
				for (int atti = 0; atti < attcnt; atti++)
                {
					reader.MoveToAttribute(atti);
					switch (reader.Name) {
						case "count":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref count, reader);
							break;
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				reader.MoveToElement();
			}
			// Attributes are read before the empty check, so a self-closing dxfs still keeps its
			// count.
			if (reader.IsEmptyElement)
            {
				return true;
			}
			while (reader.Read())
            {
				if (reader.NodeType == XmlNodeType.EndElement)
                {
					break;
				}
				else if (reader.NodeType == XmlNodeType.Element)
                {
					switch (reader.Name) {
						case "dxf":
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_dxf>(reader);
							break;
						default:
							AppendDefaultNodeList(reader, null);
							break;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// When modified, count is rewritten from GetMainChildCount before the default writer runs;
		/// if that returns 3, the element is written with count "3". An unmodified node keeps count
		/// exactly as read.
		/// </summary>
		internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {
			if (modify)
            {
				if (count == null )
                {
					count = new XlsxBaseAttr();
				}
				count.value = GetMainChildCount().ToString();
			}
			return SetDefaultElementData(xml, namespaceURI);
		}
	}
}
