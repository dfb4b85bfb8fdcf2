/*
 * Reads one numFmt element of a style sheet and builds its search key from the numeric numFmtId
 * and the formatCode text. A static table maps fixed format ids to format strings.
 * GetBuiltinNumFmt looks ids up in that table with range and gap checks and turns every miss into
 * an empty string.
 */
using System;
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Number format (numFmt) : ECMA-376 Part 1 18.8.30
    /// </summary>
    internal class CT_numFmt : XlsxBase
    {
        /// <summary>
        /// The attribute objects hold the text as read. internalNumFmtId and numFmtKey are derived
        /// from them once, while reading, and are not recomputed if the attribute values change
        /// later.
        /// </summary>
        internal XlsxBaseAttr formatCode;
        internal XlsxBaseAttr numFmtId;

        /// <summary>numFmtId の数値</summary>
        internal int internalNumFmtId;

        /// <summary>
        /// Table number before sorting
        /// </summary>
        internal int orgTblNo = -1;

        /// <summary>
        /// Search key
        /// </summary>
        internal NumFmtKey numFmtKey = new NumFmtKey();

        /// <summary>
        /// 組み込みの表示形式(numFmt要素を書かずに numFmtId だけで参照される形式)。
        /// 全言語共通の 0-22,37-40,45-49 と日本語(ja-JP)の 27-36,50-58。それ以外は null。
        /// </summary>
        private static readonly string[] builtinNumFmtTable = new string[]
        {
            "General",                          // 0
            "0",                                // 1
            "0.00",                             // 2
            "#,##0",                            // 3
            "#,##0.00",                         // 4
            null, null, null, null,             // 5-8
            "0%",                               // 9
            "0.00%",                            // 10
            "0.00E+00",                         // 11
            "# ?/?",                            // 12
            "# ??/??",                          // 13
            "mm-dd-yy",                         // 14
            "d-mmm-yy",                         // 15
            "d-mmm",                            // 16
            "mmm-yy",                           // 17
            "h:mm AM/PM",                       // 18
            "h:mm:ss AM/PM",                    // 19
            "h:mm",                             // 20
            "h:mm:ss",                          // 21
            "m/d/yy h:mm",                      // 22
            null, null, null, null,             // 23-26
            "[$-411]ge.m.d",                    // 27
            "[$-411]ggge\"年\"m\"月\"d\"日\"",  // 28
            "[$-411]ggge\"年\"m\"月\"d\"日\"",  // 29
            "m/d/yy",                           // 30
            "yyyy\"年\"m\"月\"d\"日\"",         // 31
            "h\"時\"mm\"分\"",                  // 32
            "h\"時\"mm\"分\"ss\"秒\"",          // 33
            "yyyy\"年\"m\"月\"",                // 34
            "m\"月\"d\"日\"",                   // 35
            "[$-411]ge.m.d",                    // 36
            "#,##0 ;(#,##0)",                   // 37
            "#,##0 ;[Red](#,##0)",              // 38
            "#,##0.00;(#,##0.00)",              // 39
            "#,##0.00;[Red](#,##0.00)",         // 40
            null, null, null, null,             // 41-44
            "mm:ss",                            // 45
            "[h]:mm:ss",                        // 46
            "mmss.0",                           // 47
            "##0.0E+0",                         // 48
            "@",                                // 49
            "[$-411]ge.m.d",                    // 50
            "[$-411]ggge\"年\"m\"月\"d\"日\"",  // 51
            "yyyy\"年\"m\"月\"",                // 52
            "m\"月\"d\"日\"",                   // 53
            "[$-411]ggge\"年\"m\"月\"d\"日\"",  // 54
            "yyyy\"年\"m\"月\"",                // 55
            "m\"月\"d\"日\"",                   // 56
            "[$-411]ge.m.d",                    // 57
            "[$-411]ggge\"年\"m\"月\"d\"日\"",  // 58
        };

        /// <summary>
        /// The parameterless constructor leaves every field at its initializer, so an object built
        /// this way has a fresh NumFmtKey and orgTblNo -1.
        /// </summary>
        public CT_numFmt()
        {
        }

        public CT_numFmt(XmlReader reader, XlsxBase parent)
        {
            SetParent(parent);
            GetElementData(reader);
        }

        /// <summary>
        /// Attributes other than formatCode and numFmtId go to LearnAttribute.
        /// </summary>
        internal override bool GetElementData(XmlReader reader)
        {
            SetOriginalNodeName(reader);
            if (reader.HasAttributes)
            {
                int attcnt = reader.AttributeCount;
                for (int i = 0; i < attcnt; i++)
                {
                    reader.MoveToAttribute(i);
                    switch (reader.Name)
                    {
                        case "formatCode":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref formatCode, reader);
                            break;
                        case "numFmtId":
                            GET_ELEMNTDATA_MACRO_ATTRIBUTES(ref numFmtId, reader);
                            break;
                        default:
                            LearnAttribute(reader.Name, reader.Value);
                            break;
                    }
                }
                reader.MoveToElement();
            }
            // internalNumFmtId stays 0 when numFmtId is missing, and int.TryParse sets it to 0
            // when the text is not a number, so such a format is keyed as id 0.
            if (XlsxBaseAttr.IsValid(numFmtId))
            {
                int.TryParse(numFmtId.value, out internalNumFmtId);
            }
            // The key always gets the id, but gets formatCode only when the attribute was present.
            // Otherwise the key keeps whatever formatCode a new NumFmtKey starts with.
            numFmtKey.numFmtId = internalNumFmtId;
            if (formatCode != null)
            {
                numFmtKey.formatCode = formatCode.value;
            }
            // Both key fields are filled before this return, so a self-closing numFmt is fully
            // keyed.
            if (reader.IsEmptyElement)
            {
                return true;
            }
            // Children of numFmt are not interpreted; the loop hands each element to
            // AppendDefaultNodeList and stops at the first EndElement.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    break;
                }
                else if (reader.NodeType == XmlNodeType.Element)
                {
                    AppendDefaultNodeList(reader);
                }
            }
            return true;
        }

        /// <summary>
        /// 組み込みの表示形式番号に対応する表示形式文字列を返す
        /// </summary>
        /// <param name="numFmtId">表示形式番号</param>
        /// <returns>表示形式文字列。組み込みでない番号は ""</returns>
        internal static string GetBuiltinNumFmt(int numFmtId)
        {
            // The table has 59 entries, for ids 0 to 58. Example: 14 returns "mm-dd-yy". Ids 5, 23
            // and 41 hit null gaps, and 59 or -1 fall outside the table; all of these return an
            // empty string.
            if (numFmtId < 0 || numFmtId >= builtinNumFmtTable.Length || builtinNumFmtTable[numFmtId] == null)
            {
                return "";
            }
            // The returned string is the shared static entry, so a given id yields the same string
            // object each time.
            return builtinNumFmtTable[numFmtId];
        }
    }
}
