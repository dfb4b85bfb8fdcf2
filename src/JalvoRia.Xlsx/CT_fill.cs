/*
 * Parses a fill element, which may hold a patternFill, gradientFill or imageFill child, and
 * condenses their attributes into a FillKey so that fills can be matched by value. The Create
 * methods go the other way: each builds a child fill node from a FillDefine, links it under this
 * fill and marks the node modified. Compare treats two fills as the same only when every key field
 * matches, and the fills table relies on this to reuse an existing entry.
 */
using System.Globalization;
using System.Xml;



namespace JalvoRia.Xlsx
{
	/// <summary >
	/// Base property of the cell fill
	/// </summary>
	internal class CT_fill : XlsxBase
	{

/// <summary >
/// Table number before sorting
/// </summary>
		internal int orgTblNo = -1; // In order to keep the order before sorting
		/// <summary>
		/// Each of these stays null unless a child of that name was parsed or created, and the key
		/// is built only from the ones that are present.
		/// </summary>
		internal CT_gradientFill gradientFill;
		internal CT_imageFill imageFill;
		internal CT_patternFill patternFill;
		
/// <summary >
/// Search key
/// </summary>
		internal FillKey fillKey = new FillKey(); // Search key
		
		public CT_fill()
        {
		}
		
		public CT_fill(XmlReader reader, XlsxBase parent)
        {
			SetParent(parent);
			GetElementData(reader);
		}
		
		protected override void Dispose(bool disposing)
        {
			if (!disposed) {
				if (disposing)
                {
					gradientFill = null;
					imageFill = null;
					patternFill = null;
				}
			}
			base.Dispose(disposing);
		}
		
