/*
 * Holds a non-visual picture-properties element that is either read from a drawing part or built
 * for a new picture. The constructor that takes an XmlReader sets the parent, then parses
 * attributes and children in one pass, keeping a:picLocks in a field and handing every other child
 * to AppendDefaultNodeList. CreatePicLocks builds that lock child for a newly added picture.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_cNvPicPr : XlsxBase{
	internal CT_picLocks picLocks;
public CT_cNvPicPr()
{
}
public CT_cNvPicPr(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.picLocks = null;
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
		// Returning here for an empty element keeps the loop below from reading past it into the
		// parent's remaining nodes.
		return true;
	}

	// 要素を処理する
	while(reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement){
			break;
		}
		else if(reader.NodeType == XmlNodeType.Element){
			switch (reader.Name){
			case "a:picLocks":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_picLocks>(ref this.picLocks, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	return true;
}

/// <summary>
/// drawValue is not read. The new node is registered through AppendDefaultNodeList and returned,
/// but it is not stored in the picLocks field.
/// </summary>
internal CT_picLocks CreatePicLocks(string tagName, XlsxDrawValue drawValue) {
    CT_picLocks pObj = new CT_picLocks();
    pObj.noChangeAspect = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    // The value is set before LearnAttribute registers the prepared attribute object under
    // noChangeAspect. Null is passed as the raw text and the object is passed instead.
    pObj.noChangeAspect.value = "1";
    pObj.LearnAttribute("noChangeAspect", null, pObj.noChangeAspect);
    return pObj;
}

}}
