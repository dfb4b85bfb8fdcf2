using System;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// info of printable range
	/// </summary>
	internal class CT_dimension : XlsxBase
	{
		/// <summary>
		/// Range of printable cell (String)
		/// </summary>
		internal XlsxBaseAttr reference;

		/// <summary>
		/// Range of printable cell (Upper Left X)
		/// </summary>
		internal int rsx = -1;
		/// <summary>
		/// Range of printable cell (Upper Left Y)
		/// </summary>
		internal int rsy = -1;
		/// <summary>
		/// Range of printable cell (LowerRight X)
		/// </summary>
		internal int rex = -1;
		/// <summary>
		/// Range of printable cell (Lower Right Y)
		/// </summary>
		internal int rey = -1;

		public CT_dimension()
		{
		}

		public CT_dimension(System.Xml.XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			if(GetElementData(reader) != true) {
			}
		}

		internal override bool GetElementData(System.Xml.XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if(reader.HasAttributes == true)
			{
				int attrcount = reader.AttributeCount;
				for(int ii = 0 ; ii < attrcount ; ii ++)
				{
					reader.MoveToAttribute(ii);
					switch(reader.Name)
					{
					case "ref":
					{
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader);
					}
					break;
					default:
					{
						LearnAttribute(reader.Name , reader.Value, null, false, -1);
					}
					break;
					}
				}
				// Moves the reader from the last attribute back to the element node, so
				// IsEmptyElement and the Read loop below work on the element.
				reader.MoveToElement();
			}

			// A self-closing element has no end tag, so reading on would consume the siblings that
			// follow it.
			if(reader.IsEmptyElement == true) 
			{
				return true; 
			}

			while(reader.Read())
			{
				// The first end tag seen is taken as this element's close, so each child must be
				// consumed whole by AppendDefaultNodeList.
				if(reader.NodeType == System.Xml.XmlNodeType.EndElement)
				{
					break;
				}
				else if(reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					AppendDefaultNodeList(reader, null, -1, false);
				}
			}
			return true;
		}

		internal void SetRef()
		{
			int rsxSheet = 0 , reySheet = 0;
			rsx = rsy = rex = rey = -1;
			bool rc;
			// reference must already hold a parsed ref attribute, since it is dereferenced without
			// a check. On failure rsx is -1, which marks the range as not valid.
			rc = XlsxShared.A1toXYW(this.reference.value , ref rsx, ref rsy, ref rex, ref rey, ref rsxSheet, ref reySheet);
			if(rc == false) { rsx = -1; }
		}
	}

}
