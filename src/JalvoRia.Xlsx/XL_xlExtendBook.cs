/*
 * Reads three workbook-level XML elements into typed holders. Recognized parts go into named
 * fields, and everything is still recorded in the generic XlsxBase lists so it can be written back
 * out. CT_app reads child elements: the three recognized names are built through
 * GET_ELEMNTDATA_MACRO_CHILD_NODE, which fills the field and also appends the object to
 * childNodeList, and any other child is kept as a generic node. CT_fileVersion and CT_workbookPr
 * read only attributes: a recognized one is stored in its field and in attributeList, and any
 * other goes to attributeList through LearnAttribute. Each reader-taking constructor sets the
 * parent before parsing, so namespace lookups and modify marking can walk upward.
 */
using System.IO.Compression;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using JalvoRia.ExcelCreator;

namespace JalvoRia.Xlsx
{
	#region Excel読み込み用ネストタグ

	/// <summary>
	/// 割り当てられていないタグが存在した場合にセットする(記録用)
	/// </summary>
	internal class CT_app : XlsxBase
	{
		/// <summary>
		/// Set only when the matching child element is read, otherwise null. The same object is the
		/// customClass of an entry in childNodeList, and that entry is what the generic writer
		/// emits.
		/// </summary>
		internal CT_COMMON_has_string_only application;
		internal CT_COMMON_has_string_only company;
		internal CT_COMMON_has_string_only appVersion;



		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CT_app()
			: base()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
        public CT_app(XmlReader reader, XlsxBase parent)
		{
			// The parent is set before parsing so that objects built during parsing can resolve
			// namespace prefixes through the parent chain.
			this.SetParent(parent, null);
			GetElementData(reader);
		}

        /// <summary>
        /// 要素を取得する
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int AttributeCount = reader.AttributeCount;

                for (int i = 0; i < AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    // CT_app has no attribute fields, so every attribute is kept generically in
                    // attributeList in document order.
                    this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
                }
                // Returns the reader from the last attribute to the element, because
                // IsEmptyElement and Read below must act on the element node.
                reader.MoveToElement();
            }

