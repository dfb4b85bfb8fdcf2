/*
 * Represents one definedName entry. Known attributes go into fields, others go to LearnAttribute,
 * and the element's text, its formula or area, is captured in nodeValue. After parsing,
 * localSheetId is converted to the integer internalLocalSheetId, which CT_definedNames uses for
 * sorting and for sheet insert and delete. orgTblNo and formulaCtrl are set and driven by
 * CT_definedNames; this class only declares them.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
	internal class CT_definedName : XlsxBase
	{
		internal XlsxBaseAttr	builtIn;
		internal XlsxBaseAttr	comment;
		internal XlsxBaseAttr	complex;
		internal XlsxBaseAttr	customMenu;
		internal XlsxBaseAttr	description;
		internal XlsxBaseAttr	function;
		internal XlsxBaseAttr	functionGroupId;
		internal XlsxBaseAttr	help;
		internal XlsxBaseAttr	hidden;
		internal XlsxBaseAttr	localSheetId;
		internal XlsxBaseAttr	name;
		internal XlsxBaseAttr	publishToServer;
		internal XlsxBaseAttr	shortcutKey;
		internal XlsxBaseAttr	statusBar;
		internal XlsxBaseAttr	vbProcedure;
		internal XlsxBaseAttr	workbookParameter;
		internal XlsxBaseAttr	Parameter;
		internal XlsxBaseAttr	xlm;
	
		/// <summary>
		/// Integer form of localSheetId. It stays -1 when the attribute is absent, and becomes 0
		/// when the attribute is present but not a number, because TryParse sets 0 on failure.
		/// </summary>
		internal int		internalLocalSheetId = -1;
		/// <summary>
		/// Index of this entry in the parent's mainNodeList, set by
		/// CT_definedNames.SearchDefinedNameNo. It is -1 until then.
		/// </summary>
		internal	int		orgTblNo = -1;
		/// <summary>
		/// Parsed form of nodeValue. CT_definedNames calls AnalysString, ChangeCtrlAddress and
		/// FlashString on it to keep the text and the references in step.
		/// </summary>
		internal FormulaCtrl	formulaCtrl = new FormulaCtrl();

        public CT_definedName() : base()
        {
        }
        public CT_definedName(XmlReader reader, XlsxBase parent) : base()
        {
            this.SetParent(parent, null);
            this.GetElementData(reader);
        }		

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
						case "name":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
							break;
						case "comment":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref comment, reader);
							break;
						case "localSheetId":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref localSheetId, reader);
							break;
						case "builtIn":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref builtIn, reader);
							break;
						case "complex":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref complex, reader);
							break;
						case "customMenu":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref customMenu, reader);
							break;
						case "description":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref description, reader);
							break;
						case "function":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref function, reader);
							break;
						case "functionGroupId":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref functionGroupId, reader);
							break;
						case "help":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref help, reader);
							break;
						case "hidden":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref hidden, reader);
							break;
						case "publishToServer":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref publishToServer, reader);
							break;
						case "shortcutKey":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref shortcutKey, reader);
							break;
						case "statusBar":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref statusBar, reader);
							break;
						case "vbProcedure":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref vbProcedure, reader);
							break;
						case "workbookParameter":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref workbookParameter, reader);
							break;
						case "Parameter":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref Parameter, reader);
							break;
						case "xlm":
							GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref xlm, reader);
							break;
						default:
							LearnAttribute(reader.Name, reader.Value, null, false);
							break;
					}
				}
				reader.MoveToElement();
			}
			// An empty element has no text, so nodeValue is left unchanged.
			if (reader.IsEmptyElement)
			{
				return true;
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				switch (reader.NodeType)
				{
					// If several text nodes appear, each one overwrites nodeValue, so only the
					// last one is kept.
					case XmlNodeType.Text:
					case XmlNodeType.SignificantWhitespace:
						nodeValue = reader.Value;
						break;
				}
			}
			// Conversion runs after the text has been read. For example, localSheetId="2" gives 2.
			if (XlsxBaseAttr.IsValid(localSheetId))
			{
				Int32.TryParse(localSheetId.value, out internalLocalSheetId);
			}
			return true;
		}
	}
}
