namespace JalvoRia.Xlsx{using System;using System.Text;using System.Drawing;using System.Xml; using System.Collections;using System.Collections.Specialized;using System.Collections.Generic;using JalvoRia.ExcelCreator;
/// <summary>
/// Picture element. Both constructors set optionParam to Picture, so the draw type is known before
/// parsing starts.
/// </summary>
internal class CT_pic:XlsxBaseDrw{
#region fields

internal XlsxBaseAttr Attributes;
internal XlsxBaseAttr fPublished;//Published Flag for Pictures

internal CT_blipFill blipFill;//Picture Fill 
internal CT_nvPicPr nvPicPr;//Non-Visual Picture Properties 
internal CT_spPr spPr;//CT_ShapeProperties (Shape Properties) 
internal CT_style style;//Shape Style Reference

#endregion

#region constructor
public CT_pic(){optionParam = XlsxDrawType.Picture;}
public CT_pic(XmlReader reader, XlsxBase parent)
	{
	optionParam = XlsxDrawType.Picture;
	SetParent( parent);
	GetElementData(reader);
	}

protected override void Dispose( bool disposing)
	{
	if( disposed == false){
		if(disposing){
			blipFill = null;
			nvPicPr = null;
			spPr = null;
			style = null;
		} //if(disposing)
	} //if( disposed == false){
	base.Dispose(disposing);
	}

#endregion

#region GetElementData

internal override bool GetElementData(XmlReader reader)
	{
	SetOriginalNodeName(reader);
	// Every attribute of this element, fPublished included, goes through LearnAttribute rather
	// than a typed field.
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
	if (reader.IsEmptyElement) return true;
	while (reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement) break;
		if(reader.NodeType == XmlNodeType.Element){
			// Only these three children get typed fields. Any other child, xdr:style included, is
			// kept as a default node.
			switch(reader.Name){
				case "xdr:nvPicPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref nvPicPr ,reader); break;
				case "xdr:blipFill": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref blipFill ,reader); break;
				case "xdr:spPr": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref spPr ,reader); break;
				default: AppendDefaultNodeList( reader); break;
				}//switch(reader.Name){
			}//if(reader.NodeType == XmlNodeType.Element){
		} //while (reader.Read())
	return true;
	}

#endregion

#region create new instance

/// <summary>
/// cNvPr is created before cNvPicPr, so the default child list holds them in the order the drawing
/// schema expects.
/// </summary>
internal CT_nvPicPr CreateNvPicPr( string tagName, XlsxDrawValue drawValue)
	{
	CT_nvPicPr newElement = new CT_nvPicPr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	newElement.cNvPr = newElement.CreateCNvPr("xdr:cNvPr", drawValue);
	newElement.cNvPicPr = newElement.CreateCNvPicPr("xdr:cNvPicPr", drawValue);
	SetModify();
	return newElement;
	}

/// <summary>
/// The picture fill is built as a:blip followed by a:stretch, both taken from drawValue.
/// </summary>
internal CT_blipFill CreateBlipFill( string tagName, XlsxDrawValue drawValue)
	{
	//画像情報生成
	CT_blipFill newElement = new CT_blipFill();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);

	newElement.blip = newElement.CreateBlip("a:blip", drawValue);
	newElement.stretch = newElement.CreateStretch("a:stretch", drawValue);
	SetModify();
	return newElement;
	}

/// <summary>
/// Picture shape properties contain only xfrm and prstGeom. Unlike the CT_sp version, no fill or
/// line is added.
/// </summary>
internal CT_spPr CreateSpPr( string tagName, XlsxDrawValue drawValue)
	{
	//CT_ShapeProperties (Shape Properties) ※xdrのもの
	//Defines all common properties that the DrawingML application can use to describe the visual form of a shape
	//such as a rectangle, ellipse, or straight line. These shape types are specified using either custom geometry
	//or preset geometry, where the generating application can use the definitions of preset shapes found in this
	//Standard....
	CT_spPr newElement = new CT_spPr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	newElement.xfrm = newElement.CreateXfrm("a:xfrm", drawValue);
	newElement.prstGeom = newElement.CreatePrstGeom("a:prstGeom", drawValue);
	
	SetModify();
	return newElement;
	}

#endregion
}//internal class CT_pic:XlsxBaseDrw{
}//namespace JalvoRia.Xlsx
