using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_nvGrpSpPr (Non-Visual Properties for a Group Shape)
	/// </summary>
	internal class CT_nvGrpSpPr : XlsxBase
	{
		internal CT_cNvPr cNvPr;			// CT_NonVisualDrawingProps (Non-Visual Drawing Properties)

		//
		// Method:  CT_nvGrpSpPr()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_nvGrpSpPr()
		{
		}

		//
		// Method:  CT_nvGrpSpPr(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_nvGrpSpPr(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		

		// Method:  Dispose(disposing)
		/// <summary>
		/// Releases the resources occupied by an object
		/// When you are finished working with an object of this class,
		/// be sure to call this method.
		/// </summary>
		/// <param name="disposing">Whether or not to force destruction.
		///		If set to 'true', the destructor of the object is called forcibly and if set to 'false', this method does nothing.</param>
		//
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// Release the resources occupied by managed objects
					cNvPr = null;
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}


		// Method:  GetElementData(reader)
		/// <summary>
		/// Get Non visual property attribute of the graphic object from the XmlReader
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
					LearnAttribute(reader.Name, reader.Value, null, false, -1);
				}
				// To restore
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement) return true;
			while (reader.Read())
			{
				// Read node name in the form of a: xxx
				if (reader.NodeType == XmlNodeType.EndElement)
					break;
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "xdr:cNvPr":
							GET_ELEMNTDATA_MACRO_CHILD_NODE(ref cNvPr, reader);
							break;

						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}
			return true;
		}
	}
}
