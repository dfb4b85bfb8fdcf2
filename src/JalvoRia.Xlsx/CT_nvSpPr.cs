/*
 * Holds the non-visual properties of a shape. Parsing keeps xdr:cNvPr and xdr:cNvSpPr in typed
 * fields and passes other children to AppendDefaultNodeList, and CT_sp.CreateNvSpPr uses the two
 * Create methods here to build both children for a new shape. The cNvPr built here gets fixed
 * non-empty name and descr values, while cNvSpPr carries the text box flag taken from the draw
 * value.
 */
namespace JalvoRia.Xlsx{using System;using System.Text; using System.Xml; using System.Collections;using System.Collections.Specialized;using System.Collections.Generic;using JalvoRia.ExcelCreator;internal class CT_nvSpPr:XlsxBase{
#region fields

internal CT_cNvPr cNvPr;//Non-Visual Drawing Properties
internal CT_cNvSpPr cNvSpPr;//Non-Visual Shape Drawing Properties

#endregion

#region constructor

public CT_nvSpPr(){}
public CT_nvSpPr(XmlReader reader, XlsxBase parent)
	{
	SetParent( parent);
	GetElementData(reader);
	}
protected override void Dispose( bool disposing)
	{
	if( disposed == false){
		if(disposing){
			cNvPr = null;//CT_cNvPr 
			cNvSpPr = null;//CT_cNvSpPr 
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
			{
			LearnAttribute(reader.Name, reader.Value);
			}
		}//for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
	reader.MoveToElement();
	}
	// Return before Read on a self-closing element so the loop does not run past this element.
	if (reader.IsEmptyElement) return true;
	while (reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement) break;
		if(reader.NodeType == XmlNodeType.Element){
			switch(reader.Name){
				case "xdr:cNvPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref cNvPr ,reader); break;
				case "xdr:cNvSpPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref cNvSpPr ,reader); break;
				default: AppendDefaultNodeList( reader); break;
				}//switch(reader.Name){
			}//if(reader.NodeType == XmlNodeType.Element){
		} //while (reader.Read())
	return true;
	}

#endregion

#region create new instance

internal CT_cNvPr CreateCNvPr( string tagName, XlsxDrawValue drawValue)
	{
	CT_cNvPr newElement = new CT_cNvPr();
	newElement.id = new XlsxBaseAttr();
	newElement.name = new XlsxBaseAttr();
	newElement.descr = new XlsxBaseAttr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	newElement.id.value = "0";
	// Fixed literal name and description; like id "0", neither is taken from drawValue.
	newElement.name.value = "図 0";
	newElement.descr.value = "NoName.jpg";
	newElement.LearnAttribute("id", null, newElement.id);
	newElement.LearnAttribute("name", null, newElement.name);
	newElement.LearnAttribute("descr", null, newElement.descr);
	SetModify();
	return newElement;
	}

internal CT_cNvSpPr CreateCNvSpPr( string tagName, XlsxDrawValue drawValue)
	{
	// Only txBox is set on the new element; its other members keep their defaults.
	CT_cNvSpPr newElement = new CT_cNvSpPr();
	newElement.txBox = new XlsxBaseAttr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	// isTextBox true gives txBox="1", false gives "0"; the attribute is always written, so an
	// ordinary shape is marked explicitly as not a text box.
	newElement.txBox.value = drawValue.isTextBox ? "1" : "0";
	newElement.LearnAttribute("txBox", null, newElement.txBox);
	SetModify();
	return newElement;
	}

#endregion
}//internal class CT_nvSpPr:XlsxBase{
}//namespace JalvoRia.Xlsx
