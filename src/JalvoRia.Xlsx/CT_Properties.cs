/*
 * Reads a Properties element into the XlsxBase tree. Every attribute is kept through
 * LearnAttribute, each property child becomes a CT_property through the child-array helper, and
 * any other child element goes to the default node list. SetElementData writes the result back
 * through SetDefaultElementData and adds nothing of its own.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{


    //from docProp/app.xml

    //--------------------------------------------------
    //SP_element class
    //--------------------------------------------------
    /// <summary>
    /// Tag name：Properties, Parent：No
    /// </summary>
    internal class CT_Properties : XlsxBase
    {

        /// <summary>
        /// 引数無しコンストラクタ
        /// </summary>
        public CT_Properties()
        {
        }
        /// <summary>
        /// 引数付き
        /// </summary>
        public CT_Properties(XmlReader reader, XlsxBase parent)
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
                // Moves the reader from the last attribute back to the element, so IsEmptyElement
                // and Read below start from the element node.
                reader.MoveToElement();
            }


            //内容のチェック
            if (reader.IsEmptyElement) { return true; }

            // Reads the element's content. The loop stops at the first end tag it reaches, so each
            // child handler has to consume its own child's end tag for that tag to be the
            // Properties close tag.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "property":
                            // Every property element met here goes through the array helper, so
                            // repeated property children are each parsed.
                            GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_property>(reader);
                            break;
                        default:
                            AppendDefaultNodeList(reader);
                            break;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Data setting
        /// </summary>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            return SetDefaultElementData(entry, xml, namespaceURI);
        }

    } // internal class CT_Properties : XlsxBase

}
