/*
 * Parses one text element into a CT_text node: each attribute goes to LearnAttribute, an r child
 * is added through the child-array helper, a t child is kept in the t field, and any other child
 * element goes to the default node list.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_text : XlsxBase
    {
        /// <summary>
        /// 子要素 t
        /// </summary>
        internal CT_t t;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_text()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_text(XmlReader reader, XlsxBase parent)
        {
            // The parent link is set before parsing, because child parsers in this program, such
            // as CT_idmap and CT_shape, read their parent chain while they parse.
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// Disposeメソッド
        /// </summary>
        /// <param name="disposing">Disposeフラグ</param>
        /// <remarks>collects all the resources allocated by this class</remarks>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    t = null;
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 現在のノード以下のデータを解析する（STATE）
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>true=正常終了　false=エラー終了</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attrCnt = reader.AttributeCount;
                for (int i = 0; i < attrCnt; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value, null, false);
                }
                // Returns the reader from the last attribute to the element, since IsEmptyElement
                // reports false while the reader is on an attribute.
                reader.MoveToElement();
            }
            // A self-closing element has no end tag, so reading further would consume its
            // following siblings.
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    // The first end tag met here is taken as this element's own, so each child
                    // handler must leave the reader on its child's end tag.
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "r":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_r>(reader);
                                break;
                            case "t":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref t, reader);
                                break;
                            default:
                                AppendDefaultNodeList(reader);
                                break;
                        }
                        break;
                }
            }
        GetEnd:
            return true;
        }
    }
}
