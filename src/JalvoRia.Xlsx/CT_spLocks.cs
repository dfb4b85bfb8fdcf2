using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_spLocks (Shape Lock)
	/// </summary>
	internal class CT_spLocks : XlsxBase
	{
		internal XlsxBaseAttr noAdjustHandles;		// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noChangeArrowheads;	// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noChangeAspect;		// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noChangeShapeType;	// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noEditPoints;			// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noGrp;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noMove;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noResize;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noRot;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noSelect;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noTextEdit;			// ST_LockingExtension (Lock extension)
		internal CT_ext ext;						// CT_PositiveSize2D (Extents [DrawingML])

		//
		// Method:  CT_spLocks()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_spLocks()
		{
		}

		//
		// Method:  CT_spLocks(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_spLocks(XmlReader reader, XlsxBase parent)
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
					ext = null;
				}
			}

			// call the Dispose method of the base class
			base.Dispose(disposing);
		}


		// Method:  GetElementData(reader)
		/// <summary>
		/// Gets lock attribute from XmlReader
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
						case "noAdjustHandles":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noAdjustHandles, reader);
							continue;

						case "noChangeArrowheads":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noChangeArrowheads, reader);
							continue;

						case "noChangeAspect":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noChangeAspect, reader);
							continue;

						case "noChangeShapeType":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noChangeShapeType, reader);
							continue;

						case "noEditPoints":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noEditPoints, reader);
							continue;

						case "noGrp":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noGrp, reader);
							continue;

						case "noMove":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noMove, reader);
							continue;

						case "noResize":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noResize, reader);
							continue;

						case "noRot":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noRot, reader);
							continue;

						case "noSelect":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noSelect, reader);
							continue;

						case "noTextEdit":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noTextEdit, reader);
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
