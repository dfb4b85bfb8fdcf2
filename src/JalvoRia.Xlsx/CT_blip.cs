using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// Picture's embedded file
	/// </summary>
	internal class CT_blip : XlsxBase
	{
		#region Instance variable

		internal XlsxBaseAttr cstate;
		internal XlsxBaseAttr r_embed;			// File path for rId string
		internal XlsxBaseAttr r_link;

		// Namespace this tag belongs to
		internal XlsxBaseAttr m_xmlns_r;

		#endregion

		#region CT_blip()
		//
		// Method:  CT_blip()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_blip()
		{
		}
		#endregion


		#region CT_blip(reader, parent)
		//
		// Method:  CT_blip(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_blip(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		#endregion


		#region Dispose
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
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}
		#endregion


		#region GetElementData
		// Method:  GetElementData(reader)
		/// <summary>
		/// Get a attribute of picture data replacement from XmlReader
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
						case "cstate":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref cstate, reader);
							continue;

						case "r:embed":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_embed, reader);
							continue;

						case "r:link":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_link, reader);
							continue;

						case "embed":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_embed, reader);
							continue;

						default:
							LearnAttribute(reader.Name, reader.Value, null, false, -1);
							break;
					}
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
					AppendDefaultNodeList(reader);
				}
			}
			return true;
		}
		#endregion
	}
}
