/*
 * Models an anchor's starting position as four integer children: column, column offset, row and
 * row offset, each kept as its own node. GetElementData fills those fields from the reader and
 * then copies their text into a private XlsxDrawRect as integers. The rectangle therefore holds
 * values only after parsing reaches the end of the element. CreateChild adds one empty integer
 * child under a given tag name for building new anchors.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_from : XlsxBase{
	internal CT_COMMON_has_int_only col;
	internal CT_COMMON_has_int_only colOff;
	internal CT_COMMON_has_int_only row;
	internal CT_COMMON_has_int_only rowOff;
    private XlsxDrawRect drawRect = new XlsxDrawRect();
public CT_from()
{
}
public CT_from(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.col = null;
		    this.colOff = null;
		    this.row = null;
		    this.rowOff = null;
	}}
	base.Dispose(disposing);
}
internal override bool GetElementData(System.Xml.XmlReader reader)
{
    this.SetOriginalNodeName(reader);

	// 属性を取得する
	if(reader.HasAttributes){
		for(int i=0, max_i=reader.AttributeCount; i<max_i; i++){
			// Attribute へ移動
			reader.MoveToAttribute(i);

			switch (reader.Name){
			default:
                this.LearnAttribute(reader.Name, reader.Value, null);
				break;
			}
		}

		// Element へ戻る
		reader.MoveToElement();
	}

	// 空の Element の場合は終了する
	if(reader.IsEmptyElement){
		return true;
	}

	// 要素を処理する
	while(reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement){
			break;
		}
		else if(reader.NodeType == XmlNodeType.Element){
			switch (reader.Name){
			case "xdr:col":
				// These four children use the _WITH_VALUE variant because their text content is
				// read back from nodeValue after the loop.
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref this.col, reader);
				break;
			case "xdr:colOff":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref this.colOff, reader);
				break;
			case "xdr:row":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref this.row, reader);
				break;
			case "xdr:rowOff":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE_WITH_VALUE<CT_COMMON_has_int_only>(ref this.rowOff, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}

    // int.TryParse writes 0 when the text is not an integer and throws no exception. So "12" gives
    // 12, while "12.5" or an empty value gives 0.
    int.TryParse(this.col.nodeValue, out drawRect.col);
    int.TryParse(this.colOff.nodeValue, out drawRect.colOff);
    int.TryParse(this.row.nodeValue, out drawRect.row);
    int.TryParse(this.rowOff.nodeValue, out drawRect.rowOff);

	return true;
}
/// <summary>
/// The child is created without a value or attributes. Nothing here sets nodeValue, and the node is
/// not stored in col, colOff, row or rowOff.
/// </summary>
internal CT_COMMON_has_int_only CreateChild(string tagName) {
    CT_COMMON_has_int_only pObj = new CT_COMMON_has_int_only();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    return pObj;
}

}}
