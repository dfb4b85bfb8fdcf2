using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// RectAlignment Common type that has Rectangular object only
	/// </summary>
	internal class CT_COMMON_has_rect_only : XlsxBase
	{
		internal XlsxBaseAttr b; // ST_Percentage (Bottom percentage fringe)
		internal XlsxBaseAttr l; // ST_Percentage (Left percentage fringe)
		internal XlsxBaseAttr r; // ST_Percentage (Right percentage fringe)
		internal XlsxBaseAttr t; // ST_Percentage (Upper percentage fringe)

		#region CT_COMMON_has_rect_only()
		//
		// Method:  CT_COMMON_has_rect_only()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_COMMON_has_rect_only()
		{
		}
		#endregion


		#region CT_COMMON_has_rect_only(reader, parent)
		//
		// Method:  CT_COMMON_has_rect_only(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_COMMON_has_rect_only(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		#endregion


		#region GetElementData

		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets the attribute from the XmlReader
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
						case "b":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref b, reader);
							continue;

						case "l":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref l, reader);
							continue;

						case "r":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r, reader);
							continue;

						case "t":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref t, reader);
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
