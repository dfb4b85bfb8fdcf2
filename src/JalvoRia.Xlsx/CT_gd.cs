using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Formula
	/// </summary>
	internal class CT_gd : XlsxBase
	{
		internal XlsxBaseAttr fmla;
		internal XlsxBaseAttr name;

		//
		// Method:  CT_gd()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_gd()
		{
		}

		//
		// Method:  CT_gd(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_gd(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		

		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets a formula attribute from the XmlReader
		/// </summary>
		/// <param name="reader">XmlReader</param>
		/// <returns>true: normal termination, false: error</returns>
		//
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

#if DEBUG
			if (reader.HasAttributes)
				System.Diagnostics.Debug.WriteLine(originalNodeName +
					" - attribute count=" + reader.AttributeCount);
#endif

			if (reader.HasAttributes)
			{
				// Scan attributes
				for (int ix = reader.AttributeCount, i = 0; i < ix; i++)
				{
					reader.MoveToAttribute(i);

#if DEBUG
					System.Diagnostics.Debug.WriteLine("attr=" + reader.Name + "=" + reader.Value);
#endif
					switch (reader.Name)
					{
						case "fmla":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fmla, reader);
							continue;

						case "name":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
							continue;

						default:
							LearnAttribute(reader.Name, reader.Value, null, false, -1);
							break;
					}
				}
				// To restore
				reader.MoveToElement();
			}
			return true;
		}
	}
}
