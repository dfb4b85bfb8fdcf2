using System.Xml;

namespace JalvoRia.Xlsx
{
	/// <summary>
	/// CT_picLocks (Image Lock)
	/// </summary>
	internal class CT_picLocks : XlsxBase
	{
		internal XlsxBaseAttr noAdjustHandles;		// xsd:boolean (Adjust all of the adjustment vertex restriction)
		internal XlsxBaseAttr noChangeArrowheads;	// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noChangeAspect;		// xsd:boolean (Prohibition of aspect ratio change)
		internal XlsxBaseAttr noChangeShapeType;	// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noCrop;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noEditPoints;			// xsd:boolean (Vertex editing prohibited)
		internal XlsxBaseAttr noGrp;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noMove;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noResize;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noSelect;				// ST_LockingExtension (Lock extension)
		internal XlsxBaseAttr noRot;				// xsd:boolean (Rotation Lock condition)

		#region CT_picLocks()
		//
		// Method:  CT_picLocks()
		//
		/// <summary>
		/// Constructor
		/// </summary>
		//
		public CT_picLocks()
		{
		}
		#endregion


		#region CT_picLocks(reader, parent)
		//
		// Method:  CT_picLocks(reader, parent)
		//
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="reader">An XmlReader object</param>
		/// <param name="parent">An object to set as a parent of this object (XlsxBase object)</param>
		/// <returns></returns>
		//
		public CT_picLocks(XmlReader reader, XlsxBase parent)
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
		/// Get a attribute of picture lock from XmlReader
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

						case "noCrop":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref noCrop, reader);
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
