/*
 * Parses a tableStyles list. count, defaultPivotStyle and defaultTableStyle are kept as attribute
 * fields and unknown attributes go to LearnAttribute. tableStyle children are added through
 * GET_ELEMNTDATA_MACRO_CHILD_ARRAY and other children go to AppendDefaultNodeList. On writing, a
 * modified node gets its count rewritten from GetMainChildCount before the default writer runs.
 */
using System.Collections.Generic;
using System.Xml;
namespace JalvoRia.Xlsx
{
	internal class CT_tableStyles : XlsxBase
	{
		internal XlsxBaseAttr count;
		internal XlsxBaseAttr defaultPivotStyle;
		internal XlsxBaseAttr defaultTableStyle;

		internal List<XlsxBase> searchTable = new List<XlsxBase>();

		public CT_tableStyles()
        {
		}
		public CT_tableStyles( XmlReader reader, XlsxBase parent)
        {
			SetParent( parent);
			GetElementData( reader);
		}

		/// <summary>
		/// Releases searchTable on the first managed disposal, while base.Dispose runs on every
		/// call.
		/// </summary>
		override protected  void  Dispose( bool disposing)
        {
			if ( ! disposed)
            {
				if ( disposing) {
					searchTable.Clear();
					searchTable = null;

				}
			}
			base.Dispose( disposing);
		}

		override internal  bool GetElementData( XmlReader reader)
        {
			SetOriginalNodeName( reader);
			if ( reader.HasAttributes) {
				int attcnt = reader.AttributeCount;
				for ( int atti=0; atti<attcnt; atti++) {
					reader.MoveToAttribute( atti);
					switch ( reader.Name) {
						case ("count"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref count, reader);
							break;
						}
						case ("defaultPivotStyle"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref defaultPivotStyle, reader);
							break;
						}
						case ("defaultTableStyle"): {
							GET_ELEMNTDATA_MACRO_ATTRIBUTES( ref defaultTableStyle, reader);
							break;
						}
						default: {
							LearnAttribute( reader.Name, reader.Value, null, false);
							break;
						}
					}
				}
				reader.MoveToElement();
			}
			// The attributes are already stored at this point, so a self-closing tableStyles still
			// keeps its count and default style names.
			if ( reader.IsEmptyElement) {
				return true;
			}
			while ( reader.Read()) {
				if ( reader.NodeType == XmlNodeType.EndElement) {
					break;
				}
				else if ( reader.NodeType == XmlNodeType.Element) {
					switch ( reader.Name) {
						case ("tableStyle"): {
							this.GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_tableStyle>(reader);
							break;
						}
						default: {
							AppendDefaultNodeList( reader, null);
							break;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A node not marked modified writes count exactly as it was read, even if that no longer
		/// equals the number of children.
		/// </summary>
		override internal  bool SetElementData( XlsxXml xml, string namespaceURI)
        {
			if ( this.modify) {
				if ( this.count == null) {
					this.count = new XlsxBaseAttr();
				}
				this.count.value = GetMainChildCount().ToString();
			}
			return SetDefaultElementData( xml, namespaceURI);
		}

		internal int SearchTableStyleNo( string s)
        {
			return 0;
		}

		override internal int ChildCompare( XlsxBase item1, XlsxBase item2)
        {
			return 0;
		}
	}
}
