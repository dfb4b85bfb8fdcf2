/*
 * Reads the nested sparkline structure of a sheet extension. A groups element holds any number of
 * group elements, and each group reads its sparklines container into a single field. That
 * container holds any number of sparkline elements, and each sparkline reads two leaf elements
 * into CT_xm_f and CT_xm_sqref. Repeating levels go through GET_ELEMNTDATA_MACRO_CHILD_ARRAY,
 * while single children go through GET_ELEMNTDATA_MACRO_CHILD_NODE into a field. Every level
 * accepts its child names with or without their x14 or xm prefix, and unknown attributes and
 * children go to LearnAttribute and AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// A leaf element whose content is its text; any nested elements go to AppendDefaultNodeList.
	/// </summary>
	internal class CT_xm_f : XlsxBase
	{
		public CT_xm_f()
			: base()
		{
		}

		public CT_xm_f(XmlReader reader, XlsxBase parent)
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
				// Text, Whitespace and SignificantWhitespace all overwrite nodeValue, so with
				// mixed content only the last such node before the end tag remains.
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if(reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
					AppendDefaultNodeList(reader);
			}

			#endregion

			return true;
		}
	}

	/// <summary>
	/// Follows the same reading pattern as CT_xm_f, for the sqref leaf.
	/// </summary>
	internal class CT_xm_sqref : XlsxBase
	{
		public CT_xm_sqref()
			: base()
		{
		}

		public CT_xm_sqref(XmlReader reader, XlsxBase parent)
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
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if(reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
					AppendDefaultNodeList(reader);
			}

			#endregion

			return true;
		}
	}

	/// <summary>
	/// Has no typed attributes; it only routes its two leaf children.
	/// </summary>
	internal class CT_sparkline : XlsxBase
	{
		internal CT_xm_f xm_f;
		internal CT_xm_sqref xm_sqref;

		public CT_sparkline()
			: base()
		{
		}

		public CT_sparkline(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent);
			GetElementData(reader);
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
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// Prefixed and bare names share a field, so xm:f followed by f, or xm:sqref
					// followed by sqref, hands the same ref field over a second time.
					switch (reader.Name) 
					{
						case "xm:f":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_f>(ref xm_f, reader);
							break;
						case "xm:sqref":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_sqref>(ref xm_sqref, reader);
							break;
						case "f":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_f>(ref xm_f, reader);
							break;
						case "sqref":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_xm_sqref>(ref xm_sqref, reader);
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
	/// The container level between a group and its sparkline elements; its own attributes go to
	/// LearnAttribute.
	/// </summary>
	internal class CT_sparklines : XlsxBase
	{
		internal CT_sparkline sparkline;

		public CT_sparklines()
			: base()
		{
		}

		public CT_sparklines(XmlReader reader, XlsxBase parent)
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
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// The stacked labels share one branch. Prefixed and bare sparkline children
					// are treated alike, and any count of them is passed to
					// GET_ELEMNTDATA_MACRO_CHILD_ARRAY with only the reader.
					switch (reader.Name)
					{
						case "x14:sparkline":
						case "sparkline":
							GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_sparkline>(reader);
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
	/// A single group element. Its attributes are not mapped to fields and all go to
	/// LearnAttribute, while its sparklines container is read into the sparklines field.
	/// </summary>
	internal class CT_sparklineGroup : XlsxBase
	{
		internal CT_sparklines sparklines;

		public CT_sparklineGroup()
			: base()
		{
		}

		public CT_sparklineGroup(XmlReader reader, XlsxBase parent)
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
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// x14:sparklines and sparklines both go into the one sparklines field.
					switch (reader.Name) 
					{
						case "x14:sparklines":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sparklines>(ref sparklines, reader);
							break;
						case "sparklines":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sparklines>(ref sparklines, reader);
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
	/// The top of the sparkline tree, read by the sheet extension reader. It routes its group
	/// children and sends unknown ones to AppendDefaultNodeList.
	/// </summary>
	internal class CT_sparklineGroups : XlsxBase
	{
		internal CT_sparklineGroup sparklineGroup;

		public CT_sparklineGroups()
			: base()
		{
		}

		public CT_sparklineGroups(XmlReader reader, XlsxBase parent)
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

			// Text nodes are not read at this container level.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					// Each group child, prefixed or bare and however many, goes to
					// GET_ELEMNTDATA_MACRO_CHILD_ARRAY with only the reader.
					switch (reader.Name) 
					{
						case "x14:sparklineGroup":
						case "sparklineGroup":
							GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_sparklineGroup>(reader);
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
}