            // A self-closing element has no end tag, so reading on would consume this element's
            // siblings.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    // The loop relies on each child handler leaving the reader on that child's end
                    // tag, or on the child itself when it is self-closing. The first EndElement
                    // met here is therefore this element's own closing tag.
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        break;
                    }
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "Application":
							    this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.application, reader);
							    continue;
                            case "Company":
							    this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.company, reader);
							    continue;
                            case "AppVersion":
							    this.GET_ELEMNTDATA_MACRO_CHILD_NODE(ref this.appVersion, reader);
							    continue;
						    default:
							    // Unrecognized children are kept as generic nodes together with
							    // their whole subtree, so they can be written back as they were
							    // read.
							    this.AppendDefaultNodeList(reader, null, -1, false);
							    break;
						}
					}
				}
			}
			// The method always reports success. Malformed XML surfaces as an exception from the
			// XmlReader instead.
			return true;
		}
	}

	/// <summary>
	/// 割り当てられていないタグが存在した場合にセットする(記録用)
	/// </summary>
	internal class CT_fileVersion : XlsxBase
	{
		// 全てのタグの定義
		internal XlsxBaseAttr appName;
		/// <summary>
		/// Each field is set only when its attribute is present. The same XlsxBaseAttr object is
		/// also placed in attributeList, so a change to the field's value shows up on output.
		/// </summary>
		internal XlsxBaseAttr lastEdited;
		internal XlsxBaseAttr lowestEdited;
		internal XlsxBaseAttr rupBuild;
		internal XlsxBaseAttr typelibIID;



		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CT_fileVersion()
			: base()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CT_fileVersion(XmlReader reader, XlsxBase parent)
		{
			this.SetParent(parent, null);
			GetElementData(reader);
		}

        /// <summary>
        /// 要素を取得する
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int AttributeCount = reader.AttributeCount;

                for (int i = 0; i < AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    // A recognized name is stored through its field, and continue skips the
                    // generic LearnAttribute below. Only unmatched names fall through by break.
                    switch (reader.Name)
                    {
                        case "appName":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.appName, reader);
						    continue;
                        case "lastEdited":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.lastEdited, reader);
						    continue;
                        case "lowestEdited":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.lowestEdited, reader);
						    continue;
                        case "rupBuild":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.rupBuild, reader);
						    continue;
						case "typelibIID":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.typelibIID, reader);
						    continue;
						default:
							break;
					}
                    this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
				}
                // Leaves the reader on this element's start tag rather than on its last attribute.
                reader.MoveToElement();
			}
			// Child content is not consumed here; the reader stays on this element's start tag.
			return true;
		}
	}

	/// <summary>
	/// 割り当てられていないタグが存在した場合にセットする(記録用)
	/// </summary>
	internal class CT_workbookPr : XlsxBase
	{
		// 全てのタグの定義
		internal XlsxBaseAttr allowRefreshQuery;
		/// <summary>
		/// Each field stays null unless its attribute appears. Because every attribute is appended
		/// as it is read, attributeList keeps document order whatever the order of the cases below.
		/// </summary>
		internal XlsxBaseAttr audit;
		internal XlsxBaseAttr backupFile;
		internal XlsxBaseAttr checkCompatibility;
		internal XlsxBaseAttr date1904;
		internal XlsxBaseAttr defaultThemeVersion;
		internal XlsxBaseAttr filterPrivacy;
		internal XlsxBaseAttr hidePivotFieldList;
		internal XlsxBaseAttr promptedSolutions;
		internal XlsxBaseAttr publishItems;
		internal XlsxBaseAttr saveExternalLinkValues;
		internal XlsxBaseAttr showBorderUnselectedTables;
		internal XlsxBaseAttr showInkAnnotation;
		internal XlsxBaseAttr showObjects;
		internal XlsxBaseAttr showPivotChartFilter;
		internal XlsxBaseAttr updateLinks;
		internal XlsxBaseAttr vbName;



		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CT_workbookPr()
			: base()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CT_workbookPr(XmlReader reader, XlsxBase parent)
		{
			this.SetParent(parent, null);
			GetElementData(reader);
		}

        /// <summary>
        /// 要素を取得する
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
		{
			SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int AttributeCount = reader.AttributeCount;

                for (int i = 0; i < AttributeCount; i++)
                {
                    reader.MoveToAttribute(i);
                    // A recognized attribute is registered through
                    // GET_ELEMNTDATA_MACRO_ATTRIBUTES, and continue skips the generic
                    // registration.
                    switch (reader.Name)
                    {
                        case "defaultThemeVersion":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.defaultThemeVersion, reader);
						    continue;
                        case "allowRefreshQuery":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.allowRefreshQuery, reader);
						    continue;
                        case "audit":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.audit, reader);
						    continue;
                        case "backupFile":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.backupFile, reader);
						    continue;
                        case "checkCompatibility":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.checkCompatibility, reader);
						    continue;
                        case "date1904":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.date1904, reader);
						    continue;
                        case "filterPrivacy":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.filterPrivacy, reader);
						    continue;
                        case "hidePivotFieldList":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.hidePivotFieldList, reader);
						    continue;
                        case "promptedSolutions":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.promptedSolutions, reader);
						    continue;
                        case "publishItems":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.publishItems, reader);
						    continue;
                        case "saveExternalLinkValues":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.saveExternalLinkValues, reader);
						    continue;
                        case "showBorderUnselectedTables":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.showBorderUnselectedTables, reader);
						    continue;
                        case "showInkAnnotation":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.showInkAnnotation, reader);
						    continue;
                        case "showObjects":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.showObjects, reader);
						    continue;
                        case "showPivotChartFilter":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.showPivotChartFilter, reader);
						    continue;
                        case "updateLinks":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.updateLinks, reader);
						    continue;
                        case "vbName":
							this.GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref this.vbName, reader);
						    continue;
						default:
							break;
					}
                    // Attributes not in the switch are still kept, so they are written out again
                    // unchanged.
                    this.LearnAttribute(reader.Name, reader.Value, null, false, -1);
				}
                // Moves the reader back to the element so the caller sees it positioned on this
                // element's start tag.
                reader.MoveToElement();
			}
			// No child elements are read; only attributes are consumed.
			return true;
		}
	}

	#endregion
}
