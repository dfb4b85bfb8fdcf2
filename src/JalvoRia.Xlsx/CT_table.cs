/*
 * Parses a table part. CT_table keeps its identifying and size attributes in fields and holds one
 * CT_autoFilter and one CT_tableColumns child, and CT_tableColumns gathers CT_tableColumn children
 * as an array. Every unrecognised attribute or element is kept generically for writing back. Each
 * class reads its attributes, returns the reader to the element, then consumes content up to the
 * first end tag. CT_tableColumns refreshes its count from its number of main children when
 * modified, and CT_table writes through SetDefaultElementDataOnMemory.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    //--------------------------------------------------
    //DIN class
    //--------------------------------------------------
    /// <summary>
    /// CT_autoFilter
    /// </summary>
    /// <remarks>
    /// Tag name：autoFilter, Parent：table
    /// </remarks>
    internal class CT_autoFilter : XlsxBase
    {
        //属性一覧
        internal XlsxBaseAttr reference;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_autoFilter()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_autoFilter(XmlReader reader, XlsxBase parent)
        {
            // The parent is set first, then parsing starts from the reader positioned on the
            // autoFilter start tag.
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// 指定したXMLリーダから要素を取得し、データベースを組織する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            #region // Attribute >>>

            if (reader.HasAttributes)
            {
                // Each attribute is visited by index and matched on its qualified name.
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        // The XML attribute ref, the filtered range, is stored in the field named
                        // reference.
                        case "ref":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader);
                            break;
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                // Returns the reader to the element node, so IsEmptyElement refers to autoFilter
                // itself.
                reader.MoveToElement();
            }
            #endregion // <<<

            //内容のチェック
            #region // Content >>>

            if (reader.IsEmptyElement) { return true; }
            // autoFilter has no child the parser knows by name; filterColumn or any other child is
            // kept through AppendDefaultNodeList.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            #endregion

            return true;
        }
    }

    /// <summary>
    /// CT_tableColumn
    /// </summary>
    /// <remarks>
    /// Tag name：tableColumn, Parent：tableColumns
    /// </remarks>
    internal class CT_tableColumn : XlsxBase
    {
        //属性一覧
        internal XlsxBaseAttr id;
        internal XlsxBaseAttr name;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_tableColumn()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_tableColumn(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// ドキュメントが破棄される場合
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // There is nothing of its own to release; disposal goes straight to base.Dispose,
            // which runs whether or not this object was already disposed.
            if (false == this.disposed)
            {
                if (disposing)
                {
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// 指定したXMLリーダから要素を取得し、データベースを組織する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            #region // Attribute >>>

            if (reader.HasAttributes)
            {
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        // id and name identify the column. Other column attributes, such as
                        // totalsRowFunction, are kept generically.
                        case "id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref id, reader);
                            break;
                        case "name":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
                            break;
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            #endregion // <<<

            //内容のチェック
            #region // Content >>>

            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                // A self-closing tableColumn returns before this loop; otherwise the loop runs to
                // the column's end tag.
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // tableColumn children such as calculatedColumnFormula are not parsed into
                    // fields and go to the default node list.
                    switch (reader.Name)
                    {
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            #endregion

            return true;
        }

    }

    /// <summary>
    /// CT_tableColumns
    /// </summary>
    /// <remarks>
    /// Tag name：tableColumns, Parent：table
    /// </remarks>
    internal class CT_tableColumns : XlsxBase
    {
        //属性一覧
        internal XlsxBaseAttr count;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_tableColumns()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_tableColumns(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// ドキュメントが破棄される場合
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (false == this.disposed)
            {
                if (disposing)
                {
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// 指定したXMLリーダから要素を取得し、データベースを組織する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            #region // Attribute >>>

            if (reader.HasAttributes)
            {
                // count is read into its own field so SetElementData can replace it; any other
                // attribute is learned generically.
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        case "count":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref count, reader);
                            break;
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            #endregion // <<<

            //内容のチェック
            #region // Content >>>

            if (reader.IsEmptyElement) { return true; }
            // A tableColumns written as an empty element has no end tag. It returns before this
            // loop and is left with no tableColumn children.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "tableColumn":
                            // Every tableColumn becomes a CT_tableColumn through the array helper;
                            // these are the main children counted in SetElementData.
                            GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_tableColumn>(reader);
                            break;
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 内容をXMLファイルに設定する
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal override bool SetElementData(XlsxXml xml, string namespaceURI)
        {
            // Only a modified node recomputes count; an unmodified one is written with the count
            // as read.
            if (this.modify) // 更新必要か？
            {
                //CT_tableColumnsのcount属性の値を、CT_tableColumnsの子ノード数で更新する
                if (null == this.count)
                {
                    this.count = new XlsxBaseAttr();
                }
                // count becomes the number of main children, so a table with three tableColumn
                // entries writes count 3. When the attribute was missing, a new one is created
                // first.
                this.count.value = (this.GetMainChildCount()).ToString();
            }

            return SetDefaultElementData(xml, namespaceURI);
        }
    }

    /// <summary>
    /// CT_table
    /// </summary>
    /// <remarks>
    /// Tag name：table, Parent：table(root)
    /// </remarks>
    internal class CT_table : XlsxBase
    {
        //属性一覧
        internal XlsxBaseAttr id;
        internal XlsxBaseAttr name;
        internal XlsxBaseAttr displayName;
        /// <summary>
        /// reference holds the table's ref range. headerRowCount, totalsRowCount and totalsRowShown
        /// are kept as the strings read.
        /// </summary>
        internal XlsxBaseAttr reference;
        internal XlsxBaseAttr totalsRowShown;
        internal XlsxBaseAttr headerRowCount;
        internal XlsxBaseAttr totalsRowCount;

        //エレメント一覧
        internal CT_autoFilter autoFilter;
        /// <summary>
        /// Each field holds one child element and stays null when that element is absent.
        /// </summary>
        internal CT_tableColumns tableColumns;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_table()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_table(XmlReader reader, XlsxBase parent)
        {
            // Parsing happens in the constructor, so a CT_table read from XML is complete with its
            // children once construction returns.
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// ドキュメントが破棄される場合
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (false == this.disposed)
            {
                if (disposing)
                {
                    // On disposal the two child references are dropped before base.Dispose runs.
                    this.autoFilter = null;
                    this.tableColumns = null;
                }
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// 指定したXMLリーダから要素を取得し、データベースを組織する
        /// </summary>
        /// <param name="reader">XmlReader object</param>
        /// <returns>成功したら true を返す</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);

            //属性リストの解析
            #region // Attribute >>>

            if (reader.HasAttributes)
            {
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    // Seven attributes are matched by name into fields. The rest, including
                    // namespace declarations, go to LearnAttribute.
                    switch (reader.Name)
                    {
                        case "id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref id, reader);
                            break;
                        case "name":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref name, reader);
                            break;
                        case "displayName":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref displayName, reader);
                            break;
                        // As in CT_autoFilter, the XML attribute ref goes into the field
                        // reference.
                        case "ref":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref reference, reader);
                            break;
                        case "totalsRowShown":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref totalsRowShown, reader);
                            break;
                        case "headerRowCount":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref headerRowCount, reader);
                            break;
                        case "totalsRowCount":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref totalsRowCount, reader);
                            break;
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            #endregion // <<<

            //内容のチェック
            #region // Content >>>

            if (reader.IsEmptyElement) { return true; }
            // The loop ends at the first end tag it meets, which is the table's own once each
            // child handler has consumed its child's end tag.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // autoFilter and tableColumns are each read into their field by the
                        // single-child helper. Elements such as tableStyleInfo go to the default
                        // node list.
                        case "autoFilter":
                            GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_autoFilter>(ref autoFilter, reader);
                            break;
                        case "tableColumns":
                            GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_tableColumns>(ref tableColumns, reader);
                            break;
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// 作成したデータベースの中身を、XLSXのXMLファイルに設定する
        /// </summary>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // The table part is written through SetDefaultElementDataOnMemory, like the chart
            // part.
            return SetDefaultElementDataOnMemory(entry, xml, namespaceURI);
        }

    }
}
