/*
 * Parses the attributes of an alignment element into ten attribute fields and condenses them into
 * an AlignmentKey used as a search key. KeyToTag goes the other way and rebuilds the attribute
 * values from that key. TagToKey runs at the end of parsing, so the key reflects every attribute
 * of the element. KeyToTag has to be called after the key is changed for the attributes to match
 * it again. Attributes with any other name are passed to LearnAttribute with their raw name and
 * value.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Base property of the cell alignment
	/// </summary>
	internal class CT_alignment: XlsxBase
	{
		internal XlsxBaseAttr horizontal;
		internal XlsxBaseAttr indent;
		internal XlsxBaseAttr justifyLastLine;
		internal XlsxBaseAttr mergeCell;
		internal XlsxBaseAttr readingOrder;
		internal XlsxBaseAttr relativeIndent;
		internal XlsxBaseAttr shrinkToFit;
		internal XlsxBaseAttr textRotation;
		internal XlsxBaseAttr vertical;
		internal XlsxBaseAttr wrapText;

/// <summary >
/// Search key
/// </summary>
		internal AlignmentKey alignmentKey = new AlignmentKey();

		public CT_alignment()
        {
		}
		/// <summary>
		/// Links the node to its parent before reading the element the reader is positioned on, so
		/// the object is parsed and its key built once construction returns.
		/// </summary>
		public CT_alignment( XmlReader reader, XlsxBase parent)
        {
			SetParent( parent, null);
			GetElementData( reader);
		}

		/// <summary>
		/// Reads only the attributes and never visits child nodes. MoveToElement brings the reader
		/// back from the last attribute to the element itself, so the caller's read loop continues
		/// from there.
		/// </summary>
		override internal  bool GetElementData( XmlReader reader)
        {
			SetOriginalNodeName( reader);
			if ( reader.HasAttributes)
            {
				int attcnt = reader.AttributeCount;
				for ( int atti=0; atti<attcnt; atti++)
                {
					reader.MoveToAttribute( atti);
					switch ( reader.Name) {
						case ("horizontal"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref horizontal, reader);
							break;
						}
						case ("indent"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref indent, reader);
							break;
						}
						case ("justifyLastLine"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref justifyLastLine, reader);
							break;
						}
						case ("mergeCell"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref mergeCell, reader);
							break;
						}
						case ("readingOrder"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref readingOrder, reader);
							break;
						}
						case ("relativeIndent"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref relativeIndent, reader);
							break;
						}
						case ("shrinkToFit"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref shrinkToFit, reader);
							break;
						}
						case ("textRotation"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref textRotation, reader);
							break;
						}
						case ("vertical"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref vertical, reader);
							break;
						}
						case ("wrapText"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref wrapText, reader);
							break;
						}
						default: {
							LearnAttribute( reader.Name, reader.Value, null, false);
							break;
						}
					}
				}
				reader.MoveToElement();
			}
			// Converting after the loop builds the key from the complete attribute set, whatever
			// order the attributes had in the XML.
			TagToKey();
			return true;
		}
		internal void TagToKey()
        {
			if ( XlsxBaseAttr.IsValid( horizontal))
				alignmentKey.horizontal = ST_HorizontalAlignment.GetIndex( horizontal.value);
			if ( XlsxBaseAttr.IsValid( vertical))
				alignmentKey.vertical = ST_VerticalAlignment.GetIndex( vertical.value);
			// int.TryParse writes 0 on failure, so an indent such as "abc" leaves the key's indent
			// at 0, the same as having no indent.
			if ( XlsxBaseAttr.IsValid( indent))
				int.TryParse( indent.value, out alignmentKey.indent);
			if ( XlsxBaseAttr.IsValid( textRotation))
				int.TryParse( textRotation.value, out alignmentKey.textRotation);
			// wrapText counts as on for any valid value other than "0" or "false", so "1" and
			// "true" both set the key to 1.
			if ( XlsxBaseAttr.IsValid( wrapText) && wrapText.value != "0" && wrapText.value != "false")
				alignmentKey.wrapText = 1;
			if ( XlsxBaseAttr.IsValid( shrinkToFit) && shrinkToFit.value != "0" && shrinkToFit.value != "false")
				alignmentKey.shrinkToFit = 1;
			if ( XlsxBaseAttr.IsValid( mergeCell))
				alignmentKey.mergeCell = 1;
			if ( XlsxBaseAttr.IsValid( readingOrder))
				int.TryParse( readingOrder.value, out alignmentKey.readingOrder);
			if ( XlsxBaseAttr.IsValid( justifyLastLine))
				alignmentKey.justifyLastLine = 1;
			if ( XlsxBaseAttr.IsValid( relativeIndent))
				int.TryParse( relativeIndent.value, out alignmentKey.relativeIndent);
		}

		/// <summary>
		/// Missing attribute objects are created first so that each of the ten can be assigned and
		/// registered below.
		/// </summary>
		internal void KeyToTag()
        {
			if ( horizontal == null)
				horizontal = new XlsxBaseAttr();
			if ( vertical == null)
				vertical = new XlsxBaseAttr();
			if ( indent == null)
				indent = new XlsxBaseAttr();
			if ( textRotation == null)
				textRotation = new XlsxBaseAttr();
			if ( wrapText == null)
				wrapText = new XlsxBaseAttr();
			if ( shrinkToFit == null)
				shrinkToFit = new XlsxBaseAttr();
			if ( mergeCell == null)
				mergeCell = new XlsxBaseAttr();
			if ( readingOrder == null)
				readingOrder = new XlsxBaseAttr();
			if ( justifyLastLine == null)
				justifyLastLine = new XlsxBaseAttr();
			if ( relativeIndent == null)
				relativeIndent = new XlsxBaseAttr();
			// Zero and negative key values become an empty string. For example, indent 2 is
			// written as "2", while indent 0 becomes "".
			horizontal.value = (alignmentKey.horizontal > 0) ? ST_HorizontalAlignment.GetName(alignmentKey.horizontal) : "";
			vertical.value = (alignmentKey.vertical > 0) ? ST_VerticalAlignment.GetName(alignmentKey.vertical) : "";
			indent.value = (alignmentKey.indent > 0) ? alignmentKey.indent.ToString() : "";
			textRotation.value = (alignmentKey.textRotation > 0) ? alignmentKey.textRotation.ToString() : "";
			// Flags are normalised to "1", so an attribute parsed as "true" comes back as "1"
			// after a round trip through the key.
			wrapText.value = (alignmentKey.wrapText != 0) ? "1" : "";
			shrinkToFit.value = (alignmentKey.shrinkToFit != 0) ? "1" : "";
			mergeCell.value = (alignmentKey.mergeCell != 0) ? "1" : "";
			readingOrder.value = (alignmentKey.readingOrder > 0) ? alignmentKey.readingOrder.ToString() : "";
			justifyLastLine.value = (alignmentKey.justifyLastLine != 0) ? "1" : "";
			relativeIndent.value = (alignmentKey.relativeIndent > 0) ? alignmentKey.relativeIndent.ToString() : "";
            
			// Each attribute is registered by passing its object with a true flag, unlike the name
			// and value form used for unknown attributes during parsing.
			LearnAttribute("vertical", null, vertical, true);
			LearnAttribute("horizontal", null, horizontal, true);
			LearnAttribute("indent", null, indent, true);
			LearnAttribute("textRotation", null, textRotation, true);
			LearnAttribute("wrapText", null, wrapText, true);
			LearnAttribute("shrinkToFit", null, shrinkToFit, true);
			LearnAttribute("readingOrder", null, readingOrder, true);
			LearnAttribute("mergeCell", null, mergeCell, true);
			LearnAttribute("justifyLastLine", null, justifyLastLine, true);
			LearnAttribute("relativeIndent", null, relativeIndent, true);
		}
    }
}
