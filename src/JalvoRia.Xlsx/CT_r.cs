/*
 * Represents a text run holding one properties child and one text child. Parsing accepts both the
 * a:-prefixed and the unprefixed tag names for those two children and stores either form in the
 * same field. CreateT and CreateRPr build the two children from drawValue.txBody.writeStringData.
 * CreateRPr adds optional parts, such as bold, italic, underline, colour and fonts, only when
 * their source value is set.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_r : XlsxBase{
	internal CT_rPr rPr;
	internal CT_t t;
public CT_r()
{
}
public CT_r(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.rPr = null;
		    this.t = null;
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
			case "a:rPr":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_rPr>(ref this.rPr, reader);
				break;
			case "a:t":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_t>(ref this.t, reader);
				break;
			// The unprefixed names go into the same fields as their a: forms, so either spelling
			// fills rPr or t.
			case "rPr":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_rPr>(ref this.rPr, reader);
				break;
			case "t":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_t>(ref this.t, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	return true;
}
internal CT_t CreateT(string tagName, XlsxDrawValue drawValue) {
    CT_t pObj = new CT_t();
    pObj.SetParent(this, tagName);
    // The run text becomes the node value before the node is appended. No attributes are added to
    // it.
    pObj.nodeValue = drawValue.txBody.writeStringData.t;
    AppendDefaultNodeList(null, pObj);

    this.SetModify();
    return pObj;
}

internal CT_rPr CreateRPr(string tagName, XlsxDrawValue drawValue) {
    CT_rPr pObj = new CT_rPr();
    pObj.kumimoji = new XlsxBaseAttr();
    pObj.lang = new XlsxBaseAttr();
    pObj.altLang = new XlsxBaseAttr();
    pObj.sz = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    // Four attributes are written on every call: kumimoji "1", lang "en-US", altLang "ja-JP", and
    // sz from writeStringData.sz as text.
    pObj.kumimoji.value = "1";
    pObj.lang.value = "en-US";
    pObj.altLang.value = "ja-JP";
    pObj.sz.value = drawValue.txBody.writeStringData.sz.ToString();
    pObj.LearnAttribute("kumimoji", null, pObj.kumimoji);
    pObj.LearnAttribute("lang", null, pObj.lang);
    pObj.LearnAttribute("altLang", null, pObj.altLang);
    pObj.LearnAttribute("sz", null, pObj.sz);

    // Bold and italic are integer flags. Any non-zero value, 1 or -1 alike, writes the attribute
    // as "1". Zero leaves the attribute out rather than writing "0".
    if (drawValue.txBody.writeStringData.b != 0) {
        pObj.b = new XlsxBaseAttr();
        pObj.b.value = "1";
        pObj.LearnAttribute("b", null, pObj.b);
    }

    if (drawValue.txBody.writeStringData.i != 0) {
        pObj.i = new XlsxBaseAttr();
        pObj.i.value = "1";
        pObj.LearnAttribute("i", null, pObj.i);
    }

    // Underline is copied as text, so a value such as "sng" passes through unchanged. A null or
    // empty value writes nothing.
    if (!string.IsNullOrEmpty(drawValue.txBody.writeStringData.u)) {
        pObj.u = new XlsxBaseAttr();
        pObj.u.value = drawValue.txBody.writeStringData.u;
        pObj.LearnAttribute("u", null, pObj.u);
    }

    //字体颜色
    if (!string.IsNullOrEmpty(drawValue.txBody.writeStringData.rPr_solidFill.srgbClr_val)) {
        // The colour child belongs to the properties node, so its parent and node-list
        // registration are on pObj rather than on this run.
        CT_solidFill rPr_solidFill = new CT_solidFill();
        rPr_solidFill.SetParent(pObj, "a:solidFill");
        rPr_solidFill.srgbClr = rPr_solidFill.CreateSrgbClr("a:srgbClr", drawValue.txBody.writeStringData.rPr_solidFill.srgbClr_val);
        pObj.solidFill = rPr_solidFill;
        pObj.AppendDefaultNodeList(null, rPr_solidFill);
    }

    // The Latin font is added only when its typeface is non-empty. pitchFamily and charset are
    // always written through ToString, even when zero, so pitchFamily 34 and charset 0 give "34"
    // and "0".
    if (!string.IsNullOrEmpty(drawValue.txBody.writeStringData.latin.typeface)) {
        CT_latin latin = new CT_latin();
        latin.typeface = new XlsxBaseAttr();
        latin.pitchFamily = new XlsxBaseAttr();
        latin.charset = new XlsxBaseAttr();
        latin.SetParent(pObj, "a:latin");
        latin.typeface.value = drawValue.txBody.writeStringData.latin.typeface;
        latin.pitchFamily.value = drawValue.txBody.writeStringData.latin.pitchFamily.ToString();
        latin.charset.value = drawValue.txBody.writeStringData.latin.charset.ToString();
        latin.LearnAttribute("typeface", null, latin.typeface);
        latin.LearnAttribute("pitchFamily", null, latin.pitchFamily);
        latin.LearnAttribute("charset", null, latin.charset);
        pObj.latin = latin;
        pObj.AppendDefaultNodeList(null, latin);
    }

    // The East Asian font reuses CT_latin under the tag a:ea and is filled the same way from
    // writeStringData.ea.
    if (!string.IsNullOrEmpty(drawValue.txBody.writeStringData.ea.typeface)) {
        CT_latin ea = new CT_latin();
        ea.typeface = new XlsxBaseAttr();
        ea.pitchFamily = new XlsxBaseAttr();
        ea.charset = new XlsxBaseAttr();
        ea.SetParent(pObj, "a:ea");
        ea.typeface.value = drawValue.txBody.writeStringData.ea.typeface;
        ea.pitchFamily.value = drawValue.txBody.writeStringData.ea.pitchFamily.ToString();
        ea.charset.value = drawValue.txBody.writeStringData.ea.charset.ToString();
        ea.LearnAttribute("typeface", null, ea.typeface);
        ea.LearnAttribute("pitchFamily", null, ea.pitchFamily);
        ea.LearnAttribute("charset", null, ea.charset);
        pObj.ea = ea;
        pObj.AppendDefaultNodeList(null, ea);
    }

    // SetModify is called on the run, not on the properties node that received the attributes.
    this.SetModify();
    return pObj;
}

}}
