using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_prstGeom (Preset geometry)
	/// </summary>
	internal class CT_prstGeom : XlsxBase
	{
		internal XlsxBaseAttr prst;
		internal CT_avLst avLst;

		//
		// Method:  CT_prstGeom()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_prstGeom()
		{
		}

		//
		// Method:  CT_prstGeom(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_prstGeom(XmlReader reader, XlsxBase parent)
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
					avLst = null;
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}


		#region GetElementData
		//
		// Method:  GetElementData(reader)
		//
		/// <summary>
		/// Gets a Preset geometry attribute from the XmlReader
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
						case "prst":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref prst, reader);
							break;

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
						case "a:avLst":
							GET_ELEMNTDATA_MACRO_CHILD_NODE(ref avLst, reader);
							break;

						default:
							AppendDefaultNodeList(reader);
							break;
					}
				}
			}
			return true;
		}
		#endregion


		#region  GeneratesModel
		//
		// Method:  CreateAvLst(tagName, drawValue)
		//
		/// <summary>
		/// Create a list of shape of adjust the value
		/// </summary>
		/// <param name="tagName">Tag name of element to create</param>
		/// <param name="drawValue">List of shape of adjust the attribute values</param>
		/// <returns>CT_avLst object</returns>
		//
		internal CT_avLst CreateAvLst(string tagName, XlsxDrawValue drawValue)
		{
			CT_avLst avLst = new CT_avLst();
			avLst.SetParent(this, tagName);

			for (int i = 0; i < 5; i++)
			{
				if (drawValue.YellowPoints[i] == int.MaxValue) continue;

				CT_gd gd = new CT_gd();
				gd.name = new XlsxBaseAttr();
				gd.fmla = new XlsxBaseAttr();
				gd.SetParent(avLst, "a:gd");
				avLst.AddChild(gd, -1, null);
				if (i == 0 && drawValue.YellowPoints[1] == int.MaxValue)
					gd.name.value = "adj";
				else
					gd.name.value = string.Format("adj{0}", i + 1);
				gd.fmla.value = string.Format("val {0}", drawValue.YellowPoints[i]);
				gd.LearnAttribute("name", null, gd.name);
				gd.LearnAttribute("fmla", null, gd.fmla);
			}
			AppendDefaultNodeList(null, avLst);
			SetModify();
			return avLst;
		}
		#endregion
	}
}
