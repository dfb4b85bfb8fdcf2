/*
 * Holds a shape's text body: body properties, a list style and a:p paragraphs. Parsing keeps
 * bodyPr and lstStyle in fields and passes each a:p to GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_p>, so
 * paragraphs have no field of their own. CT_sp.CreateTxBody builds a new body by calling
 * CreateBodyPr, CreateLstStyle and CreateP in that order, and ChangeString later rewrites the text
 * of an existing body.
 */
namespace JalvoRia.Xlsx{using System;using System.Text; using System.Xml; using System.Collections;using System.Collections.Specialized;using System.Collections.Generic;using JalvoRia.ExcelCreator;using System.Drawing;internal class CT_txBody:XlsxBase{
#region fields

internal CT_bodyPr bodyPr;//CT_TextBodyProperties (Drawing Text Body Properties) §5.1.5.1.1
internal CT_lstStyle lstStyle;//CT_TextListStyle (Text List Styles) §5.1.5.1.1

#endregion

#region constructor

public CT_txBody(){}
public CT_txBody(XmlReader reader, XlsxBase parent)
	{
	SetParent( parent);
	GetElementData(reader);
	}
protected override void Dispose( bool disposing)
	{
	if( disposed == false){
		if(disposing){
			bodyPr = null;//CT_bodyPr 
			lstStyle = null;//CT_lstStyle 
		} //if(disposing)
	} //if( disposed == false){
	base.Dispose(disposing);
	} //protected override void Dispose( bool disposing)

#endregion

#region GetElementData

internal override bool GetElementData(XmlReader reader){
	SetOriginalNodeName(reader);
	if(reader.HasAttributes){
	int atrCount = reader.AttributeCount;
		for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
		reader.MoveToAttribute(atrIdx);
			LearnAttribute(reader.Name, reader.Value);
		}//for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
	reader.MoveToElement();
	}
	if (reader.IsEmptyElement) return true;
	while (reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement) break;
		if(reader.NodeType == XmlNodeType.Element){
			switch(reader.Name){
				case "a:bodyPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref bodyPr ,reader); break;
				// Paragraphs can repeat, so they go through the array helper instead of a single
				// ref field.
				case "a:p": this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_p>(reader); break;
				case "a:lstStyle": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref lstStyle ,reader); break;
				default: AppendDefaultNodeList( reader); break;
				}//switch(reader.Name){
			}//if(reader.NodeType == XmlNodeType.Element){
		} //while (reader.Read())
	return true;
	}

#endregion

#region create new instance
internal CT_p CreateP(string tagName, XlsxDrawValue drawValue)
	{
	CT_p newElement = new CT_p();
	newElement.SetParent(this, tagName);
	// The paragraph goes in through AddChild rather than AppendDefaultNodeList, and no field of
	// this class refers to it.
	AddChild( newElement, -1, null);
	// A paragraph properties child is added only when an alignment string is given, and that
	// string is passed on to CreatePPr.
	if(string.IsNullOrEmpty(drawValue.txBody.writeStringData.align) == false)
		{
		newElement.pPr = newElement.CreatePPr(drawValue.txBody.writeStringData.align);
		}
	
	// The run is made before the end-of-paragraph run properties, the order they take inside a:p.
	newElement.CreateR("a:r", drawValue);
	newElement.CreateEndParaRPr("a:endParaRPr", drawValue);
	SetModify();
	return newElement;
	}
internal CT_lstStyle CreateLstStyle(string tagName, XlsxDrawValue drawValue)
	{
	CT_lstStyle newElement = new CT_lstStyle();
	newElement.SetParent(this, tagName);
	AppendDefaultNodeList(null,newElement);
	SetModify();
	return newElement;
	}
internal CT_bodyPr CreateBodyPr(string tagName, XlsxDrawValue drawValue)
	{
	CT_bodyPr newElement = new CT_bodyPr();
	newElement.wrap = new XlsxBaseAttr();
	newElement.rtlCol = new XlsxBaseAttr();
	newElement.anchor = new XlsxBaseAttr();
	newElement.SetParent(this, tagName);
	AppendDefaultNodeList(null,newElement);
	// vert is written only for positive values, so zero or a negative number leaves the attribute
	// out.
	if(drawValue.txBody.vert > 0)
		{
		newElement.vert = new XlsxBaseAttr();
		newElement.vert.value = ST_TextVerticalType.GetName(drawValue.txBody.vert);
		newElement.LearnAttribute("vert", null, newElement.vert);
		}
	newElement.wrap.value = "square";
	newElement.rtlCol.value = "0";
	// anchor of zero or less becomes "t"; other values are named by ST_TextAnchoringType.GetName.
	newElement.anchor.value = drawValue.txBody.anchor <= 0 ? "t" : ST_TextAnchoringType.GetName(drawValue.txBody.anchor);
	newElement.LearnAttribute("wrap", null, newElement.wrap);
	newElement.LearnAttribute("rtlCol", null, newElement.rtlCol);
	newElement.LearnAttribute("anchor", null, newElement.anchor);
	SetModify();
	return newElement;
	}

#endregion

#region raw access

/// <summary>
/// 雑アクセス
/// ボタン・セルコラボなどの「マクロ対応の図形」の「テキスト」部分の変更に利用される
/// </summary>
internal bool ChangeString(string newString)
	{
	// The a:p child found here is cast to CT_p; when there is none the method returns false and
	// nothing is changed.
	CT_p p = (CT_p)KeepOnlyOneChild("a:p");
	//指定文字列を中身に持つタグ
	if(p == null) return false;
	CT_r r = (CT_r)p.KeepOnlyOneChild("a:r");
	//テキスト部分変更
	if(r != null && r.t != null)
		r.t.nodeValue = XlsxShared.RemoveControlString(newString);
	// true is returned once a paragraph exists, even when it has no run or the run has no t
	// element, in which case the text stays as it was; when it is replaced, control characters are
	// first removed from newString.
	return true;
	}

#endregion
}//internal class CT_txBody:XlsxBase{
}//namespace JalvoRia.Xlsx
