/*
 * Reads a col element, putting each known attribute in its own field and handing nested elements
 * to AppendDefaultNodeList. min and max are also converted to zero-based ints. Copy takes another
 * column's attribute values into this column's own fields, registering each through
 * LearnAttribute. It carries over the converted bounds unchanged.
 */
using System.Xml;
using System.Xml.Serialization;

namespace JalvoRia.Xlsx
{
	/// <summary>
    /// Common Code Model The part for "col".
    /// </summary>
	internal class CT_col : XlsxBase
	{

        /// <summary>
        /// Each field stays null when its attribute is absent from the element.
        /// </summary>
        internal XlsxBaseAttr bestFit;
		internal XlsxBaseAttr collapsed;
		internal XlsxBaseAttr customWidth;
		internal XlsxBaseAttr hidden;
		internal XlsxBaseAttr max;
		internal XlsxBaseAttr min;
		internal XlsxBaseAttr outlineLevel;
		internal XlsxBaseAttr phonetic;
		internal XlsxBaseAttr style;
		internal XlsxBaseAttr width;

		/// <summary>
		/// Zero-based column bounds: min="1" gives internalMin 0. Both stay 0 when their attributes
		/// are missing.
		/// </summary>
		internal int internalMax;
		internal int internalMin;



        /// <summary>
		/// Straight structure.
		/// </summary>
        public CT_col()
            : base()
        {
		
		}
		
		/// <summary>
		/// Straight structure.
		/// parent is a XLSX_Workbook structure please.
		/// </summary>
        public CT_col(System.Xml.XmlReader reader, XlsxBase parent)
            : base()
        {
			this.SetParent(parent, null);
			this.GetElementData(reader);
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
						case "bestFit":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.bestFit, reader);
							break;
						case "collapsed":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.collapsed, reader);
							break;
						case "customWidth":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.customWidth, reader);
							break;
						case "hidden":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.hidden, reader);
							break;
						case "max":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.max, reader);
							break;
						case "min":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.min, reader);
							break;
						case "outlineLevel":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.outlineLevel, reader);
							break;
						case "phonetic":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.phonetic, reader);
							break;
						case "style":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.style, reader);
							break;
						case "width":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.width, reader);
							break;

						default:
							this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
							break;
					}
				}
				reader.MoveToElement();
			}

            // int.Parse throws on text that is not an integer, unlike the TryParse calls used for
            // other keys. This runs before the empty-element return, so self-closing col elements
            // are converted too; max="3" gives internalMax 2.
            if (XlsxBaseAttr.IsValid(this.min))
            {
                internalMin = int.Parse(this.min.value) - 1;
            }
            if (XlsxBaseAttr.IsValid(this.max))
            {
                internalMax = int.Parse(this.max.value) - 1;
            }

			//  If a child element is empty exit immediately.
			if(reader.IsEmptyElement) {
				return true;
			}
			// Any nested element goes to the default node list; the first EndElement ends this
			// col.
			while (reader.Read()) {
				if (reader.NodeType == XmlNodeType.EndElement) {
					break;
				} else if (reader.NodeType == XmlNodeType.Element) {
					//  A part that is not supported by being stored in the list. 
					//  Because save will leave the do record.
					this.AppendDefaultNodeList(reader, null, -1, false);
				}
			}
			return true;
		}

        /// <summary>
        /// base.Copy runs first. After it, only attributes valid on s are copied, so a field valid
        /// here but absent on s keeps its old value.
        /// </summary>
        internal void Copy(CT_col s)
        {
            base.Copy(s);

            if (XlsxBaseAttr.IsValid(s.bestFit))
            {
                // Name and value go into this column's own attribute object, created if missing,
                // so the two columns never share one instance.
                if (this.bestFit == null) this.bestFit = new XlsxBaseAttr();
                this.bestFit.name = s.bestFit.name;
                this.bestFit.value = s.bestFit.value;
                LearnAttribute("bestFit", null, this.bestFit, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.collapsed))
            {
                if (this.collapsed == null) this.collapsed = new XlsxBaseAttr();
                this.collapsed.name = s.collapsed.name;
                this.collapsed.value = s.collapsed.value;
                LearnAttribute("collapsed", null, this.collapsed, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.customWidth))
            {
                if (this.customWidth == null) this.customWidth = new XlsxBaseAttr();
                this.customWidth.name = s.customWidth.name;
                this.customWidth.value = s.customWidth.value;
                LearnAttribute("customWidth", null, this.customWidth, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.hidden))
            {
                if (this.hidden == null) this.hidden = new XlsxBaseAttr();
                this.hidden.name = s.hidden.name;
                this.hidden.value = s.hidden.value;
                LearnAttribute("hidden", null, this.hidden, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.max))
            {
                if (this.max == null) this.max = new XlsxBaseAttr();
                this.max.name = s.max.name;
                this.max.value = s.max.value;
                LearnAttribute("max", null, this.max, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.min))
            {
                if (this.min == null) this.min = new XlsxBaseAttr();
                this.min.name = s.min.name;
                this.min.value = s.min.value;
                LearnAttribute("min", null, this.min, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.outlineLevel))
            {
                if (this.outlineLevel == null) this.outlineLevel = new XlsxBaseAttr();
                this.outlineLevel.name = s.outlineLevel.name;
                this.outlineLevel.value = s.outlineLevel.value;
                LearnAttribute("outlineLevel", null, this.outlineLevel, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.phonetic))
            {
                if (this.phonetic == null) this.phonetic = new XlsxBaseAttr();
                this.phonetic.name = s.phonetic.name;
                this.phonetic.value = s.phonetic.value;
                LearnAttribute("phonetic", null, this.phonetic, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.style))
            {
                if (this.style == null) this.style = new XlsxBaseAttr();
                this.style.name = s.style.name;
                this.style.value = s.style.value;
                LearnAttribute("style", null, this.style, true, -1);
            }
            if (XlsxBaseAttr.IsValid(s.width))
            {
                if (this.width == null) this.width = new XlsxBaseAttr();
                this.width.name = s.width.name;
                this.width.value = s.width.value;
                LearnAttribute("width", null, this.width, true, -1);
            }

            // The converted bounds are copied rather than reparsed, so they match s even when its
            // min or max attribute is not valid.
            this.internalMin = s.internalMin;
            this.internalMax = s.internalMax;
        }

	}
}
