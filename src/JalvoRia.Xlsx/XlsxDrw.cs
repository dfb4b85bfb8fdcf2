/*
 * Reads and builds the drawing tree of a worksheet drawing part. CT_wsDr is the root: its
 * GetElementData walks the XML once and hands each anchor or AlternateContent element to a child
 * parser, which passes its own children on to CT_graphicFrame, CT_grpSp, CT_cxnSp and other node
 * classes, and the root closes the reader when its end tag is reached. Each parser records the
 * node name, puts known attributes in fields and others through LearnAttribute, returns early on
 * an empty element, and reads up to its own end tag. For writing, CT_wsDr.CreateTwoCellAnchor
 * builds a new anchor from an XlsxDrawValue through the Create methods of CT_twoCellAnchor, and
 * each Create method calls SetModify on the node that received the new child.
 */
using System;
using System.Xml;
using System.Drawing.Imaging;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Drawing node of type XlsxDrawType.Connect; both constructors set optionParam, so the type
    /// holds whether the node was built empty or parsed from a reader.
    /// </summary>
    internal class CT_cxnSp : XlsxBaseDrw
    {
        /// <summary>
        /// fPublished属性
        /// </summary>
        internal XlsxBaseAttr fPublished;
        /// <summary>
        /// macro属性：マクロ名
        /// </summary>
        internal XlsxBaseAttr macro;
        /// <summary>
        /// 子要素 nvCxnSpPr
        /// </summary>
        internal CT_nvCxnSpPr nvCxnSpPr;
        /// <summary>
        /// 子要素 spPr
        /// </summary>
        internal CT_spPr spPr;
        /// <summary>
        /// 子要素 style
        /// </summary>
        internal CT_style style;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_cxnSp()
        {
            optionParam = XlsxDrawType.Connect;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_cxnSp(XmlReader reader, XlsxBase parent)
        {
            optionParam = XlsxDrawType.Connect;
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
            // Fields are cleared only on the first dispose made with disposing true; base.Dispose
            // is called in every case.
            if (!disposed)
            {
                if (disposing)
                {
                    nvCxnSpPr = null;
                    spPr = null;
                    style = null;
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
            // Records the element name as read, before the reader is moved onto the attributes.
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attrCnt = reader.AttributeCount;
                for (int i = 0; i < attrCnt; i++)
                {
                    reader.MoveToAttribute(i);
                    // fPublished and macro are stored in their own fields; any other attribute,
                    // whatever its prefix, is handed to LearnAttribute.
                    switch (reader.Name)
                    {
                        case "fPublished":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref fPublished, reader);
                            break;
                        case "macro":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref macro, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // An empty element returns here with no children, leaving the reader on the element
            // for the caller's next Read.
            if (reader.IsEmptyElement)
                return true;
            // Reads node by node; only Element and EndElement nodes are acted on, so text,
            // whitespace and comments between children are passed over.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    // This holds as the element's own end only because each child handler reads
                    // through its child's end tag before control comes back here.
                    case XmlNodeType.EndElement:
                        goto GetEnd;
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            // reader.Name is the qualified name, so children are matched only with
                            // the xdr prefix as written; the same element under another prefix
                            // goes to the default node list.
                            case "xdr:nvCxnSpPr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref nvCxnSpPr, reader);
                                break;
                            case "xdr:spPr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref spPr, reader);
                                break;
                            case "xdr:style":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref style, reader);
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
    internal class CT_cNvGraphicFramePr : XlsxBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_cNvGraphicFramePr()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_cNvGraphicFramePr(XmlReader reader, XlsxBase parent)
        {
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
            // The class defines no fields of its own, so disposing only runs the base cleanup.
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
                reader.MoveToElement();
            }
            if (reader.IsEmptyElement)
                return true;
            // No child is given a field here: every child element goes to the default node list,
            // and text or whitespace nodes are passed over by the switch.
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
    internal class CT_nvGraphicFramePr : XlsxBase
    {
        /// <summary>
        /// 子要素 cNvGraphicFramePr
        /// </summary>
        internal CT_cNvGraphicFramePr cNvGraphicFramePr;
        /// <summary>
        /// 子要素 cNvPr
        /// </summary>
        internal CT_cNvPr cNvPr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_nvGraphicFramePr()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_nvGraphicFramePr(XmlReader reader, XlsxBase parent)
        {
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
                    cNvGraphicFramePr = null;
                    cNvPr = null;
                }
            }

            // Reached after the fields are cleared, and also on repeated calls when disposed is
            // already set.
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
                            // Each of these two children is kept in a single field; nothing in
                            // this class is collected as an array child.
                            case "xdr:cNvGraphicFramePr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref cNvGraphicFramePr, reader);
                                break;
                            case "xdr:cNvPr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref cNvPr, reader);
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
    internal class CT_graphicFrame : XlsxBaseDrw
    {
        /// <summary>
        /// macro属性：マクロ名
        /// </summary>
        internal XlsxBaseAttr macro;
        /// <summary>
        /// 子要素 graphic
        /// </summary>
        internal CT_graphic graphic;
        /// <summary>
        /// 子要素 nvGraphicFramePr
        /// </summary>
        internal CT_nvGraphicFramePr nvGraphicFramePr;
        /// <summary>
        /// 子要素 xfrm
        /// </summary>
        internal CT_xfrm xfrm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_graphicFrame()
        {
            optionParam = XlsxDrawType.GraphicFrame;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_graphicFrame(XmlReader reader, XlsxBase parent)
        {
            // optionParam is assigned before GetElementData, so it already holds GraphicFrame when
            // parsing returns early on an empty element.
            optionParam = XlsxDrawType.GraphicFrame;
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
                    graphic = null;
                    nvGraphicFramePr = null;
                    xfrm = null;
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
                    switch (reader.Name)
                    {
                        case "macro":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref macro, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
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
                            // graphic is matched with the a prefix while its siblings use xdr; a
                            // graphic under any other prefix goes to the default node list.
                            case "a:graphic":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref graphic, reader);
                                break;
                            case "xdr:nvGraphicFramePr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref nvGraphicFramePr, reader);
                                break;
                            case "xdr:xfrm":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref xfrm, reader);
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
    /// Group drawing node of type XlsxDrawType.Group; its grpSpPr and nvGrpSpPr children are kept
    /// in fields while the drawing elements inside it are collected as array children.
    /// </summary>
    internal class CT_grpSp : XlsxBaseDrw
    {
        /// <summary>
        /// 子要素 grpSpPr
        /// </summary>
        internal CT_grpSpPr grpSpPr;
        /// <summary>
        /// 子要素 nvGrpSpPr
        /// </summary>
        internal CT_nvGrpSpPr nvGrpSpPr;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_grpSp()
        {
            optionParam = XlsxDrawType.Group;
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_grpSp(XmlReader reader, XlsxBase parent)
        {
            // optionParam is set before SetParent and parsing, in the same order as the other
            // XlsxBaseDrw classes here.
            optionParam = XlsxDrawType.Group;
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
                    grpSpPr = null;
                    nvGrpSpPr = null;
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
                            case "xdr:grpSpPr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref grpSpPr, reader);
                                break;
                            case "xdr:nvGrpSpPr":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref nvGrpSpPr, reader);
                                break;
                            case "xdr:graphicFrame":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_graphicFrame>(reader);
                                break;
                            // A nested grpSp is parsed by a new CT_grpSp running this same switch,
                            // so groups nest as deep as the file goes, each level consuming its
                            // own end tag.
                            case "xdr:grpSp":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_grpSp>(reader);
                                break;
                            case "xdr:pic":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_pic>(reader);
                                break;
                            case "xdr:sp":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_sp>(reader);
                                break;
                            case "xdr:cxnSp":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_cxnSp>(reader);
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
    /// Anchor node holding a from and a to position and the drawing placed between them; parsing
    /// keeps from, to and sp in fields and collects frames, groups, pictures, connectors and
    /// clientData as array children, and the Create methods build the same parts for a new anchor.
    /// </summary>
    internal class CT_twoCellAnchor : XlsxBase
    {
        /// <summary>
        /// editAs属性：一セル選択時の編集領域属性
        /// </summary>
        internal XlsxBaseAttr editAs;   //oneCell、twoCell、absolute
        /// <summary>
        /// 子要素 clientData
        /// </summary>
        internal CT_clientData clientData;
        /// <summary>
        /// 子要素 from
        /// </summary>
        internal CT_from from;
        /// <summary>
        /// 子要素 to
        /// </summary>
        internal CT_from to;
        /// <summary>
        /// 子要素 sp
        /// </summary>
        internal CT_sp sp;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_twoCellAnchor()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_twoCellAnchor(XmlReader reader, XlsxBase parent)
        {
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
                    clientData = null;
                    from = null;
                    to = null;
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
                    switch (reader.Name)
                    {
                        // editAs is the only attribute given a field; CreateTwoCellAnchor fills
                        // the same field when it builds a new anchor.
                        case "editAs":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref editAs, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value, null, false);
                            break;
                    }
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
                            // xdr:from and xdr:to are both parsed as CT_from, the same type
                            // CreateFrom builds for either tag.
                            case "xdr:from":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref from, reader);
                                break;
                            case "xdr:to":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref to, reader);
                                break;
                            case "xdr:graphicFrame":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_graphicFrame>(reader);
                                break;
                            case "xdr:grpSp":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_grpSp>(reader);
                                break;
                            case "xdr:pic":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_pic>(reader);
                                break;
                            // sp is stored in the single sp field here, while CreateSp attaches a
                            // new shape with AddChild and returns it instead.
                            case "xdr:sp":
                                GET_ELEMNTDATA_MACRO_CHILD_NODE(ref sp, reader);
                                break;
                            case "xdr:cxnSp":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_cxnSp>(reader);
                                break;
                            // clientData is collected as an array child rather than placed in the
                            // clientData field.
                            case "xdr:clientData":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_clientData>(reader);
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
        /// <summary>
        /// Builds a position element named tagName, used for both xdr:from and xdr:to, whose col,
        /// colOff, row and rowOff children carry the matching drawPos value in ToString form; for
        /// example col 2, colOff 0, row 4, rowOff 0 give the texts "2", "0", "4" and "0". The node
        /// is registered through AppendDefaultNodeList rather than AddChild and is returned for the
        /// caller to keep in from or to.
        /// </summary>
        internal CT_from CreateFrom(string tagName, XlsxDrawPos drawPos)
        {
            CT_from tmpObj = new CT_from();
            // SetParent runs before the node is registered and before its children are created, so
            // the new node already has its tag name and parent when CreateChild is called on it.
            tmpObj.SetParent(this, tagName);
            AppendDefaultNodeList(null, tmpObj);
            tmpObj.col = tmpObj.CreateChild("xdr:col");
            tmpObj.colOff = tmpObj.CreateChild("xdr:colOff");
            tmpObj.row = tmpObj.CreateChild("xdr:row");
            tmpObj.rowOff = tmpObj.CreateChild("xdr:rowOff");
            tmpObj.col.nodeValue = drawPos.col.ToString();
            tmpObj.colOff.nodeValue = drawPos.colOff.ToString();
            tmpObj.row.nodeValue = drawPos.row.ToString();
            tmpObj.rowOff.nodeValue = drawPos.rowOff.ToString();

            // The anchor, which received the new child, is the node marked modified.
            SetModify();
            return tmpObj;
        }

        /// <summary>
        /// Adds a new picture under this anchor and fills nvPicPr, blipFill and spPr, each built by
        /// the picture's own Create method from drawValue with its xdr tag name.
        /// </summary>
        internal CT_pic CreatePic(string tagName, XlsxDrawValue drawValue)
        {
            CT_pic tmpObj = new CT_pic();
            tmpObj.SetParent(this, tagName);
            // The picture is attached before its parts are created, so its Create methods run on a
            // node that already has a parent.
            AddChild(tmpObj);
            tmpObj.nvPicPr = tmpObj.CreateNvPicPr("xdr:nvPicPr", drawValue);
            tmpObj.blipFill = tmpObj.CreateBlipFill("xdr:blipFill", drawValue);
            tmpObj.spPr = tmpObj.CreateSpPr("xdr:spPr", drawValue);

            SetModify();
            return tmpObj;
        }
        /// <summary>
        /// Adds a new shape with nvSpPr, spPr and style built from drawValue; txBody is created
        /// only when drawValue.isTextBox is true, so a plain shape has no text body.
        /// </summary>
        internal CT_sp CreateSp(string tagName, XlsxDrawValue drawValue)
        {
            CT_sp tmpObj = new CT_sp();
            tmpObj.SetParent(this, tagName);
            AddChild(tmpObj);
            tmpObj.nvSpPr = tmpObj.CreateNvSpPr("xdr:nvSpPr", drawValue);
            tmpObj.spPr = tmpObj.CreateSpPr("xdr:spPr", drawValue);
            tmpObj.style = tmpObj.CreateStyle("xdr:style", drawValue);
            if (drawValue.isTextBox == true)
            {
                tmpObj.txBody = tmpObj.CreateTxBody("xdr:txBody", drawValue);
            }

            SetModify();
            return tmpObj;
        }
        /// <summary>
        /// Adds an empty clientData node under this anchor and marks the anchor modified; the node
        /// is returned, not stored in the clientData field.
        /// </summary>
        internal CT_clientData CreateClientData(string tagName, XlsxDrawValue drawValue)
        {
            CT_clientData tmpObj = new CT_clientData();
            tmpObj.SetParent(this, tagName);
            AddChild(tmpObj);

            SetModify();
            return tmpObj;
        }
    }
    /// <summary>
    /// 現在のノード以下のデータを解析する（STATE）
    /// </summary>
    internal class CT_wsDr : XlsxBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CT_wsDr()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XmlReader</param>
        /// <param name="parent">親ノード</param>
        public CT_wsDr(XmlReader reader, XlsxBase parent)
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
                            // Each twoCellAnchor element becomes its own CT_twoCellAnchor array
                            // child of the root.
                            case "xdr:twoCellAnchor":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_twoCellAnchor>(reader);
                                break;
                            // oneCellAnchor is parsed by the same CT_twoCellAnchor class, which
                            // records the element's own name through SetOriginalNodeName.
                            case "xdr:oneCellAnchor":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_twoCellAnchor>(reader);
                                break;
                            case "mc:AlternateContent":
                                GET_ELEMNTDATA_MACRO_CHILD_ARRAY<CT_AlternateContent>(reader);
                                break;
                            default:
                                AppendDefaultNodeList(reader);
                                break;
                        }
                        break;
                }
            }
        // Closing the reader here ends its use for the whole part, so the drawing root must be
        // read with a reader of its own and parsed last; an empty root returns at the
        // IsEmptyElement check before this point and leaves the reader open.
        GetEnd:
            //クローズ
            reader.Close();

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
            // Writing is delegated to the base SetDefaultElementData, whereas CT_xml in the VML
            // part uses SetDefaultElementDataOnMemory.
            return SetDefaultElementData(entry, xml, namespaceURI);
        }

        /// <summary>
        /// Builds a new anchor under the root: editAs first, then from and to from drawValue.from
        /// and drawValue.to, then a picture or shape chosen by DrawType, and a clientData node
        /// last. For Connect, Group and GraphicFrame no drawing element is created, so the anchor
        /// holds only its positions and clientData.
        /// </summary>
        internal CT_twoCellAnchor CreateTwoCellAnchor(string tagName, string editAs, XlsxDrawValue drawValue)
        {
            CT_twoCellAnchor tmpObj = new CT_twoCellAnchor();
            
            // The attribute object is made and given its value before LearnAttribute, which
            // receives the object itself with a null value string.
            tmpObj.editAs = new XlsxBaseAttr();
            tmpObj.SetParent(this, tagName);
            tmpObj.editAs.value = editAs;
            tmpObj.LearnAttribute("editAs", null, tmpObj.editAs, false);
            // The anchor is attached to the root before its parts are built, so from, to and the
            // drawing element are created under a node that already has a parent.
            AddChild(tmpObj);            
            // from
            tmpObj.from = tmpObj.CreateFrom("xdr:from", drawValue.from);
            tmpObj.to = tmpObj.CreateFrom("xdr:to", drawValue.to);

            // Only Picture and Shape create a drawing element; the results of CreatePic and
            // CreateSp are not kept because both already attach the new node with AddChild.
            switch (drawValue.DrawType)
            {
                case XlsxDrawType.Picture:
                    // pic
                    tmpObj.CreatePic("xdr:pic", drawValue);
                    break;
                case XlsxDrawType.Shape:
                    //sp
                    tmpObj.CreateSp("xdr:sp", drawValue);
                    break;
                case XlsxDrawType.Connect:
                    break;
                case XlsxDrawType.Group:
                    break;
                case XlsxDrawType.GraphicFrame:
                    break;
            }
            // ClientData
            tmpObj.CreateClientData("xdr:clientData", drawValue);

            SetModify();
            return tmpObj;
        }

        #region ノードオブジェクトの取得

        /// <summary>
        /// Scans mainNodeList from index for the first node whose name starts with prefix and
        /// returns it, or null once the list is exhausted. With names xdr:twoCellAnchor,
        /// mc:AlternateContent, xdr:twoCellAnchor and prefix "xdr:", a call with index 0 returns
        /// the first node and leaves index at 0; after the caller adds one, the next call skips
        /// position 1 and returns the third node with index 2.
        /// </summary>
        internal XlsxBase GetMainNode(string prefix, ref int index)
        {
            // index is left on the match rather than past it, so the caller must advance it before
            // the next call; when nothing matches, index ends equal to mainNodeList.Count.
            while (index < mainNodeList.Count)
            {
                if (mainNodeList[index].nodeName.StartsWith(prefix))
                {
                    return mainNodeList[index];
                }
                index++;
            }
            return null;
        }
        #endregion
    }
}
