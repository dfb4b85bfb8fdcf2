using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_stretch (Picture Strech Mode)
	/// </summary>
	internal class CT_stretch : XlsxBase
	{
		internal CT_COMMON_has_rect_only fillRect;

		//
		// Method:  CT_stretch()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_stretch()
		{
		}

		//
		// Method:  CT_stretch(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_stretch(XmlReader reader, XlsxBase parent)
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
					fillRect = null;
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}


		// Method:  GetElementData(reader)
		/// <summary>
		/// Get strech attribute from XmlReader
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
						case "a:fillRect":
							GET_ELEMNTDATA_MACRO_CHILD_NODE(ref fillRect, reader);
							break;

						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}
			return true;
		}


		// Method:  CreateFillRect(tagName, drawValue)
		/// <summary>
		/// Creates the drawing side of the Rectangle
		/// </summary>
		/// <param name="tagName">Tag name of element to create</param>
		/// <param name="drawValue">drawing value object</param>
		/// <returns>CT_COMMON_has_rect_only object</returns>
		//
		internal CT_COMMON_has_rect_only CreateFillRect(string tagName, XlsxDrawValue drawValue)
		{
			CT_COMMON_has_rect_only fillRect = new CT_COMMON_has_rect_only();
			fillRect.SetParent(this, tagName);
			AppendDefaultNodeList(null, fillRect);
			SetModify();
			return fillRect;
		}
	}
}
