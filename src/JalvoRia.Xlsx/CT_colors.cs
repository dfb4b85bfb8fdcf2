/*
 * Parses a colors element and its three child lists. CT_colors dispatches indexedColors, mruColors
 * and themeColors children to their own parsers. CT_indexedColors collects rgbColor children as
 * CT_rgbColor entries, and CT_mruColors collects color children as CT_color entries.
 * CT_themeColors reuses the indexed-color parsing unchanged. Every parser returns at once for a
 * self-closing element; otherwise it reads until the first EndElement and hands unknown child
 * elements to AppendDefaultNodeList.
 */
using System.Xml;
namespace JalvoRia.Xlsx
{
	internal class CT_indexedColors: XlsxBase
	{
		public CT_indexedColors()
        {
		}
		public CT_indexedColors( XmlReader reader, XlsxBase parent)
        {
			SetParent( parent);
			GetElementData( reader);
		}

		override internal  bool GetElementData( XmlReader reader)
        {
			SetOriginalNodeName( reader);
			if ( reader.IsEmptyElement)
				return true;
			// Any EndElement ends the loop, so each child parser has to consume its own content
			// and end tag. Otherwise this list would stop at a child's closing tag.
			while ( reader.Read())
            {
				if ( reader.NodeType == XmlNodeType.EndElement)
					break;
				else if ( reader.NodeType == XmlNodeType.Element)
                {
					switch ( reader.Name) {
						case ("rgbColor"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_rgbColor>(reader);
							break;
						}
						default: {
							AppendDefaultNodeList( reader, null);
							break;
						}
					}
				}
			}
            return true;
		}
	}
	internal class CT_themeColors: CT_indexedColors
	{
		public CT_themeColors()
		{
		}
		/// <summary>
		/// The base constructor calls GetElementData virtually. Because this class does not
		/// override it, themeColors children are read with the rgbColor rules.
		/// </summary>
		public CT_themeColors( XmlReader reader, XlsxBase parent) : base(reader, parent)
		{
		}
	}
	internal class CT_mruColors: XlsxBase
	{
		public CT_mruColors()
        {
		}
		public CT_mruColors( XmlReader reader, XlsxBase parent)
        {
			SetParent( parent);
			GetElementData( reader);
		}

        /// <summary>
        /// Read the color of the MRU (Most Recenty Used)
        /// You don't need to process.Because it contains only color usage history.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns> </returns>
        override internal bool GetElementData( XmlReader reader)
        {
			SetOriginalNodeName( reader);
			if ( reader.IsEmptyElement)
				return true;
			while ( reader.Read())
            {
				if ( reader.NodeType == XmlNodeType.EndElement)
					break;
				else if ( reader.NodeType == XmlNodeType.Element)
                {
					switch ( reader.Name) {
						case ("color"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_color>(reader);
							break;
						}
						default: {
							AppendDefaultNodeList( reader, null);
							break;
						}
					}
				}
			}
			return true;
		}
	}
	internal class CT_colors: XlsxBase
	{
		/// <summary>
		/// Each field holds the parsed child element of the matching name, set through
		/// GET_ELEMNTDATA_MACRO_CHILD_NODE during parsing.
		/// </summary>
		internal CT_indexedColors indexedColors;
		internal CT_mruColors mruColors;
		internal CT_themeColors themeColors;
		public CT_colors()
        {
		}
		public CT_colors( XmlReader reader, XlsxBase parent)
        {
			SetParent( parent);
			GetElementData( reader);
		}

		override internal  bool GetElementData( XmlReader reader)
        {
			SetOriginalNodeName( reader);
			if ( reader.IsEmptyElement)
				return true;
			while ( reader.Read())
            {
				if ( reader.NodeType == XmlNodeType.EndElement)
					break;
				else if ( reader.NodeType == XmlNodeType.Element)
                {
					switch ( reader.Name) {
						case ("indexedColors"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_indexedColors>(ref indexedColors, reader);
							break;
						}
						case ("mruColors"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_mruColors>(ref mruColors, reader);
							break;
						}
						case ("themeColors"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_themeColors>(ref themeColors, reader);
							break;
						}
						default: {
							AppendDefaultNodeList( reader, null);
							break;
						}
					}
				}
			}
            return true;
		}
	}
}
