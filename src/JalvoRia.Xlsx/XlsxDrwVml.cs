/*
 * Reads the VML drawing part into a node tree rooted at CT_xml and, while parsing, gathers two
 * counters on that root: the largest idmap data number and the largest numeric shape id. CT_idmap
 * reaches the root as parent.parent and CT_shape as parent, so both depend on the nesting the
 * parsers here build, with idmap under shapelayout under xml and shape directly under xml. The
 * other classes keep their content generically, recording the node name, passing attributes to
 * LearnAttribute and unknown child elements to the default node list, and stopping early on empty
 * elements. The root is written back through SetDefaultElementDataOnMemory.
 */
using System;
using System.Xml;
using System.Drawing.Imaging;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Root of the VML part; vmlDataNo and maxVmlId start at zero and the parsers here only raise
    /// them, so after parsing they hold the largest idmap data number and shape id seen, or zero if
    /// none was found.
    /// </summary>
    internal class CT_xml : XlsxBase
    {
        /// <summary>
        /// idmapのdata属性の最大値
        /// </summary>
        internal int vmlDataNo;
        /// <summary>
        /// シート内の最大の図形Id
        /// </summary>
        internal int maxVmlId;

        /// <summary>
        /// 子要素 shapelayout
        /// </summary>
        internal CT_shapelayout shapelayout;
        /// <summary>
        /// shapetype
        /// </summary>
        internal CT_shapetype shapetype;
        /// <summary>
        /// shape
        /// </summary>
        internal CT_shape shape;

        /// <summary>
        /// 	コンストラクタ
        /// </summary>
        public CT_xml()
        {
        }
        /// <summary>
        /// 	コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_xml(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// 現在のノード以下のデータを解析する（STATE）
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>true=正常終了　false=エラー終了</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            // The root's own attributes go to LearnAttribute and are not examined for ids; only
            // its descendants update the counters.
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attrCnt = reader.AttributeCount;
                for (int i = 0; i < attrCnt; i++)
                {
                    reader.MoveToAttribute(i);
                    LearnAttribute(reader.Name, reader.Value, null, false);
                }
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // Only o:shapelayout and v:shape are given fields; any other child
                            // element goes to the default node list.
                            case "o:shapelayout":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref shapelayout, reader);
                                break;
                            case "v:shape":
                                // Each v:shape is parsed with this CT_xml as its parent, which is
                                // the link CT_shape casts to when it updates maxVmlId.
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref shape, reader);
                                break;
                            default:
                                AppendDefaultNodeList(reader);
                                break;
                        }
                        break;
                }
            }
        // The root's loop ends at its own end tag, and unlike CT_wsDr this parser leaves the
        // reader open.
        GetEnd:
            return true;
        }
        /// <summary>
        /// for All
        /// </summary>
        /// <param name="entry">xmlslsxのファイルエントリ</param>
        /// <param name="xml">Xmlsオブジェクト</param>
        /// <param name="namespaceURI">tagに対するネームスペース</param>
        internal bool SetElementData(XmlsEntry entry, XlsxXml xml, string namespaceURI)
        {
            return SetDefaultElementDataOnMemory(entry, xml, namespaceURI);
        }
    }

    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_shapelayout : XlsxBase
    {
        /// <summary>
        /// 子要素 idmap
        /// </summary>
        internal CT_idmap idmap;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_shapelayout()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_shapelayout(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // idmap is parsed with this shapelayout as its parent, which gives
                            // CT_idmap the parent.parent path to CT_xml that it casts to.
                            case "o:idmap":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref idmap, reader);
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
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_idmap : XlsxBase
    {
        /// <summary>
        /// data属性：データIDの初期値
        /// </summary>
        internal XlsxBaseAttr data;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_idmap()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_idmap(XmlReader reader, XlsxBase parent)
        {
            // The parent must be set before parsing, because the data attribute handler below
            // reads parent.parent.
            SetParent(parent);
            GetElementData(reader);
        }
        /// <summary>
        /// 現在のノード以下のデータを解析する（STATE）
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <returns>true=正常終了　false=エラー終了</returns>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            // The attribute loop looks only for data; any other attribute of idmap goes to
            // LearnAttribute.
            if (reader.HasAttributes)
            {
                int attrCnt = reader.AttributeCount;
                for (int i = 0; i < attrCnt; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        // The data value may list several numbers separated by commas; only the
                        // part after the last comma counts, so "1,5" gives ptr 1 and val 5, while
                        // "3" has no comma, gives ptr -1, and is parsed whole as 3.
                        case "data":
                            // The data field is filled first so that its value can be split right
                            // after.
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref data, reader);
                            // vmlを判別
                            string splitData = data.value;
                            int val;
                            int ptr = splitData.LastIndexOf(",");
                            if (ptr >= 0)
                            {
                                // int.Parse throws FormatException when the tail is not an
                                // integer, for example the empty tail left by a trailing comma,
                                // and the exception leaves this parser.
                                val = int.Parse(splitData.Substring(ptr + 1));
                            }
                            else
                            {
                                val = int.Parse(data.value);
                            }
                            // vmlDataNo keeps the largest value over every idmap parsed under the
                            // same root; the cast needs the grandparent to be CT_xml and throws
                            // InvalidCastException otherwise.
                            if (((CT_xml)parent.parent).vmlDataNo < val)
                            {
                                ((CT_xml)parent.parent).vmlDataNo = val;
                            }                            
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // Only attributes are read; the method returns with the reader still on the idmap
            // element, without the child loop the other parsers use.
            return true;
        }
    }
    /// <summary>
    /// Keeps shapetype content generically, with attributes going to LearnAttribute and each child
    /// element to the default node list.
    /// </summary>
    internal class CT_shapetype : XlsxBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_shapetype()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_shapetype(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                reader.MoveToElement();
            }
            // A self-closing shapetype ends here with only its attributes kept.
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        AppendDefaultNodeList(reader);
                        break;
                }
            }
        GetEnd:
            return true;
        }
    }
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_shape : XlsxBase
    {
        /// <summary>
        /// id属性：図形ID
        /// </summary>
        internal XlsxBaseAttr id;
        /// <summary>
        /// o:spid属性：図形ID
        /// </summary>
        internal XlsxBaseAttr spid;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_shape()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_shape(XmlReader reader, XlsxBase parent)
        {
            // SetParent must come first, because the id handlers cast parent to CT_xml during
            // GetElementData.
            SetParent(parent);
            GetElementData(reader);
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
                // vmlを判別してshapeIDの取得
                int attrCnt = reader.AttributeCount;
                // Shared by both id attributes; it is read only right after a TryParse that
                // succeeded.
                int shapeID;
                for (int i = 0; i < attrCnt; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "id":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref id, reader);
                            // The shape number is the text after the first "_s": for "shape_s7"
                            // IndexOf returns 5, the substring starts at 7 and TryParse yields 7.
                            // When that tail is not an integer TryParse returns false and maxVmlId
                            // is left as it was.
                            if (int.TryParse(id.value.Substring(id.value.IndexOf("_s", 0) + 2), out shapeID) == true)
                            {
                                // The cast needs the shape to sit directly under CT_xml; as id and
                                // o:spid both feed this maximum, maxVmlId ends as the largest
                                // number taken from either attribute of any shape.
                                if (((CT_xml)parent).maxVmlId < shapeID)
                                {
                                    ((CT_xml)parent).maxVmlId = shapeID;
                                }
                            }
                            break;
                        case "o:spid":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref spid, reader);
                            // Same extraction as for id, so a shape carrying both attributes is
                            // counted twice with no effect beyond the maximum.
                            if (int.TryParse(spid.value.Substring(spid.value.IndexOf("_s", 0) + 2), out shapeID) == true)
                            {
                                if (((CT_xml)parent).maxVmlId < shapeID)
                                {
                                    ((CT_xml)parent).maxVmlId = shapeID;
                                }
                            }
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // An empty shape has no textbox or ClientData children, but its id numbers have
            // already been counted above.
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // textbox and ClientData children go through the child-array helper,
                            // parsed by CT_textbox and CT_clientDataVml, rather than into fields.
                            case "v:textbox":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_textbox>(reader);
                                break;
                            case "x:ClientData":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_clientDataVml>(reader);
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
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_textbox : XlsxBase
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_textbox()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_textbox(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                reader.MoveToElement();
            }
            // An empty textbox returns here without any div children.
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // div children are matched by the unprefixed name div and parsed by
                            // CT_div.
                            case "div":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_div>(reader);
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
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_div : XlsxBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_div()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_div(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    // Text inside a div is passed over by this switch; only child elements reach
                    // the default node list.
                    case XmlNodeType.Element:
                        AppendDefaultNodeList(reader);
                        break;
                }
            }
        GetEnd:
            return true;
        }
    }
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_clientDataVml : XlsxBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_clientDataVml()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_clientDataVml(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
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
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return true;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    // The class defines no fields, so every child element, whatever its name, goes
                    // to the default node list.
                    case XmlNodeType.Element:
                        AppendDefaultNodeList(reader);
                        break;
                }
            }
        GetEnd:
            return true;
        }
    }
}
