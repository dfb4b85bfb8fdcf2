/*
 * Holds one font entry of a styles part. Parsing fills one field per recognized child element, and
 * TagToKey condenses those fields into fontKey, a flat FontKey whose attr block stores flags,
 * indexes and numbers. KeyToTag runs the other way and creates child elements from fontKey, so a
 * font built in code needs its key filled before that call. Compare looks only at fontKey, so the
 * child fields and the key must agree whenever a font sits in a sorted search table. The reading
 * constructor performs the whole parse and ends with TagToKey.
 */
using System;
using System.Xml;
using System.Globalization;

namespace JalvoRia.Xlsx
{
    /// <summary >
    /// Font (font) : ECMA-376 Part 1 18.8.22
    /// </summary>
    internal class CT_font : XlsxBase
    {
        /// <summary>
        /// Each child field stays null until GetElementData meets a child of that name or KeyToTag
        /// creates one; TagToKey and Dispose both treat null as an absent element.
        /// </summary>
        internal CT_COMMON_has_val_only b;
        internal CT_COMMON_has_val_only i;
        internal CT_COMMON_has_val_only strike;
        internal CT_COMMON_has_val_only condense;
        internal CT_COMMON_has_val_only extend;
        internal CT_COMMON_has_val_only outline;
        internal CT_COMMON_has_val_only shadow;
        internal CT_COMMON_has_val_only u;
        internal CT_COMMON_has_val_only vertAlign;
        internal CT_COMMON_has_val_only sz;
        /// <summary>
        /// Only color uses CT_color rather than CT_COMMON_has_val_only; TagToKey copies its
        /// colorDefine into the key instead of reading a val attribute.
        /// </summary>
        internal CT_color color;
        internal CT_COMMON_has_val_only name;
        internal CT_COMMON_has_val_only family;
        internal CT_COMMON_has_val_only charset;
        internal CT_COMMON_has_val_only scheme;

        /// <summary >
        /// Table number before sorting
        /// </summary>
        internal int orgTblNo = -1;

        /// <summary >
        /// Search key
        /// </summary>
        internal FontKey fontKey = new FontKey();

        public CT_font()
        {
        }

