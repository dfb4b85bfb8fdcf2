/*
 * Parses a chart part along one path. chartSpace keeps its c:chart child in a field, CT_chart
 * keeps c:plotArea, and CT_plotArea keeps c:barChart, each through the single-child helper.
 * Attributes are kept generically with LearnAttribute, except r:id on c:chart. Every other child
 * element goes to the default node list. Only CT_chartSpace has a writer, which uses
 * SetDefaultElementDataOnMemory.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{


    //--------------------------------------------------
    //CT_chartSpace
    //--------------------------------------------------
    /// <summary>
    /// CT_chartSpace
    /// </summary>
    /// <remarks>
    /// Tag name：c:chartSpace, Parent：なし
    /// </remarks>
    internal class CT_chartSpace : XlsxBase
    {
        //エレメント一覧
        internal CT_chart chart;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_chartSpace()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_chartSpace(XmlReader reader, XlsxBase parent)
        {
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
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    // chartSpace has no attribute of its own in the switch, so namespace
                    // declarations and every other attribute the reader reports are kept through
                    // LearnAttribute.
                    switch (reader.Name)
                    {
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                // Moves back from the attributes to the element node before IsEmptyElement is
                // tested.
                reader.MoveToElement();
            }
            #endregion // <<<


            //内容のチェック
            if (reader.IsEmptyElement) { return true; }
            // This loop is reached only for a non-empty element. It ends at the first end tag it
            // meets, which is this element's own only if every child handler consumes its child's
            // end tag.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Matching uses the prefixed name from reader.Name, so the child is
                        // recognised only when written with the c prefix. Under any other prefix
                        // it falls to the default node list.
                        case "c:chart":
                            GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_chart>(ref chart, reader);
                            break;
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 内容をXMLファイルに設定する
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            // Writes through SetDefaultElementDataOnMemory rather than SetDefaultElementData, the
            // same variant the table part uses.
            return SetDefaultElementDataOnMemory(entry, xml, namespaceURI);
        }
    }

    //--------------------------------------------------
    //CT_chart
    //--------------------------------------------------
    /// <summary>
    /// CT_chart
    /// </summary>
    /// <remarks>
    /// Tag name：c:chart, Parent：chartSpace
    /// </remarks>
    internal class CT_chart : XlsxBase
    {

        //属性一覧
        internal XlsxBaseAttr r_id;

        //エレメント一覧
        internal CT_plotArea plotArea;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_chart()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_chart(XmlReader reader, XlsxBase parent)
        {
            // As with the other constructors, the parent is set first and the element is parsed
            // from the reader's current position, which has to be the c:chart start tag.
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
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    switch (reader.Name)
                    {
                        // r:id is kept in its own field, r_id, and like the child names it is
                        // matched by its prefixed name.
                        case "r:id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref r_id, reader);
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
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Only c:plotArea gets a field; any other chart child, such as a title or
                        // legend, falls to the default node list.
                        case "c:plotArea":
                            GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_plotArea>(ref plotArea, reader);
                            break;
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            return true;
        }
    }

    //--------------------------------------------------
    //CT_plotArea
    //--------------------------------------------------
    /// <summary>
    /// CT_plotArea
    /// </summary>
    /// <remarks>
    /// Tag name：c:plotArea, Parent：chart
    /// </remarks>
    internal class CT_plotArea : XlsxBase
    {
        //エレメント一覧
        internal CT_barChart barChart;

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_plotArea()
        {
        }
        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public CT_plotArea(XmlReader reader, XlsxBase parent)
        {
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
                int cntAttr = reader.AttributeCount;
                for (int iAttr = 0; iAttr < cntAttr; iAttr++)
                {
                    reader.MoveToAttribute(iAttr);
                    // plotArea has no attribute of its own in the switch, so each one is kept
                    // through LearnAttribute.
                    switch (reader.Name)
                    {
                        default://この条件に一致しない場合
                            LearnAttribute(reader.Name, reader.Value, null, false, -1);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            #endregion // <<<


            //内容のチェック
            if (reader.IsEmptyElement) { return true; }
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        // Only a bar chart is given a field. Any other chart type or axis element
                        // inside the plot area goes to the default node list.
                        case "c:barChart":
                            GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_barChart>(ref barChart, reader);
                            break;
                        default://この条件に一致しない場合
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }
            return true;
        }

    }
}
