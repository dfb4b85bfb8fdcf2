using System.Xml;
#if NET_5
using System.Runtime.Versioning;
#endif

namespace JalvoRia.Xlsx
{
	internal class CT_styleSheet : XlsxBase
	{
		internal CT_borders borders = null;
		internal CT_cellStyles cellStyles = null;
		internal CT_cellXfs cellStyleXfs = null;
		internal CT_cellXfs cellXfs = null;
		internal CT_colors colors = null;
		internal CT_dxfs dxfs = null;
		internal CT_fills fills = null;
		internal CT_fonts fonts = null;
		internal CT_numFmts numFmts = null;
		internal CT_tableStyles tableStyles = null;
		internal CT_STYLE_extLst extLst = null;
		internal bool isStrict = false;

		public CT_styleSheet()
		{
		}
		public CT_styleSheet(XmlReader reader, XlsxBase parent, bool isStrict)
		{
			this.isStrict = isStrict;
			SetParent(parent, null);
			this.GetElementData(reader);
		}

		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.borders = null;
					this.cellStyles = null;
					this.cellStyleXfs = null;
					this.cellXfs = null;
					this.colors = null;
					this.dxfs = null;
					this.fills = null;
					this.fonts = null;
					this.numFmts = null;
					this.tableStyles = null;
					this.extLst = null;
				}
			}
			base.Dispose(disposing);
		}

		//get element part3 で終了(正常にGetElementDataが完了した事)を返す。
		internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);

			if (reader.HasAttributes)
			{
				int count = reader.AttributeCount;
				for (int i = 0; i < count; i++)
				{
					reader.MoveToAttribute(i);
					LearnAttribute(reader.Name, reader.Value, null, false, -1);
				}
				reader.MoveToElement();
			}

			if (reader.IsEmptyElement)
				return true;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}

				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "fonts":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_fonts>(ref this.fonts, reader); break;
						case "numFmts":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_numFmts>(ref this.numFmts, reader); break;
						case "fills":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_fills>(ref this.fills, reader); break;
						case "borders":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_borders>(ref this.borders, reader); break;
						case "cellStyleXfs":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_cellXfs>(ref this.cellStyleXfs, reader); break;
						case "cellXfs":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_cellXfs>(ref this.cellXfs, reader); break;
						case "cellStyles":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_cellStyles>(ref this.cellStyles, reader); break;
						case "dxfs":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_dxfs>(ref this.dxfs, reader); break;
						case "colors":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_colors>(ref this.colors, reader); break;
						case "tableStyles":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_tableStyles>(ref this.tableStyles, reader); break;
						case "extLst":
							this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_STYLE_extLst>(ref this.extLst, reader); break;
						default:
							AppendDefaultNodeList(reader); break;
					}
				}
			}
			return true;
		}
		internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
		{
			return this.SetDefaultElementData(entry, xml, namespaceURI);
		}

		internal CT_numFmts CreateNumFmts()
		{
			if (this.numFmts != null)
				return null;

			CT_numFmts newNumFmts = new CT_numFmts();
			this.numFmts = newNumFmts;
			newNumFmts.SetParent(this, "numFmts");
			this.AppendDefaultNodeList(null, newNumFmts, 0);
			this.SetModify();

			return newNumFmts;
		}
	}
}
