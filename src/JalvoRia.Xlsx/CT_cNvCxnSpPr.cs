/*
 * Parses an element that has no typed members: each attribute goes to LearnAttribute and each
 * child element to AppendDefaultNodeList, so the whole content is kept generically by the base
 * class rather than in fields.
 */
namespace JalvoRia.Xlsx
{
	using System.Xml;
	using JalvoRia.ExcelCreator;

	internal class CT_cNvCxnSpPr : XlsxBase
	{
		// 接続
		#region constructor

		public CT_cNvCxnSpPr() { }

		public CT_cNvCxnSpPr( XmlReader reader, XlsxBase parent) 
		{
			SetParent( parent);
			GetElementData( reader);
		}

		protected override void Dispose( bool disposing)
		{
			if( disposed == false){
			} //if( disposed == false){
			base.Dispose(disposing);
		} //protected override void Dispose( bool disposing)

		#endregion

		#region GetElementData

		internal override bool GetElementData( XmlReader reader)
		{
			SetOriginalNodeName(reader);
			if ( reader.HasAttributes)
			{
				int atrCount = reader.AttributeCount;
				for ( int atrIdx = 0; atrIdx < atrCount; atrIdx++)
				{
					reader.MoveToAttribute(atrIdx);
					{
						LearnAttribute( reader.Name, reader.Value);
					}
				} //for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
				// Moves the reader back from the last attribute to the element; IsEmptyElement and
				// Read below would otherwise work on an attribute node.
				reader.MoveToElement();
			}
			if ( reader.IsEmptyElement)
			{
				return true;
			}

			while ( reader.Read())
			{
				// The first EndElement seen is taken as this element's end, which relies on each
				// child handler reading its own subtree through its end tag.
				if( reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				if( reader.NodeType == XmlNodeType.Element)
				{
					switch( reader.Name)
					{
						default: AppendDefaultNodeList( reader); break;
					}//switch(reader.Name){
				}//if(reader.NodeType == XmlNodeType.Element){
			} //while (reader.Read())
			return true;
		}

		#endregion
	} 
}
