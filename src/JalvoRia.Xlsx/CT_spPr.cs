/*
 * Holds the visual shape properties shared by shapes and pictures. Parsing maps bwMode to a field
 * and ten known DrawingML children to fields, keeping other content generically. The Create
 * methods build children from an XlsxDrawValue: CT_sp and CT_pic call CreateXfrm and
 * CreatePrstGeom, CT_sp adds a fill and CreateLn, and CreateLn then asks the new CT_ln for its own
 * fill, dash and line end children. Optional parts are written only when their draw value is set,
 * with -1 meaning no rotation and zero or negative numbers selecting defaults.
 */
namespace JalvoRia.Xlsx{using System;using System.Text;using System.Xml; using System.Collections;using System.Collections.Specialized;using System.Collections.Generic;using JalvoRia.ExcelCreator;using System.Drawing;internal class CT_spPr:XlsxBase{
#region fields

internal XlsxBaseAttr bwMode;//CT_BlackWhiteMode (Black And White Mode) 
internal CT_xfrm xfrm;// (2D Transform for Individual Objects)
internal CT_prstGeom prstGeom;// (Preset geometory) 
internal CT_ext ext;// (extend size)
internal CT_ln ln;// (line type)
internal CT_solidFill solidFill;// (Solid Color Fill) 
internal XlsxBase noFill;// (No Fill)
internal CT_gradFill gradFill;// (gradation Fill)
internal CT_blipFill blipFill;// (blipFill Fill)
internal CT_scene3d scene3d;//3-D Scene Properties
internal CT_sp3d sp3d;//3-D Object Properties

#endregion

#region constructor

public CT_spPr(){}
public CT_spPr(XmlReader reader, XlsxBase parent)
	{
	SetParent( parent);
	GetElementData(reader);
	}
protected override void Dispose( bool disposing)
	{
	if( disposed == false){
		if(disposing){
			xfrm = null;				//CT_xfrm 
			prstGeom=null;				//CT_prstGeom 
			ext = null;					//CT_ext
			solidFill = null;			//CT_solidFill
			ln = null;					//CT_ln 
			noFill = null;				//XlsxBase noFill
			gradFill = null;			//CT_gradFill
			blipFill = null;			//CT_blipFill
			scene3d = null;				//CT_scene3d
			sp3d = null;				//CT_sp3d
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
			switch(reader.Name){
			case "bwMode":
				GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref bwMode, reader); break;
			default:
			LearnAttribute( reader.Name, reader.Value);
				break;
			}//switch(reader.Name){
		}//for(int atrIdx = 0;atrIdx < atrCount;atrIdx++){
	reader.MoveToElement();
	}
	if (reader.IsEmptyElement) return true;

	while (reader.Read()){
		if(reader.NodeType == XmlNodeType.EndElement) break;
		if(reader.NodeType == XmlNodeType.Element){
			switch(reader.Name){
				case "a:xfrm": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref xfrm ,reader); break;
				case "a:prstGeom": this.GET_ELEMNTDATA_MACRO_CHILD_NODE( ref prstGeom ,reader); break;
				case "a:ext": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref ext,reader); break;
				case "a:solidFill": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref solidFill,reader); break;
				case "a:ln": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref ln,reader); break;
				// noFill is held as a bare XlsxBase, the same type CreateNoFill builds.
				case "a:noFill": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref noFill,reader); break;
				case "a:gradFill": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref gradFill,reader); break;
				case "a:scene3d": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref scene3d,reader); break;
				case "a:blipFill": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref blipFill,reader); break;
				case "a:sp3d": this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref sp3d,reader); break;
				default: AppendDefaultNodeList( reader); break;
				}//switch(reader.Name){
			}//if(reader.NodeType == XmlNodeType.Element){
		} //while (reader.Read())
	return true;
	}

#endregion

#region create new instance
internal CT_xfrm CreateXfrm( string tagName, XlsxDrawValue drawValue)
	{
	CT_xfrm newElement = new CT_xfrm();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	
	// -1 means no rotation was given, so rot is left out; any other value, including 0, is
	// written, e.g. xfrm_rot 5400000 gives rot="5400000".
	if(drawValue.xfrm_rot != -1)
		{
		newElement.rot = new XlsxBaseAttr();
		newElement.rot.value = drawValue.xfrm_rot.ToString();
		newElement.LearnAttribute("rot", null, newElement.rot);
		}
	// flipH and flipV are written only when set, so inside each branch the value is always "1"; an
	// unflipped shape simply has no such attribute.
	if(drawValue.isFlipH)
		{
		newElement.flipH = new XlsxBaseAttr();
		newElement.flipH.value = drawValue.isFlipH ? "1" : "0";
		newElement.LearnAttribute("flipH", null, newElement.flipH);
		}
	if(drawValue.isFlipV)
		{
		newElement.flipV = new XlsxBaseAttr();
		newElement.flipV.value = drawValue.isFlipV ? "1" : "0";
		newElement.LearnAttribute("flipV", null, newElement.flipV);
		}
	// off precedes ext inside a:xfrm, and the call order gives that order.
	newElement.off = newElement.CreateOff("a:off", drawValue);
	newElement.ext = newElement.CreateExt("a:ext", drawValue);
	SetModify();
	return newElement;
	}