		// get all element data
		internal override bool GetElementData(XmlReader reader)
        {
			SetOriginalNodeName(reader);
			if (reader.IsEmptyElement == true)
            {
				return true;
			}
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement)
                {
					break;
				}
				else if (reader.NodeType == XmlNodeType.Element)
                {
					switch (reader.Name) {
						case "gradientFill":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_gradientFill>(ref gradientFill, reader);
							break;
						case "imageFill":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_imageFill>( ref imageFill, reader);
							break;
						case "patternFill":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_patternFill>(ref patternFill, reader);
							break;
						default:
							AppendDefaultNodeList(reader, null);
							break;
					}
				}
			}
			// The key is derived after all children are read. A patternFill with no patternType
			// but with a bgColor gets the "solid" pattern index, so it keys the same as an
			// explicit solid fill that is otherwise equal.
			if ( patternFill != null )
            {
				if (XlsxBaseAttr.IsValid(patternFill.patternType))
                {
					fillKey.attr.patternType = ST_PatternType.GetIndex(patternFill.patternType.value);
				}
				else if (patternFill.bgColor != null)
                {
					fillKey.attr.patternType = ST_PatternType.GetIndex( "solid" );
				}
				if (patternFill.bgColor != null)
                {
					fillKey.attr.bgcol = patternFill.bgColor.colorDefine;
				}
				if (patternFill.fgColor != null)
                {
					fillKey.attr.fgcol = patternFill.fgColor.colorDefine;
				}
			}
			// Several fill kinds can be present at once. Each writes its own key fields, so all of
			// them feed one key. int.TryParse leaves 0 on failure, so a non-numeric texture or
			// imageId counts as unset.
			if ( imageFill != null )
            {
				if (XlsxBaseAttr.IsValid(imageFill.texture))
                {
					int.TryParse(imageFill.texture.value, out fillKey.attr.texture);
				}
				if (XlsxBaseAttr.IsValid(imageFill.imageId))
                {
					int.TryParse(imageFill.imageId.value, out fillKey.attr.imageId);
				}
			}
			// Gradient values are parsed with the invariant culture, so "0.5" is read as one half
			// whatever the current culture is. A value that cannot be parsed leaves 0.
			if (gradientFill != null )
            {
				if (XlsxBaseAttr.IsValid(gradientFill.type))
                {
					fillKey.attr.gradientFillType = ST_GradientType.GetIndex(gradientFill.type.value);
				}
				if (XlsxBaseAttr.IsValid(gradientFill.left))
                {
					double.TryParse(gradientFill.left.value, NumberStyles.Float, CultureInfo.InvariantCulture, out fillKey.attr.left);
				}
				if (XlsxBaseAttr.IsValid(gradientFill.right))
                {
					double.TryParse(gradientFill.right.value, NumberStyles.Float, CultureInfo.InvariantCulture, out fillKey.attr.right);
				}
				if (XlsxBaseAttr.IsValid(gradientFill.top))
                {
					double.TryParse(gradientFill.top.value, NumberStyles.Float, CultureInfo.InvariantCulture, out fillKey.attr.top);
				}
				if (XlsxBaseAttr.IsValid(gradientFill.bottom))
                {
					double.TryParse(gradientFill.bottom.value, NumberStyles.Float, CultureInfo.InvariantCulture, out fillKey.attr.bottom);
				}
				if (XlsxBaseAttr.IsValid(gradientFill.degree))
                {
					double.TryParse( gradientFill.degree.value, NumberStyles.Float, CultureInfo.InvariantCulture, out fillKey.attr.degree );
				}
			}
			return true;
		}
		
		/// <summary>
		/// Builds a patternFill child from the define. patternType is set only for a positive
		/// index, and each colour only when its validFlgs is nonzero, so a define with patternType
		/// 0 and no valid colour flags yields a patternFill with no attributes or colours. The new
		/// node is appended to this fill's node list and the fill is marked modified.
		/// </summary>
		internal CT_patternFill CreatePatternFill(FillDefine fillDefine)
        {
			var ret = new CT_patternFill();
			ret.SetParent(this, "patternFill");
			if (fillDefine.patternType > 0)
            {
				if (ret.patternType == null )
                {
					ret.patternType = new XlsxBaseAttr();
				}
				ret.patternType.value = ST_PatternType.GetName(fillDefine.patternType);
				ret.LearnAttribute("patternType", null, ret.patternType, false);
			}
			if (fillDefine.fgcol.validFlgs != 0)
            {
				ret.fgColor = ret.CreateColor(fillDefine.fgcol, "fgColor");
			}
			if (fillDefine.bgcol.validFlgs != 0)
            {
				ret.bgColor = ret.CreateColor(fillDefine.bgcol, "bgColor");
			}
			AppendDefaultNodeList(null, ret);
			SetModify();
			return ret;
		}
		
		/// <summary>
		/// Follows the same steps for imageFill: imageId is written only when positive, while
		/// texture is written whenever it is nonzero, negative values included.
		/// </summary>
		internal CT_imageFill CreateImageFill(FillDefine fillDefine)
        {
			var ret = new CT_imageFill();
			ret.SetParent(this, "imageFill");
			if (fillDefine.imageId > 0)
            {
				if (ret.imageId == null )
                {
					ret.imageId = new XlsxBaseAttr();
				}
				ret.imageId.value = fillDefine.imageId.ToString();
				ret.LearnAttribute("imageId", null, ret.imageId, false);
			}
			if (fillDefine.texture != 0)
            {
				if (ret.texture == null )
                {
					ret.texture = new XlsxBaseAttr();
				}
				ret.texture.value = fillDefine.texture.ToString();
				ret.LearnAttribute("texture", null, ret.texture, false);
			}
			AppendDefaultNodeList(null, ret);
			SetModify();
			return ret;
		}
		
		/// <summary>
		/// The position attributes and degree are written only when gradientFillType is positive,
		/// so a define with type 0 produces a bare gradientFill. Positions use fixed nine-decimal
		/// invariant formatting, so left 0.5 becomes "0.500000000".
		/// </summary>
		internal CT_gradientFill CreateGradientFill(FillDefine fillDefine)
        {
			var ret = new CT_gradientFill();
			ret.SetParent(this, "gradientFill");
			if (fillDefine.gradientFillType > 0)
            {
				string s;
				if (ret.type == null )
                {
					ret.type = new XlsxBaseAttr();
				}
				ret.type.value = ST_GradientType.GetName(fillDefine.gradientFillType);
				ret.LearnAttribute("type", null, ret.type, false);
				
				s = fillDefine.left.ToString("f9", CultureInfo.InvariantCulture);
				if (ret.left == null )
                {
					ret.left = new XlsxBaseAttr();
				}
				ret.left.value = s;
				ret.LearnAttribute("left", null, ret.left, false);
				
				s = fillDefine.right.ToString("f9", CultureInfo.InvariantCulture);
				if (ret.right == null )
                {
					ret.right = new XlsxBaseAttr();
				}
				ret.right.value = s;
				ret.LearnAttribute("right", null, ret.right, false);
				
				s = fillDefine.top.ToString("f9", CultureInfo.InvariantCulture);
				if (ret.top == null )
                {
					ret.top = new XlsxBaseAttr();
				}
				ret.top.value = s;
				ret.LearnAttribute("top", null, ret.top, false);
				
				s = fillDefine.bottom.ToString("f9", CultureInfo.InvariantCulture);
				if (ret.bottom == null )
                {
					ret.bottom = new XlsxBaseAttr();
				}
				ret.bottom.value = s;
				ret.LearnAttribute("bottom", null, ret.bottom, false);
				
				// degree is optional: a value of 0 is left out instead of being written as
				// "0.000000000".
				if (fillDefine.degree != 0)
                {
					s = fillDefine.degree.ToString("f9", CultureInfo.InvariantCulture);
					if (ret.degree == null )
                    {
						ret.degree = new XlsxBaseAttr();
					}
					ret.degree.value = s;
					ret.LearnAttribute("degree", null, ret.degree, false);
				}
			}
			AppendDefaultNodeList(null, ret);
			SetModify();
			return ret;
		}
		
		
		/// <summary >
		///  Used to look up a fill in the sorted search table.
		///  Returns 0 when both fills are equal, otherwise 1.
		/// </summary>
		internal static int Compare(CT_fill item1, CT_fill item2)
        {
			FillKey key1 = item1.fillKey;
			FillKey key2 = item2.fillKey;
			int diff = ColorDefine.Compare(key1.attr.bgcol, key2.attr.bgcol);
			if (diff != 0)
				return 1;
			diff = ColorDefine.Compare(key1.attr.fgcol, key2.attr.fgcol);
			if (diff != 0)
				return 1;
			if ( key1.attr.bottom != key2.attr.bottom )
				return 1;
			if ( key1.attr.degree != key2.attr.degree )
				return 1;
			if ( key1.attr.gradientFillType != key2.attr.gradientFillType )
				return 1;
			if ( key1.attr.imageId != key2.attr.imageId )
				return 1;
			if ( key1.attr.left != key2.attr.left )
				return 1;
			if ( key1.attr.patternType != key2.attr.patternType)
				return 1;
			if ( key1.attr.right != key2.attr.right )
				return 1;
			if ( key1.attr.texture != key2.attr.texture)
				return 1;
			if ( key1.attr.top != key2.attr.top)
				return 1;
			return 0;
		}
	}
}
