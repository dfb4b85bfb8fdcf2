/*
 * Represents a DrawingML line element. Its algn, cap, cmpd and w attributes are captured into
 * typed fields, and its fill, dash and end children go into child fields. Any other attribute goes
 * to LearnAttribute and any other child to AppendDefaultNodeList. The Create methods build fresh
 * children from the ln section of an XlsxDrawValue: each attaches the new node to this line, fills
 * its attributes where it has any, calls SetModify, and returns the node without storing it in a
 * field. Head and tail ends share the CT_headEnd type and differ only in which drawValue fields
 * they copy.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_ln : XlsxBase{
	internal XlsxBaseAttr algn;
	internal XlsxBaseAttr cap;
	internal XlsxBaseAttr cmpd;
	internal XlsxBaseAttr w;
	internal CT_solidFill solidFill;
	internal CT_prstDash prstDash;
	internal CT_headEnd headEnd;
	/// <summary>
	/// The tail end reuses CT_headEnd because both ends carry the same type, w and len attributes.
	/// </summary>
	internal CT_headEnd tailEnd;
	internal XlsxBase noFill;
	internal CT_gradFill gradFill;
public CT_ln()
{
}
public CT_ln(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.solidFill = null;
		    this.prstDash = null;
		    this.headEnd = null;
		    this.tailEnd = null;
		    this.noFill = null;
		    this.gradFill = null;
	}}
	base.Dispose(disposing);
}
internal override bool GetElementData(System.Xml.XmlReader reader)
{
    this.SetOriginalNodeName(reader);

	// 属性を取得する
	if(reader.HasAttributes){
		// Attributes are visited by index. Names other than the four listed go to LearnAttribute
		// with their raw text and get no typed field.
		for(int i=0, max_i=reader.AttributeCount; i<max_i; i++){
			// Attribute へ移動
			reader.MoveToAttribute(i);

			switch (reader.Name){
			case "algn":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.algn, reader);
				break;
			case "cap":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.cap, reader);
				break;
			case "cmpd":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.cmpd, reader);
				break;
			case "w":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.w, reader);
				break;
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
		// A line written as a single self-closing tag keeps its attributes and ends here with no
		// children.
		return true;
	}

	// 要素を処理する
	while(reader.Read()){
		// The first end tag met ends this line. This relies on each child handler leaving the
		// reader on that child's own end tag. Text and whitespace nodes match neither branch and
		// are skipped.
		if(reader.NodeType == XmlNodeType.EndElement){
			break;
		}
		else if(reader.NodeType == XmlNodeType.Element){
			switch (reader.Name){
			case "a:solidFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_solidFill>(ref this.solidFill, reader);
				break;
			case "a:prstDash":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_prstDash>(ref this.prstDash, reader);
				break;
			case "a:headEnd":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_headEnd>(ref this.headEnd, reader);
				break;
			case "a:tailEnd":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_headEnd>(ref this.tailEnd, reader);
				break;
			case "a:noFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<XlsxBase>(ref this.noFill, reader);
				break;
			case "a:gradFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_gradFill>(ref this.gradFill, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	return true;
}

/// <summary>
/// The colour child depends on drawValue. A non-empty srgbClr_val, say "FF0000", is passed to
/// CreateSrgbClr to make an a:srgbClr. A null or empty value falls back to an a:schemeClr built
/// from the whole drawValue.
/// </summary>
internal CT_solidFill CreateSolidFill(string tagName, XlsxDrawValue drawValue) {
    CT_solidFill pObj = new CT_solidFill();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    if (!string.IsNullOrEmpty(drawValue.ln.solidFill.srgbClr_val)) {
        pObj.srgbClr = pObj.CreateSrgbClr("a:srgbClr", drawValue.ln.solidFill.srgbClr_val);
    } else {
        pObj.schemeClr = pObj.CreateSchemeClr("a:schemeClr", drawValue);
    }

    this.SetModify();
    return pObj;
}

/// <summary>
/// a:noFill carries no attributes or children, so a plain XlsxBase node with only a tag name stands
/// for it.
/// </summary>
internal XlsxBase CreateNoFill(string tagName, XlsxDrawValue drawValue) {
    XlsxBase pObj = new XlsxBase();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    this.SetModify();
    return pObj;
}

/// <summary>
/// The dash preset text is copied unchanged from drawValue.ln.prstDash.
/// </summary>
internal CT_prstDash CreatePrstDash(string tagName, XlsxDrawValue drawValue) {
    CT_prstDash pObj = new CT_prstDash();
    pObj.val = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    pObj.val.value = drawValue.ln.prstDash;
    pObj.LearnAttribute("val", null, pObj.val);

    this.SetModify();
    return pObj;
}

/// <summary>
/// The attributes are filled from the headEnd_ fields of drawValue and registered in the order
/// type, w, len.
/// </summary>
internal  CT_headEnd CreateHeadEnd(string tagName, XlsxDrawValue drawValue) {
    CT_headEnd pObj = new CT_headEnd();
    pObj.type = new XlsxBaseAttr();
    pObj.w = new XlsxBaseAttr();
    pObj.len = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    pObj.type.value = drawValue.ln.headEnd_type;
    pObj.w.value = drawValue.ln.headEnd_w;
    pObj.len.value = drawValue.ln.headEnd_len;
    pObj.LearnAttribute("type", null, pObj.type);
    pObj.LearnAttribute("w", null, pObj.w);
    pObj.LearnAttribute("len", null, pObj.len);

    this.SetModify();
    return pObj;
}

/// <summary>
/// Mirrors CreateHeadEnd but reads the tailEnd_ fields. The element's name comes from the tagName
/// passed in.
/// </summary>
internal  CT_headEnd CreateTailEnd(string tagName, XlsxDrawValue drawValue) {
    CT_headEnd pObj = new CT_headEnd();
    pObj.type = new XlsxBaseAttr();
    pObj.w = new XlsxBaseAttr();
    pObj.len = new XlsxBaseAttr();
    pObj.SetParent(this, tagName);
    this.AppendDefaultNodeList(null, pObj);

    pObj.type.value = drawValue.ln.tailEnd_type;
    pObj.w.value = drawValue.ln.tailEnd_w;
    pObj.len.value = drawValue.ln.tailEnd_len;
    pObj.LearnAttribute("type", null, pObj.type);
    pObj.LearnAttribute("w", null, pObj.w);
    pObj.LearnAttribute("len", null, pObj.len);

    this.SetModify();
    return pObj;
}

}}
