namespace JalvoRia.Xlsx
{
	using System.Xml;
	using JalvoRia.ExcelCreator;

	/// <summary>
	/// Non-visual properties of a connector. xdr:cNvCxnSpPr and xdr:cNvPr get typed fields, and any
	/// other child is kept as a default node.
	/// </summary>
	internal class CT_nvCxnSpPr:XlsxBase{
		#region fields

		internal CT_cNvCxnSpPr				cNvCxnSpPr;//(Non-Visual Connection Shape Drawing Properties) §5.1.2.1.17
		internal CT_cNvPr					cNvPr;//(Non-Visual Drawing Properties) §20.5.2.3
		#endregion
		#region constructor

		public CT_nvCxnSpPr() { }
		public CT_nvCxnSpPr( XmlReader reader, XlsxBase parent) 
		{
			SetParent( parent);
			GetElementData( reader);
		}
		protected override void Dispose( bool disposing)
		{
			if( disposed == false)
			{
				if( disposing)
				{
					// Only the references are dropped here. The children are not disposed by this
					// class.
					cNvCxnSpPr = null;//CT_cNvCxnSpPr (Non-Visual Connection Shape Drawing Properties) §5.1.2.1.17
					cNvPr = null;//CT_cNvPr (Non-Visual Drawing Properties) §20.5.2.3
				} //if(disposing)
			} //if( disposed == false)
			base.Dispose(disposing);
		} //protected override void Dispose( bool disposing)
		#endregion
		#region GetElementData
		internal override bool GetElementData( XmlReader reader)
		{
			SetOriginalNodeName(reader);
			if( reader.HasAttributes)
			{
				int atrCount = reader.AttributeCount;
				for ( int atrIdx = 0; atrIdx < atrCount; atrIdx++)
				{
					reader.MoveToAttribute(atrIdx);
					{
						LearnAttribute( reader.Name, reader.Value);
					}
				}//for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
				// This must run before the IsEmptyElement check. While the reader sits on an
				// attribute, that check would not describe the element.
				reader.MoveToElement();
			}
			// A self-closing element has no end tag. Reading on would consume the nodes that
			// follow it in the parent.
			if ( reader.IsEmptyElement)
			{ 
				return true;
			}
			while ( reader.Read())
			{
				if( reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				if( reader.NodeType == XmlNodeType.Element)
				{
					switch( reader.Name)
					{
						// Names are matched with the literal "xdr:" prefix, so the same element
						// under another prefix falls to the default branch.
						case "xdr:cNvCxnSpPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref cNvCxnSpPr ,reader); break;
						case "xdr:cNvPr":	   this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref cNvPr ,reader); break;
						default: AppendDefaultNodeList( reader); break;
					}//switch(reader.Name){
				}//if(reader.NodeType == XmlNodeType.Element){
			} //while (reader.Read())
			return true;
		}

		#endregion
	} 
}
