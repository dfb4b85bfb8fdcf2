/*
 * Models one xf record. Its attributes are parsed into fields and its alignment and protection
 * children into typed nodes. When parsing ends, TagToKey folds everything into an XFKey, and that
 * key, not the fields, is what CT_cellXfs sorts and compares. KeyToTag goes the other way, writing
 * a key back into attribute fields and an alignment child; CT_cellXfs calls it on records it
 * appends.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// XMLクラス名 : CT_xf
	/// 解説　　　　 : XMLタグ名がCT_xfに対応するクラス
	/// 　　　　　　 : cellXfs内の各セル情報
	/// </summary>
	internal class CT_xf : XlsxBase
	{
		/// <summary>
		/// Each apply attribute becomes one bit of xfKey.ApplyFlags in TagToKey.
		/// </summary>
		internal XlsxBaseAttr applyAlignment;
		internal XlsxBaseAttr applyBorder;
		internal XlsxBaseAttr applyFill;
		internal XlsxBaseAttr applyFont;
		internal XlsxBaseAttr applyNumberFormat;
		internal XlsxBaseAttr applyProtection;
		
		//  Border no convert from number @ ST_BorderId (index to Border collection)
		internal XlsxBaseAttr borderId;

		//  Fill no convert from number @ ST_CellFillId (index to a Fill collection)

		internal XlsxBaseAttr fillId;
		//  Font no convert from number @ ST_CellFontId (index to a Font collection)

		internal XlsxBaseAttr fontId;

		//  ID convert from number @ ST_NumFmtId (Number Format Id)

		internal XlsxBaseAttr numFmtId;

		internal XlsxBaseAttr pivotButton;

		internal XlsxBaseAttr quotePrefix;

		internal XlsxBaseAttr xfId;

		/// <summary>
		/// Parsed child nodes; each stays null when its element is absent.
		/// </summary>
		internal CT_alignment alignment;
		internal CT_protection protection;
		//  Index in the table before the sort.
		internal int orgTblNo = -1;

		/// <summary>
		/// Every instance gets its own key, with numeric fields starting at 0 and TagToKey filling
		/// them in.
		/// </summary>
		internal XFKey xfKey = new XFKey();

        /// <summary>
		/// Straight structure.
		/// </summary>
		public CT_xf() : base()
		{
		
		}
		
		/// <summary>
		/// Straight structure.
		/// parent is XLSX_Workbook structure please.
		/// </summary>
		public CT_xf(System.Xml.XmlReader reader, XlsxBase parent) : base()
		{
			this.SetParent(parent, null);
			this.GetElementData(reader);
		}

		/// <summary>
		/// dispose process.
		/// </summary>
		/// <param name="disposing">Whether we are discarding?</param>
		protected override void Dispose(bool disposing)
		{
			//  Release the handle is here.
			if (!this.disposed)
			{
				// Only the references to the two child nodes are dropped here; the base class does
				// the rest.
				if (disposing) {
					this.alignment = null;
					this.protection = null;
				}
			}

			// Part where you are disposing in the base class. 
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Part of GetElementData.
		/// Sub element call.
		/// </summary>
		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			this.SetOriginalNodeName(reader);
			if (reader.HasAttributes) {
				int nCount      = reader.AttributeCount;
				int nI;
				for (nI = 0; nI < nCount; nI++) {
					reader.MoveToAttribute(nI);
					switch(reader.Name) {
						case "numFmtId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.numFmtId, reader);
							break;
						case "fontId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.fontId, reader);
							break;
						case "fillId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.fillId, reader);
							break;
						case "borderId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.borderId, reader);
							break;
						case "xfId":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.xfId, reader);
							break;
						case "applyFont":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyFont, reader);
							break;
						case "applyNumberFormat":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyNumberFormat, reader);
							break;
						case "applyFill":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyFill, reader);
							break;
						case "applyBorder":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyBorder, reader);
							break;
						case "applyAlignment":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyAlignment, reader);
							break;
						case "applyProtection":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.applyProtection, reader);
							break;
						case "pivotButton":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.pivotButton, reader);
							break;
						case "quotePrefix":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.quotePrefix, reader);
							break;

						default:
							this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
							break;
					}
				}
				reader.MoveToElement();
			}

			//  If a child element is empty exit immediately.
			if (reader.IsEmptyElement) {
				// The key is built on both exit paths, so a self-closing xf still gets one.
				this.TagToKey();
				return true;
			}
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) {
					break;
				} else if (reader.NodeType == XmlNodeType.Element) {
					switch (reader.Name) {
						case "alignment":
							{
								// The child node is stored in the alignment field, where TagToKey
								// reads its alignmentKey.
								this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_alignment>(ref alignment, reader);
							}
							break;
						case "protection":
							{
								this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_protection>(ref protection, reader);
							}
							break;
						default:
							//  A part that is not supported by being stored in the list. 
							//  Because save will leave the do record.
							this.AppendDefaultNodeList(reader, null, -1, false);
							break;
						
					}
				}
			}
			this.TagToKey();
			return true;
		}

        /// <summary>
        /// Creates the alignment object.
        /// </summary>
		internal CT_alignment CreateAlignment(bool appendDefaultList)
		{
			// The alignment field is replaced even if one exists, so KeyToTag calls this only when
			// it is null. With appendDefaultList, the node is placed in the default node list at
			// the position SearchDefaultNodeList reports for "protection", and the record is
			// marked modified.
			CT_alignment newAlignment = new CT_alignment();
			newAlignment.SetParent(this, "alignment");
			this.alignment = newAlignment;
			if (appendDefaultList)
			{
				int nPos = this.SearchDefaultNodeList("protection");
				this.AppendDefaultNodeList(null, newAlignment, nPos, false);
				this.SetModify();
			}
			return newAlignment;
		}

		/// <summary>
		/// Only attributes that are present are parsed. A failed TryParse stores 0, so a
		/// non-numeric fontId gives 0. Flags are only ORed in and never cleared, so a second call
		/// keeps earlier bits.
		/// </summary>
		internal void TagToKey()
		{
			if (XlsxBaseAttr.IsValid(this.borderId))
			{
				int.TryParse(this.borderId.value, out xfKey.borderId);
			}
			if (XlsxBaseAttr.IsValid(this.fillId))
			{
				int.TryParse(this.fillId.value, out xfKey.fillId);
			}
			if (XlsxBaseAttr.IsValid(this.fontId))
			{
				int.TryParse(this.fontId.value, out xfKey.fontId);
			}
			if (XlsxBaseAttr.IsValid(this.numFmtId))
			{
				int.TryParse(this.numFmtId.value, out xfKey.numFmtId);
			}
			if (XlsxBaseAttr.IsValid(this.xfId))
			{
				int.TryParse(this.xfId.value, out xfKey.xfId);
			}
            if (XlsxBaseAttr.IsValid(this.pivotButton))
            {
                int.TryParse(this.pivotButton.value, out xfKey.pivotButton);
            }
            if (XlsxBaseAttr.IsValid(this.quotePrefix))
            {
                int.TryParse(this.quotePrefix.value, out xfKey.quotePrefix);
            }
			// applyAlignment and applyProtection go by IsTrue. The four numeric apply attributes
			// set their bit when the value is 1 or is not an unsigned integer at all, so "true"
			// sets it, while "0" or "2" leave it clear.
			if (XlsxBaseAttr.IsTrue(this.applyAlignment))
			{
				xfKey.ApplyFlags |= XFKey.DEF_XF_applyAlignment;
			}
			if (XlsxBaseAttr.IsValid(this.applyBorder))
			{
				uint v = 0;
				if (!uint.TryParse(this.applyBorder.value, out v)) v = 1;
				if (v == 1) xfKey.ApplyFlags |= XFKey.DEF_XF_applyBorder;
			}
			if (XlsxBaseAttr.IsValid(this.applyFill))
			{
				uint v = 0;
				if (!uint.TryParse(this.applyFill.value, out v)) v = 1;
				if (v == 1) xfKey.ApplyFlags |= XFKey.DEF_XF_applyFill;
			}
			if (XlsxBaseAttr.IsValid(this.applyFont))
			{
				uint v = 0;
				if (!uint.TryParse(this.applyFont.value, out v)) v = 1;
				if (v == 1) xfKey.ApplyFlags |= XFKey.DEF_XF_applyFont;
			}
			if (XlsxBaseAttr.IsValid(this.applyNumberFormat))
			{
				uint v = 0;
				if (!uint.TryParse(applyNumberFormat.value, out v)) v = 1;
				if (v == 1) xfKey.ApplyFlags |= XFKey.DEF_XF_applyNumberFormat;
			}
			if (XlsxBaseAttr.IsTrue(this.applyProtection))
			{
				xfKey.ApplyFlags |= XFKey.DEF_XF_applyProtection;
			}
            // The key takes the alignment node's own AlignmentKey object by reference rather than
            // a copy.
            if (this.alignment != null)
            {
                xfKey.alignmentKey = this.alignment.alignmentKey;
            }
            // The protection key is filled only when applyProtection is set and a protection child
            // exists. valid is set to 1, the value SearchXfNo tests before building a protection
            // node.
            if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyProtection) != 0
                && this.protection != null)
            {
                xfKey.protectionKey.valid = 1;
                if (XlsxBaseAttr.IsValid(this.protection.locked))
                {
                    xfKey.protectionKey.locked = XlsxBaseAttr.IsTrue(this.protection.locked) ? 1 : 0;
                }
                if (XlsxBaseAttr.IsValid(this.protection.hidden))
                {
                    xfKey.protectionKey.hidden = XlsxBaseAttr.IsTrue(this.protection.hidden) ? 1 : 0;
                }
            }
		}

		/// <summary>
		/// The four style ids always get values and are registered. pivotButton and quotePrefix get
		/// values but are registered only when nonzero. Apply attributes are written as "1" only
		/// for set bits, so a cleared bit leaves any existing attribute alone. Protection is not
		/// written here.
		/// </summary>
		internal void KeyToTag()
		{
			if (this.borderId == null) this.borderId = new XlsxBaseAttr();
			if (this.fontId == null) this.fontId = new XlsxBaseAttr();
			if (this.fillId == null) this.fillId = new XlsxBaseAttr();
			if (this.numFmtId == null) this.numFmtId = new XlsxBaseAttr();
            if (this.pivotButton == null) this.pivotButton = new XlsxBaseAttr();
            if (this.quotePrefix == null) this.quotePrefix = new XlsxBaseAttr();
			this.borderId.value = xfKey.borderId.ToString();
			this.fontId.value = xfKey.fontId.ToString();
			this.fillId.value = xfKey.fillId.ToString();
			this.numFmtId.value = xfKey.numFmtId.ToString();
			// A negative xfId, as set for cellStyleXfs entries, leaves the xfId attribute out.
			if (xfKey.xfId >= 0)
			{
				if (this.xfId == null) this.xfId = new XlsxBaseAttr();
				this.xfId.value = xfKey.xfId.ToString();
			}
            this.pivotButton.value = xfKey.pivotButton.ToString();
            this.quotePrefix.value = xfKey.quotePrefix.ToString();

			this.LearnAttribute("numFmtId", null, this.numFmtId, false, -1);
			this.LearnAttribute("fontId", null, this.fontId, false, -1);
			this.LearnAttribute("fillId", null, this.fillId, false, -1);
			this.LearnAttribute("borderId", null, this.borderId, false, -1);
			if (xfKey.xfId >= 0)
			{
				this.LearnAttribute("xfId", null, this.xfId, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyNumberFormat) != 0)
			{
				if (this.applyNumberFormat == null) this.applyNumberFormat = new XlsxBaseAttr();
				this.applyNumberFormat.value = "1";
				this.LearnAttribute("applyNumberFormat", null, this.applyNumberFormat, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyFont) != 0)
			{
				if (this.applyFont == null) this.applyFont = new XlsxBaseAttr();
				this.applyFont.value = "1";
				this.LearnAttribute("applyFont", null, this.applyFont, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyFill) != 0)
			{
				if (this.applyFill == null) this.applyFill = new XlsxBaseAttr();
				this.applyFill.value = "1";
				this.LearnAttribute("applyFill", null, this.applyFill, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyBorder) != 0)
			{
				if (this.applyBorder == null) this.applyBorder= new XlsxBaseAttr();
				this.applyBorder.value = "1";
				this.LearnAttribute("applyBorder", null, this.applyBorder, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyAlignment) != 0)
			{
				if (this.applyAlignment == null) this.applyAlignment= new XlsxBaseAttr();
				this.applyAlignment.value = "1";
				this.LearnAttribute("applyAlignment", null, this.applyAlignment, false, -1);
			}
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyProtection) != 0)
			{
				if (this.applyProtection == null) this.applyProtection= new XlsxBaseAttr();
				this.applyProtection.value = "1";
				this.LearnAttribute("applyProtection", null, this.applyProtection, false, -1);
			}
            if (xfKey.pivotButton != 0)
            {
                this.LearnAttribute("pivotButton", null, this.pivotButton, false, -1);
            }
            if (xfKey.quotePrefix != 0)
            {
                this.LearnAttribute("quotePrefix", null, this.quotePrefix, false, -1);
            }
			// With the alignment flag, an alignment child is created if missing, then takes the
			// key's AlignmentKey and rebuilds its own attributes from it.
			if ((xfKey.ApplyFlags & XFKey.DEF_XF_applyAlignment) != 0)
			{
				if (this.alignment == null)
				{
					this.CreateAlignment(true);
				}
				this.alignment.alignmentKey = xfKey.alignmentKey;
				this.alignment.KeyToTag();
                this.alignment.SetModify();
			}
            return;
		}

	}
}
