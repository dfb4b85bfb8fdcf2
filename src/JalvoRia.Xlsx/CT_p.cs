/*
 * Represents a text paragraph. Paragraph properties go into the pPr field, while runs, breaks and
 * end-of-paragraph properties are collected as array children rather than single fields. The
 * Create methods build a new paragraph's content from the txBody.writeStringData part of an
 * XlsxDrawValue. CreateR and CreateEndParaRPr both take the size from that same data, so they
 * share one font size.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_p : XlsxBase{
	internal CT_pPr pPr;
public CT_p()
{
}
public CT_p(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.pPr = null;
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
			case "a:pPr":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_pPr>(ref this.pPr, reader);
				break;
			case "a:endParaRPr":
				// Unlike pPr, these tags can occur many times in a paragraph, so each occurrence
				// goes through the array helper instead of into a single field.
				this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_rPr>(reader);
				break;
			case "a:r":
				this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_r>(reader);
				break;
			case "a:br":
				this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_r>(reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	return true;
}

/// <summary>
/// Registers the node with AddChild rather than AppendDefaultNodeList. The attribute values match
/// those CT_r.CreateRPr writes. sz is writeStringData.sz turned to text, so a size of 1100 becomes
/// "1100".
/// </summary>
internal CT_rPr CreateEndParaRPr(string tagName, XlsxDrawValue drawValue) {
    CT_rPr pObj = new CT_rPr();
    pObj.kumimoji = new XlsxBaseAttr();
    pObj.lang = new XlsxBaseAttr();
    pObj.altLang = new XlsxBaseAttr();
    pObj.sz = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AddChild(pObj);

    pObj.kumimoji.value = "1";
    pObj.lang.value = "en-US";
    pObj.altLang.value = "ja-JP";
    pObj.sz.value = drawValue.txBody.writeStringData.sz.ToString();
    pObj.LearnAttribute("kumimoji", null, pObj.kumimoji);
    pObj.LearnAttribute("lang", null, pObj.lang);
    pObj.LearnAttribute("altLang", null, pObj.altLang);
    pObj.LearnAttribute("sz", null, pObj.sz);

    this.SetModify();
    return pObj;
}


/// <summary>
/// The run is registered on this paragraph first. Its properties child is built next and its text
/// child last.
/// </summary>
internal CT_r CreateR(string tagName, XlsxDrawValue drawValue) {
    CT_r pObj = new CT_r();
    pObj.SetParent(this, tagName);
    this.AddChild(pObj);

    pObj.rPr = pObj.CreateRPr("a:rPr", drawValue);
    pObj.t = pObj.CreateT("a:t", drawValue);

    this.SetModify();
    return pObj;
}

/// <summary>
/// The alignment text is taken as given, for example "ctr", and the tag is always a:pPr. Here algn
/// is set before the node is appended to the paragraph, whereas the other Create methods append
/// first.
/// </summary>
internal CT_pPr CreatePPr(string algnpos) {
    CT_pPr pObj = new CT_pPr();
    pObj.algn = new XlsxBaseAttr();
    pObj.SetParent(this, "a:pPr");

    pObj.algn.value = algnpos;
    pObj.LearnAttribute("algn", null, pObj.algn);

    this.AppendDefaultNodeList(null, pObj);

    this.SetModify();
    return pObj;
}

}}
