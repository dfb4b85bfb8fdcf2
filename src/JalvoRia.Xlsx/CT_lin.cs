using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_lin (Linear gradient fill)
	/// </summary>
	internal class CT_lin : XlsxBase
	{
		internal XlsxBaseAttr ang;		// ST_PositiveFixedAngle (Gradient angle [1 / 60000 degree unit])
		internal XlsxBaseAttr scaled;	// xsd:boolean

		//
		// Method:  CT_lin()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_lin()
		{
		}

		//
		// Method:  CT_lin(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_lin(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		

		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets a gradient attribute from the XmlReader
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
						case "ang":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref ang, reader);
							continue;

						case "scaled":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref scaled, reader);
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
