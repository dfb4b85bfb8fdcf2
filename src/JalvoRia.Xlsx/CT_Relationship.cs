/*
 * Models a single Relationship element. It reads the Id, Target, TargetMode and Type attributes
 * into their own fields and hands every other attribute to LearnAttribute, so unknown attributes
 * are kept rather than dropped. The reader constructor sets the parent before parsing.
 */
using System;
using System.Xml;


namespace JalvoRia.Xlsx
{
	internal class CT_Relationship : XlsxBase
	{
		internal XlsxBaseAttr	Id;
		internal XlsxBaseAttr	Target;
		internal XlsxBaseAttr	TargetMode;
		internal XlsxBaseAttr	Type;
        internal XmlsEntry      xmlsEntry;
	
        public CT_Relationship() : base()
        {
        }
        /// <summary>
        /// SetParent runs before GetElementData, so the parent link already exists while attributes
        /// are being learned.
        /// </summary>
        public CT_Relationship(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

		/// <summary>
		/// Reads attributes only and never advances into child content, so the reader stays on this
		/// element.
		/// </summary>
		internal override bool	GetElementData(XmlReader	reader)
		{
			SetOriginalNodeName(reader);
			if (reader.HasAttributes)
			{
				int		sAttributeCount = reader.AttributeCount;
				for (int loopCount=0; loopCount<sAttributeCount; loopCount++)
				{
					reader.MoveToAttribute(loopCount);
					switch (reader.Name)
					{
						case "Id":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref Id, reader);
							break;
						case "Target":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref Target, reader);
							break;
						case "TargetMode":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref TargetMode, reader);
							break;
						case "Type":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref Type, reader);
							break;
						// Unrecognised attributes are not discarded; they are recorded generically
						// under their reader name.
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				// Moves the reader back from the last attribute to the element itself, so the
				// caller can continue from the element.
				reader.MoveToElement();
			}
			return true;
		}
	}
}
