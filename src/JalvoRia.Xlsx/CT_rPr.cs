/*
 * Holds the run-properties element of DrawingML text. GetElementData maps each of eighteen known
 * attributes to its own XlsxBaseAttr field. It maps each of seven known children (two fonts, four
 * fills and a line) to a child field. Unknown names are still kept through LearnAttribute or
 * AppendDefaultNodeList. The class builds nothing itself; CT_r.CreateRPr and CT_p.CreateEndParaRPr
 * fill instances by setting these fields directly and registering them.
 */
#region Using directives

using System;
using System.Xml;

using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;


#endregion

namespace JalvoRia.Xlsx {
	internal class CT_rPr : XlsxBase{
	internal XlsxBaseAttr altLang;
	internal XlsxBaseAttr b;
	internal XlsxBaseAttr baseline;
	internal XlsxBaseAttr cap;
	internal XlsxBaseAttr dirty;
	internal XlsxBaseAttr err;
	internal XlsxBaseAttr i;
	internal XlsxBaseAttr kern;
	internal XlsxBaseAttr kumimoji;
	internal XlsxBaseAttr lang;
	internal XlsxBaseAttr noProof;
	internal XlsxBaseAttr normalizeH;
	internal XlsxBaseAttr smtClean;
	internal XlsxBaseAttr smtId;
	internal XlsxBaseAttr spc;
	internal XlsxBaseAttr strike;
	internal XlsxBaseAttr sz;
	internal XlsxBaseAttr u;
	internal CT_latin latin;
	/// <summary>
	/// ea shares the CT_latin type because the East Asian font element has the same typeface,
	/// pitchFamily and charset attributes.
	/// </summary>
	internal CT_latin ea;
	internal CT_solidFill solidFill;
	internal CT_ln ln;
	/// <summary>
	/// noFill has no dedicated class, so a plain XlsxBase node stands for it.
	/// </summary>
	internal XlsxBase noFill;
	internal CT_gradFill gradFill;
	internal CT_blipFill blipFill;
public CT_rPr()
{
}
public CT_rPr(System.Xml.XmlReader reader, XlsxBase parent)
{
    this.SetParent(parent,null);
	GetElementData(reader);
}
/// <summary>
/// Clears the seven child-element references and leaves the attribute fields as they are.
/// </summary>
protected override void Dispose(bool disposing)
{
    if (!this.disposed){
		if (disposing){
		    this.latin = null;
		    this.ea = null;
		    this.solidFill = null;
		    this.ln = null;
		    this.noFill = null;
		    this.gradFill = null;
		    this.blipFill = null;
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

			// The switch compares the raw reader name, so these cases match only these exact
			// unprefixed names. A prefixed or differently cased name falls to the default branch.
			switch (reader.Name){
			case "altLang":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.altLang, reader);
				break;
			case "b":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.b, reader);
				break;
			case "baseline":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.baseline, reader);
				break;
			case "cap":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.cap, reader);
				break;
			case "dirty":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.dirty, reader);
				break;
			case "err":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.err, reader);
				break;
			case "i":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.i, reader);
				break;
			case "kern":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.kern, reader);
				break;
			case "kumimoji":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.kumimoji, reader);
				break;
			case "lang":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.lang, reader);
				break;
			case "noProof":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.noProof, reader);
				break;
			case "normalizeH":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.normalizeH, reader);
				break;
			case "smtClean":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.smtClean, reader);
				break;
			case "smtId":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.smtId, reader);
				break;
			case "spc":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.spc, reader);
				break;
			case "strike":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.strike, reader);
				break;
			case "sz":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.sz, reader);
				break;
			case "u":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.u, reader);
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
		// An a:rPr written as a single self-closing tag keeps its attributes and returns here
		// without reading further.
		return true;
	}

	// 要素を処理する
	while(reader.Read()){
		// The loop ends at the first end tag it meets. That tag is this element's own only if each
		// child handler has consumed its whole subtree.
		if(reader.NodeType == XmlNodeType.EndElement){
			break;
		}
		else if(reader.NodeType == XmlNodeType.Element){
			switch (reader.Name){
			// a:latin and a:ea both parse into CT_latin but are stored in separate fields.
			case "a:latin":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_latin>(ref this.latin, reader);
				break;
			case "a:ea":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_latin>(ref this.ea, reader);
				break;
			case "a:solidFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_solidFill>(ref this.solidFill, reader);
				break;
			case "a:ln":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_ln>(ref this.ln, reader);
				break;
			case "a:noFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<XlsxBase>(ref this.noFill, reader);
				break;
			case "a:gradFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_gradFill>(ref this.gradFill, reader);
				break;
			case "a:blipFill":
				this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_blipFill>(ref this.blipFill, reader);
				break;
			default:
				this.AppendDefaultNodeList(reader);
				break;
		}}
	}
	// The result is true on every path, so a caller cannot tell from it whether any child was
	// found.
	return true;
}
}}