        /// <summary>
        /// SetParent runs before GetElementData, so the parent link is already in place while
        /// children are read; afterwards the reader normally rests on this element's end tag, or on
        /// the element itself when it is empty.
        /// </summary>
        public CT_font(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// References to the children are dropped only on the first dispose with disposing true;
        /// fontKey is left as it is, and base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    b = null;
                    i = null;
                    strike = null;
                    condense = null;
                    extend = null;
                    outline = null;
                    shadow = null;
                    u = null;
                    vertAlign = null;
                    sz = null;
                    color = null;
                    name = null;
                    family = null;
                    charset = null;
                    scheme = null;
                }
            }
            base.Dispose(disposing);
        }

        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attcnt = reader.AttributeCount;
                for (int n = 0; n < attcnt; n++)
                {
                    reader.MoveToAttribute(n);
                    LearnAttribute(reader.Name, reader.Value);
                }
                // Returning to the element matters: after the attribute loop the reader sits on an
                // attribute node, where IsEmptyElement would report false even for an empty font.
                reader.MoveToElement();
            }
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    // The first end tag seen here is taken as the end of the font, so each typed
                    // child handler has to consume its whole child; an unread child end tag would
                    // stop the loop early and leave later siblings unparsed.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                    else if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "b":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref b, reader);
                                break;
                            case "i":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref i, reader);
                                break;
                            case "strike":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref strike, reader);
                                break;
                            case "condense":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref condense, reader);
                                break;
                            case "extend":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref extend, reader);
                                break;
                            case "outline":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref outline, reader);
                                break;
                            case "shadow":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref shadow, reader);
                                break;
                            case "u":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref u, reader);
                                break;
                            case "vertAlign":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref vertAlign, reader);
                                break;
                            case "sz":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref sz, reader);
                                break;
                            case "color":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_color>(ref color, reader);
                                break;
                            case "name":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref name, reader);
                                break;
                            case "family":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref family, reader);
                                break;
                            case "charset":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref charset, reader);
                                break;
                            case "scheme":
                                this.GET_ELEMNTDATA_MACRO_CHILD_NODE<CT_COMMON_has_val_only>(ref scheme, reader);
                                break;
                            default:
                                // Child names outside the switch go to AppendDefaultNodeList
                                // rather than to a typed field, so TagToKey never sees them and
                                // Compare ignores them.
                                AppendDefaultNodeList(reader);
                                break;
                        }
                    }
                }
            }
            // TagToKey runs for empty elements too, so fontKey is refreshed from whatever children
            // were found; the method returns true in every case.
            TagToKey();
            return true;
        }

        /// <summary >
        /// 子要素の値を検索キー(fontKey)に取り込む
        /// </summary>
        internal void TagToKey()
        {
            FontDefine attr = fontKey.attr;
            if (name != null && name.val != null)
            {
                fontKey.name = name.val.value;
            }
            if (sz != null && XlsxBaseAttr.IsValid(sz.val))
            {
                // The text is parsed with the invariant culture and thousands separators allowed:
                // "11" gives 11.0, "10.5" gives 10.5 and "1,000" gives 1000. When parsing fails,
                // TryParse writes 0 into attr.sz, which KeyToTag treats as no size.
                double.TryParse(sz.val.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out attr.sz);
            }
            // Unlike the optional fields around them, these seven flags are overwritten on every
            // call, so a missing child resets a flag to 0 even if the key held 1 before.
            attr.b = GetBoolean(b);
            attr.i = GetBoolean(i);
            attr.strike = GetBoolean(strike);
            attr.condense = GetBoolean(condense);
            attr.extend = GetBoolean(extend);
            attr.outline = GetBoolean(outline);
            attr.shadow = GetBoolean(shadow);
            // When u is absent, attr.u keeps its earlier value instead of dropping to 0.
            if (u != null)
            {
                // val を省略した <u/> は single
                attr.u = XlsxBaseAttr.IsValid(u.val) ? ST_UnderlineValues.GetIndex(u.val.value) : 1;
            }
            if (vertAlign != null && XlsxBaseAttr.IsValid(vertAlign.val))
            {
                attr.vertAlign = ST_VerticalAlignRun.GetIndex(vertAlign.val.value);
            }
            if (family != null && XlsxBaseAttr.IsValid(family.val))
            {
                // family and charset use int.TryParse with the current culture; a non-numeric
                // value such as "abc" yields 0, which KeyToTag treats like an absent child because
                // it writes these only when greater than 0.
                int.TryParse(family.val.value, out attr.family);
            }
            if (charset != null && XlsxBaseAttr.IsValid(charset.val))
            {
                int.TryParse(charset.val.value, out attr.charset);
            }
            if (scheme != null && XlsxBaseAttr.IsValid(scheme.val))
            {
                attr.scheme = ST_FontScheme.GetIndex(scheme.val.value);
            }
            // An absent color leaves attr.col untouched; a present one replaces it with the whole
            // colorDefine.
            if (color != null)
            {
                attr.col = color.colorDefine;
            }
        }

        /// <summary >
        /// 検索キー(fontKey)から子要素を作る
        /// </summary>
        internal void KeyToTag()
        {
            // KeyToTag only adds children: a field whose key value is zero is left as it is, not
            // cleared. The calls run in the same order as the cases in GetElementData.
            FontDefine attr = fontKey.attr;
            // The seven flags are written for any non-zero value, negative ones included, and
            // without a val attribute, which GetBoolean reads back as 1.
            if (attr.b != 0)
            {
                b = CreateVal("b", null);
            }
            if (attr.i != 0)
            {
                i = CreateVal("i", null);
            }
            if (attr.strike != 0)
            {
                strike = CreateVal("strike", null);
            }
            if (attr.condense != 0)
            {
                condense = CreateVal("condense", null);
            }
            if (attr.extend != 0)
            {
                extend = CreateVal("extend", null);
            }
            if (attr.outline != 0)
            {
                outline = CreateVal("outline", null);
            }
            if (attr.shadow != 0)
            {
                shadow = CreateVal("shadow", null);
            }
            if (attr.u > 0)
            {
                // An underline index of 1 is written as a bare u element, which TagToKey maps back
                // to 1; any other positive index is written under its ST_UnderlineValues.GetName
                // name.
                u = CreateVal("u", attr.u == 1 ? null : ST_UnderlineValues.GetName(attr.u));
            }
            if (attr.vertAlign > 0)
            {
                vertAlign = CreateVal("vertAlign", ST_VerticalAlignRun.GetName(attr.vertAlign));
            }
            // The size is written with the invariant culture, so 10.5 becomes "10.5" whatever the
            // thread culture, matching the invariant parse in TagToKey.
            if (attr.sz > 0)
            {
                sz = CreateVal("sz", attr.sz.ToString(CultureInfo.InvariantCulture));
            }
            if (attr.col.validFlgs != 0)
            {
                color = CreateColor(attr.col, null);
            }
            if (fontKey.name != null)
            {
                name = CreateVal("name", fontKey.name);
            }
            // family, charset and scheme are written only when positive, so a scheme index of -1
            // produces no element, just as 0 does.
            if (attr.family > 0)
            {
                family = CreateVal("family", attr.family.ToString());
            }
            if (attr.charset > 0)
            {
                charset = CreateVal("charset", attr.charset.ToString());
            }
            if (attr.scheme > 0)
            {
                scheme = CreateVal("scheme", ST_FontScheme.GetName(attr.scheme));
            }
        }

        /// <summary >
        /// val 属性だけを持つ子要素を作る
        /// </summary>
        /// <param name="tagName">要素名</param>
        /// <param name="value">val 属性の値(null=val属性なし)</param>
        internal CT_COMMON_has_val_only CreateVal(string tagName, string value)
        {
            // Builds a child under this font; SetParent(this, tagName) supplies the element name
            // because no XmlReader is involved. A null value leaves val unset, which GetBoolean
            // and the u branch of TagToKey both read as 1.
            CT_COMMON_has_val_only ret = new CT_COMMON_has_val_only();
            ret.SetParent(this, tagName);
            if (value != null)
            {
                ret.val = new XlsxBaseAttr();
                ret.val.value = value;
                ret.LearnAttribute("val", null, ret.val);
            }
            // Each call hands the new child to AppendDefaultNodeList and marks the font modified
            // with SetModify.
            AppendDefaultNodeList(null, ret);
            SetModify();
            return ret;
        }

        /// <summary >
        /// scheme 要素を削除する(フォント名を変えた時、テーマのフォントに戻されないように)
        /// </summary>
        internal void DeleteScheme()
        {
            // Three steps keep the font consistent: the scheme child is removed through
            // DELETE_DEFAULT_NODE_TAG, the field is cleared, and the key index drops to 0, so
            // KeyToTag will not recreate the element and Compare ranks the font with those that
            // never had a scheme.
            DELETE_DEFAULT_NODE_TAG<CT_COMMON_has_val_only>(ref scheme, "scheme");
            scheme = null;
            fontKey.attr.scheme = 0;
            SetModify();
        }

        /// <summary >
        /// b,i などの真偽値の要素: 無し=0、val 省略または真=1、val が偽=0
        /// </summary>
        private static int GetBoolean(CT_COMMON_has_val_only tag)
        {
            if (tag == null)
            {
                return 0;
            }
            if (!XlsxBaseAttr.IsValid(tag.val))
            {
                return 1;
            }
            // The check is textual and case-sensitive: "0" and "false" give 0, while "1", "true"
            // or "False" all give 1.
            return (tag.val.value == "0" || tag.val.value == "false") ? 0 : 1;
        }

        /// <summary >
        ///  Used to look up a font in the sorted search table.
        ///  Returns 0 when both fonts are equal.
        /// </summary>
        internal static int Compare(CT_font item1, CT_font item2)
        {
            FontKey key1 = item1.fontKey;
            FontKey key2 = item2.fontKey;
            // Fields are compared in a fixed priority: name, size, the seven flags, then u,
            // vertAlign, family, charset, scheme and color, and the first difference decides.
            // string.CompareOrdinal is case-sensitive and ranks a null name before any non-null
            // one, so "Arial" and "arial" are different keys.
            int diff = string.CompareOrdinal(key1.name, key2.name);
            if (diff != 0)
                return diff;
            diff = key1.attr.sz.CompareTo(key2.attr.sz);
            if (diff != 0)
                return diff;
            // b,i,strike などはスタイル値(ビット)が入ってくることがあるので有無で比べる
            if ((diff = (key1.attr.b != 0 ? 1 : 0) - (key2.attr.b != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.i != 0 ? 1 : 0) - (key2.attr.i != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.strike != 0 ? 1 : 0) - (key2.attr.strike != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.condense != 0 ? 1 : 0) - (key2.attr.condense != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.extend != 0 ? 1 : 0) - (key2.attr.extend != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.outline != 0 ? 1 : 0) - (key2.attr.outline != 0 ? 1 : 0)) != 0)
                return diff;
            if ((diff = (key1.attr.shadow != 0 ? 1 : 0) - (key2.attr.shadow != 0 ? 1 : 0)) != 0)
                return diff;
            // Indexes are compared by subtraction, so only the sign matters: with u values 1 and 2
            // the result is -1 and the first font sorts first.
            if ((diff = key1.attr.u - key2.attr.u) != 0)
                return diff;
            if ((diff = key1.attr.vertAlign - key2.attr.vertAlign) != 0)
                return diff;
            if ((diff = key1.attr.family - key2.attr.family) != 0)
                return diff;
            if ((diff = key1.attr.charset - key2.attr.charset) != 0)
                return diff;
            // scheme の -1(外した) と 0(無し) は同じ
            if ((diff = Math.Max(key1.attr.scheme, 0) - Math.Max(key2.attr.scheme, 0)) != 0)
                return diff;
            // Color is the last tie-breaker, so Compare returns 0 only when every field above
            // matched and ColorDefine.Compare also reports equality.
            return ColorDefine.Compare(key1.attr.col, key2.attr.col);
        }
    }
}
