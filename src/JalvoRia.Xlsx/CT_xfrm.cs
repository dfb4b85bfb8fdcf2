using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_xfrm (2D transformation)
	/// </summary>
	internal class CT_xfrm : XlsxBase
	{
		internal XlsxBaseAttr flipH;	// xsd:boolean (Horizontally flip object)
		internal XlsxBaseAttr flipV;	// xsd:boolean (Flip an object vertically)
		internal XlsxBaseAttr rot;		// ST_Angle (Rotation degree)
		internal CT_ext ext;			// CT_PositiveSize2D (Extents [DrawingML])
		internal CT_off off;			// CT_Point2D (2D Coordinate)

		#region CT_xfrm()
		//
		// Method:  CT_xfrm()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_xfrm()
		{
		}
		#endregion


		#region CT_xfrm(reader, parent)
		//
		// Method:  CT_xfrm(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_xfrm(XmlReader reader, XlsxBase parent)
		{
			SetParent(parent, null);
			GetElementData(reader);
		}
		#endregion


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
					ext = null;
					off = null;
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}


		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets a 2D conversion attribute from the XmlReader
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
						case "flipH":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref flipH, reader);
							continue;

						case "flipV":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref flipV, reader);
							continue;

						case "rot":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref rot, reader);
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
					switch (reader.Name)
					{
						case "a:ext":
							GET_ELEMNTDATA_MACRO_CHILD_NODE(ref ext, reader);
							break;

						case "a:off":
							GET_ELEMNTDATA_MACRO_CHILD_NODE(ref off, reader);
							break;

						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}
			return true;
		}


		// Method:  CreateOff(tagName, drawValue)
		/// <summary>
		/// Create the reference point and the coordinate attribute
		/// </summary>
		/// <param name="tagName">Tag name of element to create</param>
		/// <param name="drawValue">drawing value object</param>
		/// <returns>CT_off object</returns>
		//
		internal CT_off CreateOff(string tagName, XlsxDrawValue drawValue)
		{
			CT_off off = new CT_off();
			off.x = new XlsxBaseAttr();
			off.y = new XlsxBaseAttr();

			off.SetParent(this, tagName);
			AppendDefaultNodeList(null, off);

			// Position of the shape [EMU]
			off.x.value = drawValue.off_x.ToString();
			off.y.value = drawValue.off_y.ToString();

			off.LearnAttribute("x", null, off.x);
			off.LearnAttribute("y", null, off.y);
			SetModify();
			return off;
		}


		// Method:  CreateExt(tagName, drawValue)
		/// <summary>
		/// Creates the shape of the attribute size
		/// </summary>
		/// <param name="tagName">Tag name of element to create</param>
		/// <param name="drawValue">drawing value object</param>
		/// <returns>CT_ext object</returns>
		//
		internal CT_ext CreateExt(string tagName, XlsxDrawValue drawValue)
		{
			CT_ext ext = new CT_ext();
			ext.cx = new XlsxBaseAttr();
			ext.cy = new XlsxBaseAttr();

			ext.SetParent(this, tagName);
			AppendDefaultNodeList(null, ext);

			ext.cx.value = drawValue.ext_cx.ToString();
			ext.cy.value = drawValue.ext_cy.ToString();

			ext.LearnAttribute("cx", null, ext.cx);
			ext.LearnAttribute("cy", null, ext.cy);
			SetModify();
			return ext;
		}
	}
}
