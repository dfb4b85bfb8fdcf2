using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_clientData (Client Data of a Drawing)
	/// </summary>
	internal class CT_clientData : XlsxBaseDrw
	{
		internal XlsxBaseAttr fLocksWithSheet;
		internal XlsxBaseAttr fPrintsWithSheet;
		
		//
		// Method:  CT_clientData()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_clientData()
		{
		}

		//
		// Method:  CT_clientData(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_clientData(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		

		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets a drawing definition attribute from the XmlReader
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
						case "fLocksWithSheet":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fLocksWithSheet, reader);
							continue;

						case "fPrintsWithSheet":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fPrintsWithSheet, reader);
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
