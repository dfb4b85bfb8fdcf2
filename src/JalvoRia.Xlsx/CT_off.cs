using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_off (2D Coordinate)
	/// </summary>
	internal class CT_off : XlsxBase
	{
		internal XlsxBaseAttr x; // xsd:long (X Position)
		internal XlsxBaseAttr y; // xsd:long (y Position)

		#region CT_off()
		//
		// Method:  CT_off()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_off()
		{
		}
		#endregion


		#region CT_off(reader, parent)
		//
		// Method:  CT_off(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_off(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		#endregion


		#region GetElementData

		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets the coordinate attribute from the XmlReader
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
						case "x":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref x, reader);
							continue;

						case "y":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref y, reader);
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
		#endregion
	}
}
