/*
 * Represents a shape style made of four reference children, for line, effect, fill and font, all
 * parsed into the CT_lnRef type. The Create methods build a fixed default style. CreateFontRef
 * points at the minor font with scheme colour dk1. CreateLnRef gives index 0 with an scRGB colour
 * child. CreateScrgbClr makes a black scRGB colour with r, g and b all "0". None of them reads its
 * drawValue argument, so every call gives the same result apart from the tag name.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_style : XlsxBase{
	internal CT_lnRef lnRef;
	/// <summary>
	/// effectRef, fillRef and fontRef share CT_lnRef because they carry the same idx attribute and
	/// colour child.
	/// </summary>
	internal CT_lnRef effectRef;
	internal CT_lnRef fillRef;
	internal CT_lnRef fontRef;
public CT_style()
{
}
public CT_style(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.lnRef = null;
		    this.effectRef = null;
		    this.fillRef = null;
		    this.fontRef = null;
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
			case "a:lnRef":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_lnRef>(ref this.lnRef, reader);
				break;
			case "a:effectRef":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_lnRef>(ref this.effectRef, reader);
				break;
			case "a:fillRef":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_lnRef>(ref this.fillRef, reader);
				break;
			case "a:fontRef":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_lnRef>(ref this.fontRef, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	return true;
}
internal  CT_lnRef CreateFontRef(string tagName, XlsxDrawValue drawValue) {
    CT_lnRef pObj = new CT_lnRef();
    pObj.idx = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    pObj.idx.value = "minor";
    pObj.LearnAttribute("idx", null, pObj.idx);
    // CreateSchemeClr receives null instead of drawValue. Its val is overwritten with "dk1" right
    // after, so whatever it chose is replaced.
    pObj.schemeClr = pObj.CreateSchemeClr("a:schemeClr", null);
    pObj.schemeClr.val.value = "dk1";

    this.SetModify();
    return pObj;
}


internal  CT_lnRef CreateLnRef(string tagname, XlsxDrawValue pDrawValue) {
    CT_lnRef pObj = new CT_lnRef();
    pObj.idx = new XlsxBaseAttr();
    pObj.SetParent(this, tagname);
    this.AppendDefaultNodeList(null, pObj);

    // The colour child is built before idx is set. idx is fixed at "0" whatever style is wanted.
    pObj.scrgbClr = pObj.CreateScrgbClr("a:scrgbClr");
    pObj.idx.value = "0";
    pObj.LearnAttribute("idx", null, pObj.idx);

    this.SetModify();
    return pObj;
}

internal CT_scrgbClr CreateScrgbClr(string tagName, XlsxDrawValue drawValue) {
    CT_scrgbClr pObj = new CT_scrgbClr();
    pObj.r = new XlsxBaseAttr();
    pObj.g = new XlsxBaseAttr();
    pObj.b = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    pObj.r.value = "0";
    pObj.g.value = "0";
    pObj.b.value = "0";
    pObj.LearnAttribute("r", null, pObj.r);
    pObj.LearnAttribute("g", null, pObj.g);
    pObj.LearnAttribute("b", null, pObj.b);

    this.SetModify();
    return pObj;
}

}}
