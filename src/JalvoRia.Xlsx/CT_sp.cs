/*
 * Represents a drawing shape that is both read from and built for a drawing part. Parsing stores
 * the four known attributes through GET_ELEMNTDATA_MACRO_ATTRIBUTES and the nvSpPr, spPr, style
 * and txBody children in fields, keeping everything else through the generic lists. To build a
 * shape, each Create method makes one child from a shared XlsxDrawValue, lets that child's own
 * Create methods add the grandchildren, appends it here and calls SetModify. Both constructors set
 * optionParam to XlsxDrawType.Shape.
 */
namespace JalvoRia.Xlsx{
using System;using System.Text;using System.Drawing;using System.Xml; using System.Collections;using System.Collections.Specialized;using System.Collections.Generic;using JalvoRia.ExcelCreator;
internal class CT_sp:XlsxBaseDrw{
#region fields
internal XlsxBaseAttr fLocksText;//(Text Lock) §5.1.2.1.47
internal XlsxBaseAttr fPublished;//(Published Flag) §5.1.2.1.47
internal XlsxBaseAttr macro;//(Macro)
internal XlsxBaseAttr textlink;//Text Link
internal CT_nvSpPr nvSpPr;//Non-Visual Properties for a Shape §5.1.2.1.29
internal CT_spPr spPr;//? Shape Visual Shape Properties
internal CT_style style;//? Shape Style (Shape Style) §5.1.2.1.32
internal CT_txBody txBody;//txBody(Shape Text Body)¶ §5.1.2.1.31
#endregion

#region constructor

public CT_sp(){optionParam = XlsxDrawType.Shape;}
public CT_sp(XmlReader reader, XlsxBase parent)
	{
	SetParent( parent);
	GetElementData(reader);
	optionParam = XlsxDrawType.Shape;
	}

protected override void Dispose( bool disposing)
	{
	if( disposed == false){
		if(disposing){
			nvSpPr = null; //CT_nvSpPr 
			spPr = null; //CT_spPr 
			style = null; //CT_style 
			txBody = null; //CT_txBody 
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
			// Known attribute names go to their typed fields; any other name is still kept through
			// LearnAttribute so it is not dropped.
			switch(reader.Name){
			case "fLocksText":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref fLocksText, reader); break;
			case "fPublished":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref fPublished, reader); break;
			case "macro":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref macro, reader); break;
			case "textlink":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref textlink, reader); break;
			default:
			LearnAttribute( reader.Name, reader.Value);
				break;
			}//switch(reader.Name){
		}//for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
	reader.MoveToElement();
	}
	if (reader.IsEmptyElement) return true;

	// Each known child is handed to a helper together with its field by ref; unknown child names
	// fall to AppendDefaultNodeList so this node still holds them.
	while (reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement) break;
		if(reader.NodeType == XmlNodeType.Element){
			switch(reader.Name){
				case "xdr:nvSpPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref nvSpPr ,reader); break;
				case "xdr:spPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref spPr ,reader); break;
				case "xdr:style": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref style ,reader); break;
				case "xdr:txBody": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref txBody ,reader); break;
				default: AppendDefaultNodeList( reader); break;
				}//switch(reader.Name){
			}//if(reader.NodeType == XmlNodeType.Element){
		} //while (reader.Read())
	return true;
	}

#endregion
/// <summary>
/// cNvPr is created before cNvSpPr, and because each is appended as it is made, this call order is
/// the order they take under nvSpPr.
/// </summary>
internal CT_nvSpPr CreateNvSpPr( string tagName, XlsxDrawValue drawValue)
	{
	CT_nvSpPr newElement = new CT_nvSpPr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	newElement.cNvPr = newElement.CreateCNvPr("xdr:cNvPr", drawValue);
	newElement.cNvSpPr = newElement.CreateCNvSpPr("xdr:cNvSpPr", drawValue);
	SetModify();
	return newElement;
	}
internal CT_spPr CreateSpPr( string tagName, XlsxDrawValue drawValue)
	{
	CT_spPr newElement = new CT_spPr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	newElement.xfrm = newElement.CreateXfrm("a:xfrm", drawValue);
	newElement.prstGeom = newElement.CreatePrstGeom("a:prstGeom", drawValue);
	// Exactly one fill child is made: noFill when isNoFill is set, otherwise solidFill, whose RGB
	// or scheme color CT_spPr picks from drawValue.
	if(drawValue.isNoFill)
		{
		newElement.noFill = newElement.CreateNoFill("a:noFill", drawValue);
		}
	else
		{
		newElement.solidFill = newElement.CreateSolidFill("a:solidFill", drawValue);
		}
	// The outline comes after the fill, following the DrawingML shape property sequence of
	// transform, geometry, fill and then line.
	newElement.ln = newElement.CreateLn("a:ln", drawValue);
	
	SetModify();
	return newElement;
	}
internal CT_txBody CreateTxBody( string tagName, XlsxDrawValue drawValue)
	{
	CT_txBody newElement = new CT_txBody();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);

	newElement.bodyPr = newElement.CreateBodyPr("a:bodyPr", drawValue);
	newElement.lstStyle = newElement.CreateLstStyle("a:lstStyle", drawValue);
	// The paragraph is not stored in a field here; CreateP adds it to the text body's children
	// itself.
	newElement.CreateP("a:p", drawValue);
	SetModify();
	return newElement;
	}
internal CT_style CreateStyle( string tagName, XlsxDrawValue drawValue)
	{
	
	CT_style newElement = new CT_style();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	//色の不思議
	newElement.lnRef = newElement.CreateLnRef("a:lnRef", drawValue);
	// fillRef and effectRef are built with the same CreateLnRef call as lnRef, differing only in
	// tag name.
	newElement.fillRef = newElement.CreateLnRef("a:fillRef", drawValue);
	newElement.effectRef = newElement.CreateLnRef("a:effectRef", drawValue);
	newElement.fontRef = newElement.CreateFontRef("a:fontRef", drawValue);
	SetModify();
	return newElement;
	}
}//internal class CT_sp:XlsxBaseDrw{
}//namespace JalvoRia.Xlsx
