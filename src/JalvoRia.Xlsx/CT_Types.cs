/*
 * Reads and edits the Types element of a package's content-type list. Override children are parsed
 * as a child array. Default children are built directly as CT_Default, put into the default node
 * list and also recorded in deleteTable. Anything else is kept unchanged. After loading,
 * CreateOverride and CreateDefault add entries and mark the tree modified, SearchOverrideName
 * finds an Override by part name, and SetElementData writes the tree out through
 * SetDefaultElementData.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{   //--------------------------------------------------
    //TXT class
    //--------------------------------------------------
    //Excel TargetElementName：　： REG_Types

    /// <summary>
    /// Tag name：Types, Parent：zipのContentType
    /// </summary>
    internal class CT_Types : XlsxBase
    {
        /// <summary>
        /// Holds each CT_Default this object makes, whether parsed here or added through
        /// CreateDefault.
        /// </summary>
        internal XlsxDeleteTable deleteTable = new XlsxDeleteTable();

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_Types()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_Types(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }


        /// <summary>
        /// xlsx文書
        /// </summary>
        /// <param name="reader">xlsxのszFileNameに対するファイルリーダを指出す</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            int cntAttr, iAttr;
            if (reader.HasAttributes)
            {
                cntAttr = reader.AttributeCount;
                for (iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }

                }
                reader.MoveToElement();
            }

            //内容のチェック
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {

                    switch (reader.Name)
                    {
                        case "Override":
                            GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_Override>(reader);
                            break;
                        case "Default":
                            {
                                CT_Default tmp = new CT_Default(reader, this);
                                this.AppendDefaultNodeList(reader, tmp);
                                // Each parsed Default is registered in deleteTable as well as in
                                // the node list, the same as those made by CreateDefault.
                                deleteTable.Add(tmp);
                            }
                            break;
                        default://上記以外
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// データ設定
        /// </summary>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            return SetDefaultElementData(entry, xml, namespaceURI);
        }

        //--------------------------------------------
        internal CT_Override CreateOverride(string partName, string contentType)
        {
            // Builds an Override in memory. Both attribute objects are created, filled and
            // registered with LearnAttribute before the node is added. This Types node is then
            // marked modified so the change is written out.
            CT_Override ntmp = new CT_Override();
            ntmp.SetParent(this, "Override");
            ntmp.partName = new XlsxBaseAttr();
            ntmp.contentType = new XlsxBaseAttr();
            ntmp.partName.value = partName;
            ntmp.contentType.value = contentType;
            ntmp.LearnAttribute("PartName", null, ntmp.partName, true, -1);
            ntmp.LearnAttribute("ContentType", null, ntmp.contentType, true, -1);
            this.AddChild(ntmp);
            this.SetModify();
            return ntmp;
        }

        /// <summary>
        /// Expands a content-type suffix into a full type. The suffix .controlproperties+xml gets
        /// the application/vnd.ms-excel prefix and every other suffix gets
        /// application/vnd.openxmlformats-officedocument. For example, .spreadsheetml.worksheet+xml
        /// becomes application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml.
        /// </summary>
        internal CT_Override CreateOverrideOfficedocument(string partName, string contentType)
        {
            //vnd-officedocument
            if (contentType == ".controlproperties+xml")
            {
                return this.CreateOverride(partName
                    , string.Format("application/vnd.ms-excel{0}", contentType));
            }
            return this.CreateOverride(partName
                , string.Format("application/vnd.openxmlformats-officedocument{0}", contentType));
        }

        internal CT_Default CreateDefault(string extension, string contentType, bool replaceMode)
        {
            // In replace mode, an existing Default with the same extension is updated in place
            // instead of a second one being added. The comparison is case-sensitive, so xml and
            // XML count as different extensions.
            if (replaceMode)
            {
                int max = childNodeList.Count;
                for (int iSw = 0; iSw < max; iSw++)
                {
                    XlsxBase xb = childNodeList[iSw];
                    if (null != xb.customClass)
                    {
                        // When a child carries a customClass, that object is the one examined and
                        // updated.
                        xb = xb.customClass; //仮
                    }
                    CT_Default ctd = (CT_Default)xb;
                    if (0 == string.Compare(ctd.extension.value, extension))
                    {
                        ctd.contentType.value = contentType;
                        ctd.SetModify();
                        return ctd;
                    }
                }
            }

            CT_Default ntmp = new CT_Default();
            ntmp.extension = new XlsxBaseAttr();
            ntmp.contentType = new XlsxBaseAttr();


            ntmp.SetParent(this, "Default");

            ntmp.extension.value = extension;
            ntmp.contentType.value = contentType;
            ntmp.LearnAttribute("Extension", null, ntmp.extension, true, -1);
            ntmp.LearnAttribute("ContentType", null, ntmp.contentType, true, -1);
            // A new Default goes into the default node list and deleteTable, the same two places a
            // parsed Default is kept.
            this.AppendDefaultNodeList(null, ntmp);
            deleteTable.Add(ntmp);
            ntmp.SetModify();
            return ntmp;
        }
        internal CT_Override SearchOverrideName(string partName, ref int index)
        {
            // Lets the query be given with or without the leading slash. For a query of
            // xl/workbook.xml, iStart is 1, so a stored /xl/workbook.xml is compared from its
            // second character over 15 characters and matches.
            int iStart = ('/' == partName[0]) ? 0 : 1;
            

            int max = GetMainChildCount();
            for (int iSw = 0; iSw < max; iSw++)
            {
                CT_Override import = (CT_Override)mainNodeList[iSw];
                if ((import != null) && (XlsxBaseAttr.IsValid(import.partName)))
                {
                    if (0 == string.Compare(import.partName.value, iStart, partName, 0, import.partName.value.Length-iStart))
                    {
                        // index receives the mainNodeList position only on a match. With no match
                        // it keeps the caller's value and null is returned.
                        index = iSw;
                        return import;
                    }
                }
            }
            return null;
        }
    } // internal class CT_Types : XlsxBase

}
