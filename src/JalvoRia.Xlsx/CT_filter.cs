/*
 * Reads a filter element and re-escapes its val attribute. XmlReader.Value returns ampersands,
 * apostrophes and double quotes unescaped, and this code turns them back into entities in the
 * stored string.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_filter : XlsxBase
	{
		internal XlsxBaseAttr val;

		public CT_filter()
			: base()
		{
		}

		public CT_filter(XmlReader reader, XlsxBase parent)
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
					if (reader.Name == "val")
						GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref val, reader);
					else
						LearnAttribute(reader.Name, reader.Value);
				}
				reader.MoveToElement();
			}

			#region Update Element Data

			int len, cnt;
			// The first pass sums the extra characters the entities need. A val that IsValid
			// rejects gives length 0, so both passes are skipped.
			len = XlsxBaseAttr.IsValid(val) ? val.value.Length : 0;
			cnt = 0;
			for (int i = 0; i < len; i++)
			{
				int c = (int)val.value[i];

				switch (c)
				{
					case 0x26: cnt += 4; break;	//	'&' : 5 - 1
					case 0x27: cnt += 5; break;	//	'\'': 6 - 1
					case 0x22: cnt += 5; break;	//	'"' : 6 - 1
				}
			}

			// For A&B, cnt is 4 and vv has 7 slots. The '&' is overwritten by &amp; starting at
			// index 1, idx moves to 5, and the loop's idx++ puts B at 6, giving A&amp;B.
			if (cnt > 0)
			{
				int idx = 0;
				char[] vv = new char[len + cnt];
				string replace;
				for (int i = 0; i < len; i++, idx++)
				{
					vv[idx] = val.value[i];
					switch (vv[idx])
					{
						case '&':
							replace = "&amp;";
							replace.CopyTo(0, vv, idx, replace.Length);
							idx += 4;
							break;
						case '\'':
							replace = "&apos;";
							replace.CopyTo(0, vv, idx, replace.Length);
							idx += 5;
							break;
						case '"':
							replace = "&quot;";
							replace.CopyTo(0, vv, idx, replace.Length);
							idx += 5;
							break;
					}
				}

				// idx ends at len + cnt here, so the whole buffer is used.
				val.value = new string(vv, 0, idx);
			}

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				else if (reader.NodeType == XmlNodeType.Element)
					AppendDefaultNodeList(reader);
			}

			#endregion

			return true;
		}
	}
}
