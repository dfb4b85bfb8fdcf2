/*
 * Models cell borders in two layers. CT_COMMON_has_BorderStyle parses one side element, made of a
 * style attribute and an optional color child, and folds it into a BorderDefine. CT_border parses
 * the side elements and the diagonal flags, then places each side's BorderDefine into a slot of a
 * BorderKey, a compact form whose entries BorderDefine.Compare can order. ConvertOldLineStyle
 * builds a BorderDefine from a packed integer, and Create_has_BorderStyle goes the other way,
 * turning a BorderDefine back into a child element.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary/>
	class BorderDefine
	{
		/// <summary/>
		internal int styleNo = 0;
		/// <summary/>
		internal ColorDefine col = new ColorDefine();
		/// <summary/>
		internal static BorderDefine ConvertOldLineStyle(uint lineStyle)
		{
			// Unpacks the value: the low four bits give the style and bits 8 to 15 the indexed
			// color. For 0x0305 that is style 5 and color 3. For 0 the style becomes 1 and the
			// color 64, and any color above 64 also becomes 64.
			BorderDefine d = new BorderDefine();
			uint st  = lineStyle &  0x0F;
			uint col = lineStyle >> 8 & 0xFF;
			// Because st is unsigned, this test is true only when st is exactly 0.
			if (st <= 0) st = 1;
			if (col <= 0 || col > 64) col = 64;

			d.styleNo = (int)st;
			d.col.Set_indexed(col);

			return d;
		}
		/// <summary/>
		internal static int Compare(BorderDefine item1, BorderDefine item2)
		{
			// Orders by style number first and compares colors only on a tie, so two borders give
			// 0 only when style and color both match.
			int ret = item1.styleNo - item2.styleNo;
			if (ret != 0) return ret;
			return ColorDefine.Compare(item1.col, item2.col);
		}
		/// <summary/>
		internal void CopyTo(ref BorderDefine s)
		{
			// A null target is skipped silently. Otherwise the color goes through
			// ColorDefine.CopyTo and the style number is assigned.
			if (s == null) return;
			col.CopyTo(ref s.col);
			s.styleNo    = styleNo;
		}
	}
	/// <summary/>
	class BorderKey
	{
		/// <summary/>
		internal const int DEF_BorderIndex_left       = 0;
		/// <summary/>
		internal const int DEF_BorderIndex_right      = 1;
		/// <summary/>
		internal const int DEF_BorderIndex_top        = 2;
		/// <summary/>
		internal const int DEF_BorderIndex_bottom     = 3;
		/// <summary/>
		internal const int DEF_BorderIndex_diagonal   = 4;
		/// <summary/>
		internal const int DEF_BorderIndex_vertical   = 5;
		/// <summary/>
		internal const int DEF_BorderIndex_horizontal = 6;
		/// <summary/>
		internal const int DEF_BorderIndex_Count      = 7;
		/// <summary/>
		internal uint      diagonal = 0;
		/// <summary/>
		internal BorderDefine[] pos = new BorderDefine[DEF_BorderIndex_Count];
		/// <summary/>
		public BorderKey()
		{
			// Every slot starts as a fresh BorderDefine with style 0, so each of the seven slots
			// holds an object even when no side element is parsed.
			for (int i=0; i<DEF_BorderIndex_Count; i++) {
				             pos[i] = new BorderDefine();
			}
		}
		/// <summary/>
		internal void CopyTo(ref BorderKey s)
		{
			// Copies the diagonal flags, then each of the seven slots into the target's existing
			// BorderDefine objects, which are passed by ref to BorderDefine.CopyTo.
			if (s == null) return;
			s.diagonal = diagonal;
			for (int i=0; i<DEF_BorderIndex_Count; i++) {
				pos[i].CopyTo(ref s.pos[i]);
			}
		}
	}
	/// <summary/>
	class CT_COMMON_has_BorderStyle : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr style = null;
		/// <summary/>
		internal CT_color color = null;
		/// <summary/>
		internal BorderDefine borderDefine = new BorderDefine();
		/// <summary/>
		public CT_COMMON_has_BorderStyle()
		{}
		/// <summary/>
		public CT_COMMON_has_BorderStyle(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			// The child color reference is dropped only on an explicit dispose; the base class
			// cleanup always runs.
			if (!disposed) {
				if (disposing) {
					color = null;
				}
			}
			base.Dispose(disposing);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes) {
				for (int i=0, max=reader.AttributeCount; i<max; i++) {
					reader.MoveToAttribute(i);
					switch(reader.Name) {
					case "style":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref style,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			// Text and other non-element nodes are skipped. Only a color child is parsed into a
			// field, and any other child is kept through AppendDefaultNodeList.
			if (!reader.IsEmptyElement) {
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.EndElement) break;
					if (reader.NodeType != XmlNodeType.Element) continue;
					if (reader.Name == "color") {
						GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_color>(ref color,reader);
					} else {
						AppendDefaultNodeList(reader);
					}
				}
			}
			// The side's BorderDefine is filled only when the style attribute is valid; otherwise
			// it keeps style 0. For <left style="thin"/> the style number comes from
			// ST_BorderStyle.GetIndex, and with no color child the color is set to automatic by
			// Set_auto(1).
			if (XlsxBaseAttr.IsValid(style)) {
				borderDefine.styleNo = ST_BorderStyle.GetIndex(style.value);
				if (color != null) {
					borderDefine.col = color.colorDefine;
				} else {
					borderDefine.col.Set_auto(1);
				}
			}
			return true;
		}
	}
	/// <summary/>
	class CT_border : XlsxBase
	{
		/// <summary/>
		internal XlsxBaseAttr diagonalDown = null;
		/// <summary/>
		internal XlsxBaseAttr diagonalUp = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle bottom = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle diagonal = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle horizontal = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle left = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle right = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle top = null;
		/// <summary/>
		internal CT_COMMON_has_BorderStyle vertical = null;

		internal int orgTblNo = -1;
		internal BorderKey borderKey = new BorderKey();

		/// <summary/>
		public CT_border()
		{}
		/// <summary/>
		public CT_border(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		/// <summary/>
		protected override void Dispose(bool disposing)
		{
			if (!disposed) {
				if (disposing) {
					bottom = null;
					diagonal = null;
					horizontal = null;
					left = null;
					right = null;
					top = null;
					vertical = null;
				}
			}
			base.Dispose(disposing);
		}
		/// <summary/>
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes) {
				for (int i=0, max=reader.AttributeCount; i<max; i++) {
					reader.MoveToAttribute(i);
					switch(reader.Name) {
					case "diagonalDown":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref diagonalDown,reader);
						break;
					case "diagonalUp":
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref diagonalUp,reader);
						break;
					default:
						LearnAttribute(reader.Name, reader.Value);
						break;
					}
				}
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement) return true;
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) break;
				if (reader.NodeType != XmlNodeType.Element) continue;
				switch(reader.Name) {
				case "left":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref left,reader);
					break;
				// start fills the same field as left, and end the same as right, so either
				// spelling hands that field to the macro.
				case "start":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref left,reader);
					break;
				case "top":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref top,reader);
					break;
				case "right":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref right,reader);
					break;
				case "end":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref right,reader);
					break;
				case "bottom":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref bottom,reader);
					break;
				case "vertical":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref vertical,reader);
					break;
				case "horizontal":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref horizontal,reader);
					break;
				case "diagonal":
					GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_BorderStyle>(ref diagonal,reader);
					break;
				default:
					AppendDefaultNodeList(reader);
					break;
				}
			}
			// Each side that was present has its BorderDefine object put into its slot by
			// reference, replacing the default one, so the slot and the child share one instance.
			// Missing sides keep their default.
			if (left != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_left] = left.borderDefine;
			}
			if (top != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_top] = top.borderDefine;
			}
			if (right != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_right] = right.borderDefine;
			}
			if (bottom != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_bottom] = bottom.borderDefine;
			}
			if (vertical != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_vertical] = vertical.borderDefine;
			}
			if (horizontal != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_horizontal] = horizontal.borderDefine;
			}
			if (diagonal != null) {
				borderKey.pos[BorderKey.DEF_BorderIndex_diagonal] = diagonal.borderDefine;
			}

			// Diagonal flags are bit value 1 for diagonalDown and 2 for diagonalUp, set whenever
			// IsValid accepts the attribute, so both give 3. The bits are ORed into the existing
			// value.
			if (XlsxBaseAttr.IsValid(diagonalDown)) borderKey.diagonal |= 1;
			if (XlsxBaseAttr.IsValid(diagonalUp))   borderKey.diagonal |= 2;
			return true;
		}
		/// <summary/>
		internal CT_COMMON_has_BorderStyle Create_has_BorderStyle(string tagName, BorderDefine borderDefine)
		{
			// Builds a new side element named tagName that shares the given BorderDefine. A style
			// attribute and a color child are created only for a positive style number, so style 0
			// yields a bare element. The new element is added to this border's default node list
			// and the border is marked modified.
			CT_COMMON_has_BorderStyle tmpBorder = new CT_COMMON_has_BorderStyle();
										 tmpBorder.SetParent(this, tagName);
										 tmpBorder.borderDefine = borderDefine;

			if (borderDefine.styleNo > 0) {
				tmpBorder.style      = new XlsxBaseAttr();
				tmpBorder.style.value= ST_BorderStyle.GetName(borderDefine.styleNo);
				tmpBorder.LearnAttribute("style", null, tmpBorder.style);
				tmpBorder.color      = tmpBorder.CreateColor(borderDefine.col, null);
			}
			AppendDefaultNodeList(null, tmpBorder);
			SetModify();
			return tmpBorder;
		}
	}
}
