/*
 * Reads one sheet extension element from an XmlReader into typed children: sparkline groups, data
 * validations and a compatibility block, each accepted with or without its x14 or a14 prefix.
 * Every other attribute goes to LearnAttribute and every other child element goes to
 * AppendDefaultNodeList.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_SHEET_ext : XlsxBase
	{
		internal CT_sparklineGroups sparklineGroups;
		internal CT_dataValidations dataValidations;
		internal CT_compatExt conpatExt;

		public CT_SHEET_ext()
			: base()
		{
		}

		/// <summary>
		/// Sets the parent first, so it is already in place when GetElementData parses the
		/// children.
		/// </summary>
		public CT_SHEET_ext(XmlReader reader, XlsxBase parent)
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
					sparklineGroups = null;
					dataValidations = null;
					conpatExt = null;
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
				// Moves the reader from its last attribute back to the element node, which
				// IsEmptyElement and Read below depend on.
				reader.MoveToElement();
			}

			#region Update Element Data

			// A self-closing element has no content, and reading on would step into the parent's
			// following nodes.
			if (reader.IsEmptyElement)
				return true;

			// Stops at the first EndElement seen, so each child handler must leave the reader at
			// or past that child's own end tag.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
					nodeValue = reader.Value;
				else if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name) 
					{
						case "x14:sparklineGroups":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sparklineGroups>(ref sparklineGroups, reader);
							break;
						case "sparklineGroups":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_sparklineGroups>(ref sparklineGroups, reader);
							break;
						case "x14:dataValidations":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_dataValidations>(ref this.dataValidations, reader);
							break;
						case "dataValidations":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_dataValidations>(ref this.dataValidations, reader);
							break;
						case "a14:compatExt":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_compatExt>(ref this.conpatExt, reader);
							break;
						case "compatExt":
							GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_compatExt>(ref this.conpatExt, reader);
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