internal CT_prstGeom CreatePrstGeom( string tagName, XlsxDrawValue drawValue)
	{
	CT_prstGeom newElement = new CT_prstGeom();
	newElement.prst = new XlsxBaseAttr();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	 
	// The preset name comes from ST_ShapeType.GetName applied to drawValue.ShapeType.
	newElement.prst.value = ST_ShapeType.GetName(drawValue.ShapeType);
	newElement.LearnAttribute("prst", null, newElement.prst);
	
	// An adjust value list is always added after prst is set, so every new preset geometry has an
	// a:avLst child.
	newElement.avLst = newElement.CreateAvLst("a:avLst", drawValue);

	SetModify();
	return newElement;
	}

internal CT_solidFill CreateSolidFill( string tagName, XlsxDrawValue drawValue)
	{
	//塗りつぶし設定
	CT_solidFill newElement = new CT_solidFill();
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	
	// A non-empty srgbClr_val selects an RGB color passed straight to CreateSrgbClr; null or empty
	// falls back to a scheme color built from the whole draw value.
	if(string.IsNullOrEmpty(drawValue.solidFill.srgbClr_val) == false)
		{
		//塗りがRGB指定
		newElement.srgbClr = newElement.CreateSrgbClr("a:srgbClr", drawValue.solidFill.srgbClr_val);
		}
	else
		{
		//塗りがscheme
		newElement.schemeClr = newElement.CreateSchemeClr("a:schemeClr", drawValue);
		}
	SetModify();
	return newElement;
	}

/// <summary>
/// Creates a bare XlsxBase that has only its tag name, such as an empty a:noFill element; drawValue
/// is not used.
/// </summary>
internal XlsxBase CreateNoFill( string tagName, XlsxDrawValue drawValue)
	{
	XlsxBase newElement = new XlsxBase();
	//タグ名設定
	newElement.SetParent( this, tagName);
	AppendDefaultNodeList(null,newElement);
	SetModify();
	return newElement;

	}

internal CT_ln CreateLn(string tagname, XlsxDrawValue pDrawValue)
	{
	CT_ln newElement = new CT_ln();
	newElement.w = new XlsxBaseAttr();
	newElement.cap = new XlsxBaseAttr();
	newElement.cmpd = new XlsxBaseAttr();
	newElement.SetParent(this, tagname);
	newElement.SetParent(this, tagname);
	AppendDefaultNodeList(null,newElement);
	// A width of zero or less falls back to 9525 EMU; e.g. w=0 gives "9525" and w=19050 gives
	// "19050".
	newElement.w.value = (pDrawValue.ln.w <= 0 ? 9525 /*0.75pt*/ : pDrawValue.ln.w).ToString();
	newElement.cap.value = pDrawValue.ln.cap;
	// cmpd of zero or less gives "sng"; positive values are named through ST_CompoundLine.GetName.
	newElement.cmpd.value = pDrawValue.ln.cmpd <= 0 ? "sng" : ST_CompoundLine.GetName(pDrawValue.ln.cmpd);
	newElement.LearnAttribute("w", null, newElement.w);
	newElement.LearnAttribute("cap", null, newElement.cap);
	newElement.LearnAttribute("cmpd", null, newElement.cmpd);
	if(pDrawValue.ln.isNoFill)
		{
		newElement.noFill = newElement.CreateNoFill("a:noFill", pDrawValue);
		}
	else
		{
		newElement.solidFill = newElement.CreateSolidFill("a:solidFill", pDrawValue);
		
		// Only a scheme-colored line gets a shade child, and its val is set to 50000 whether or
		// not CreateShade supplied one; an RGB line gets no shade.
		if(newElement.solidFill.schemeClr != null)
			{
			newElement.solidFill.schemeClr.shade = newElement.solidFill.schemeClr.CreateShade("a:shade");
			// CreateShade can leave val unset, so an attribute object is made before the value is
			// assigned.
			if(newElement.solidFill.schemeClr.shade.val == null)
				{
				newElement.solidFill.schemeClr.shade.val = new XlsxBaseAttr();
				}
			newElement.solidFill.schemeClr.shade.val.value = "50000";
			}
		}
	// Dash, head end and tail end are each added only when their string in pDrawValue.ln is
	// non-empty, and the CT_ln builds each of them itself.
	if(String.IsNullOrEmpty(pDrawValue.ln.prstDash) == false)
		{
		newElement.prstDash = newElement.CreatePrstDash("a:prstDash", pDrawValue);
		}
	if(String.IsNullOrEmpty(pDrawValue.ln.headEnd_type) == false)
		{
		newElement.headEnd = newElement.CreateHeadEnd("a:headEnd", pDrawValue);
		}
	if(String.IsNullOrEmpty(pDrawValue.ln.tailEnd_type) == false)
		{
		newElement.tailEnd = newElement.CreateTailEnd("a:tailEnd", pDrawValue);
		}
	SetModify();

	return newElement;
	}

#endregion
}//internal class CT_spPr:XlsxBase{
}//namespace JalvoRia.Xlsx
