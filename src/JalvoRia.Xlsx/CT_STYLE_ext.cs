/*
 * Reads a style extension list and its ext entries. CT_STYLE_extLst hands every ext child to
 * GET_ELEMNTDATA_MACRO_CHILD_ARRAY as a CT_STYLE_ext. Each CT_STYLE_ext then fills its
 * slicerStyles and timelineStyles fields from the x14 and x15 prefixed children. The two style
 * classes have no typed members and route everything through LearnAttribute, nodeValue and
 * AppendDefaultNodeList. All four classes follow the same pass: attributes first, then child nodes
 * until the first end element.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Only records attributes, text and unknown children through the base-class helpers; it has no
	/// fields of its own to fill.
	/// </summary>
	internal class CT_slicerStyles : XlsxBase
	{
		public CT_slicerStyles()
			: base()
		{
		}

		public CT_slicerStyles(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing)
		{
			// There is nothing of its own to release, so disposal is left wholly to the base.
			if (!disposed)
			{
			}
			base.Dispose(disposing);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				// Unlike the sheet extension reader, this one does not store plain Whitespace
				// nodes in nodeValue; only Text and SignificantWhitespace are stored.
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if(reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name) 
					{
						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}

			#endregion

			return true;
		}
	}

	/// <summary>
	/// Follows the same reading pattern as CT_slicerStyles and has no typed members.
	/// </summary>
	internal class CT_timelineStyles : XlsxBase
	{
		public CT_timelineStyles()
			: base()
		{
		}

		public CT_timelineStyles(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
			}
			base.Dispose(disposing);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if(reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name) 
					{
						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}

			#endregion

			return true;
		}
	}

	internal class CT_STYLE_ext : XlsxBase
	{
		/// <summary>
		/// Both children exist from construction, so they are non-null even when the XML has no
		/// such element. Dispose calls Dispose on them without a null check and needs that to hold.
		/// </summary>
		internal CT_slicerStyles slicerStyles = new CT_slicerStyles();
		internal CT_timelineStyles timelineStyles = new CT_timelineStyles();

		public CT_STYLE_ext()
			: base()
		{
		}

		public CT_STYLE_ext(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					slicerStyles.Dispose(); slicerStyles = null;
					timelineStyles.Dispose(); timelineStyles = null;
				}
			}
			base.Dispose(disposing);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// Only the prefixed names match. An unprefixed slicerStyles or timelineStyles
					// child goes to AppendDefaultNodeList, and the pre-built empty object stays in
					// place.
					switch (reader.Name)
					{
						case "x14:slicerStyles":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_slicerStyles>(ref this.slicerStyles, reader);
							break;
						case "x15:timelineStyles":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_timelineStyles>(ref this.timelineStyles, reader);
							break;
						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}

			#endregion

			return true;
		}
	}

	/// <summary>
	/// Holds no field for its entries: each ext child, however many, goes to
	/// GET_ELEMNTDATA_MACRO_CHILD_ARRAY with only the reader.
	/// </summary>
	internal class CT_STYLE_extLst : XlsxBase
	{
		public CT_STYLE_extLst()
			: base()
		{
		}

		public CT_STYLE_extLst(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
		}

		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes)
			{
				int attrCount = reader.AttributeCount;
				for (int i = 0; i < attrCount; i++)
				{
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				// Text nodes are ignored here; only element nodes are dispatched.
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "ext")
					{
						GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_STYLE_ext>(reader);
					}
					else
						AppendDefaultNodeList(reader);
				}
			}

			#endregion

			return true;
		}
	}
}
