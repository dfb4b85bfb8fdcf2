/*
 * Converts the string values of enumerated attributes into small integer codes and back. Each
 * attribute type has one static string table, and a value's code is its position in that table.
 * Most tables put an empty string at position 0, so 0 doubles as the unset code; a few tables
 * start straight away with a real value. The scheme-colour table also pairs each name with a
 * colour integer and replaces two pairs of sentinel values with fixed or system colours on lookup.
 * Beside the tables sit plain data holders for shape and text-box settings, a generic sorted-list
 * helper whose ordering subclasses supply, and a helper that splits a package part name and
 * resolves relative targets against it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.IO.Compression;



namespace JalvoRia.Xlsx
{
    /// <summary>
    /// Border style names; code 0 is the empty string, so GetIndex("") yields 0 and GetName(0)
    /// yields "" rather than null.
    /// </summary>
    internal sealed class ST_BorderStyle
    {
        /// <summary>
        /// Returns the table entry at index, or null for any index below 0 or at or beyond the
        /// table length (15 here), so callers must treat null as no such code.
        /// </summary>
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_BorderStyle_NameTable.Length)
            {
                return ST_BorderStyle_NameTable[index];
            }
            return null;
        }

        /// <summary>
        /// Scans the table in order with String.Compare, which is case-sensitive and culture-aware,
        /// and returns the first matching position. Null input or an unknown name gives -1; for
        /// example "thin" gives 2 and "Thin" gives -1.
        /// </summary>
        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_BorderStyle_NameTable.Length; i++)
            {
                if (String.Compare(ST_BorderStyle_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The position is the code, so reordering entries changes every stored code; the declared
        /// length must equal the initializer count or the code does not compile.
        /// </summary>
        private static String[] ST_BorderStyle_NameTable = new String[15] 
				{ "", "none", "thin", "medium", "dashed", "dotted", "thick", "double", "hair", "mediumDashed", "dashDot", "mediumDashDot", "dashDotDot", "mediumDashDotDot", "slantDashDot" };        
    }



    /// <summary>
    /// Same lookup pattern as the border table over four entries; an unset value maps to code 0,
    /// the empty string.
    /// </summary>
    internal sealed class ST_VerticalAlignRun
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_VerticalAlignRun_NameTable.Length)
            {
                return ST_VerticalAlignRun_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_VerticalAlignRun_NameTable.Length; i++)
            {
                if (String.Compare(ST_VerticalAlignRun_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// "superscript" is code 2 and "subscript" is 3; GetName returns null from 4 upward.
        /// </summary>
        private static String[] ST_VerticalAlignRun_NameTable = new String[4]
				{ "", "baseline", "superscript", "subscript" };
    }


    /// <summary>
    /// Codes 1 to 3 are the named entries and 0 stays the empty placeholder.
    /// </summary>
    internal sealed class ST_FontScheme
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_FontScheme_NameTable.Length)
            {
                return ST_FontScheme_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_FontScheme_NameTable.Length; i++)
            {
                if (String.Compare(ST_FontScheme_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Sized by its initializer (4 entries), so GetName accepts 0 to 3.
        /// </summary>
        private static String[] ST_FontScheme_NameTable = new String[] { "", "none", "major", "minor" };
    }

    internal sealed class ST_PatternType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_PatternType_NameTable.Length)
            {
                return ST_PatternType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_PatternType_NameTable.Length; i++)
            {
                if (String.Compare(ST_PatternType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 20 entries with the empty placeholder at 0, so valid codes run 0 to 19 and "gray0625" is
        /// 19.
        /// </summary>
        private static String[] ST_PatternType_NameTable = new String[] { "", "none", "solid", "mediumGray", "darkGray", "lightGray", "darkHorizontal", "darkVertical", "darkDown", "darkUp", "darkGrid", "darkTrellis", "lightHorizontal", "lightVertical", "lightDown", "lightUp", "lightGrid", "lightTrellis", "gray125", "gray0625" };

    }


    internal sealed class ST_GradientType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_GradientType_NameTable.Length)
            {
                return ST_GradientType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_GradientType_NameTable.Length; i++)
            {
                if (String.Compare(ST_GradientType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// "linear" is code 1 and "path" is 2.
        /// </summary>
        private static String[] ST_GradientType_NameTable = new String[] { "", "linear", "path" };
    }



    /// <summary>
    /// Unlike most tables here, this one has no empty slot: code 0 is a real value, "landscape",
    /// and GetIndex("") returns -1.
    /// </summary>
    internal sealed class ST_Orientation
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_Orientation_NameTable.Length)
            {
                return ST_Orientation_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_Orientation_NameTable.Length; i++)
            {
                if (String.Compare(ST_Orientation_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Order is landscape, default, portrait, so "default" sits between the other two at code
        /// 1.
        /// </summary>
        private static String[] ST_Orientation_NameTable = new String[] { "landscape", "default", "portrait" };
    }


    /// <summary>
    /// Nine entries; "general" is 1, so a code left at 0 reads back as the empty string rather than
    /// as general.
    /// </summary>
    internal sealed class ST_HorizontalAlignment
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_HorizontalAlignment_NameTable.Length)
            {
                return ST_HorizontalAlignment_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_HorizontalAlignment_NameTable.Length; i++)
            {
                if (String.Compare(ST_HorizontalAlignment_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        private static String[] ST_HorizontalAlignment_NameTable = new String[9] 
            { "", "general", "left", "center", "right", "fill", "justify", "centerContinuous", "distributed" };

    }


    internal sealed class ST_VerticalAlignment
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_VerticalAlignment_NameTable.Length)
            {
                return ST_VerticalAlignment_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_VerticalAlignment_NameTable.Length; i++)
            {
                if (String.Compare(ST_VerticalAlignment_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Six entries; "top" is 1 and "distributed" is 5.
        /// </summary>
        private static String[] ST_VerticalAlignment_NameTable = new String[6] 
            { "", "top", "center", "bottom", "justify", "distributed" };

    }


    /// <summary>
    /// The position of each name is its shape code; GetIndex scans the whole table before returning
    /// -1 for an unknown name.
    /// </summary>
    internal sealed class ST_ShapeType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_ShapeType_NameTable.Length)
            {
                return ST_ShapeType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {

            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_ShapeType_NameTable.Length; i++)
            {
                if (String.Compare(ST_ShapeType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        private static String[] ST_ShapeType_NameTable = new String[] 
				{ "", "line", "lineInv", "triangle", "rtTriangle", "rect", "diamond", "parallelogram", "trapezoid", "nonIsoscelesTrapezoid", "pentagon", "hexagon", "heptagon", "octagon", "decagon", "dodecagon", "star4", "star5", "star6", "star7", "star8", "star10", "star12", "star16", "star24", "star32", "roundRect", "round1Rect", "round2SameRect", "round2DiagRect", "snipRoundRect", "snip1Rect", "snip2SameRect", "snip2DiagRect", "plaque", "ellipse", "teardrop", "homePlate", "chevron", "pieWedge", "pie", "blockArc", "donut", "noSmoking", "rightArrow", "leftArrow", "upArrow", "downArrow", "stripedRightArrow", "notchedRightArrow", "bentUpArrow", "leftRightArrow", "upDownArrow", "leftUpArrow", "leftRightUpArrow", "quadArrow", "leftArrowCallout", "rightArrowCallout", "upArrowCallout", "downArrowCallout", "leftRightArrowCallout", "upDownArrowCallout", "quadArrowCallout", "bentArrow", "uturnArrow", "circularArrow", "leftCircularArrow", "leftRightCircularArrow", "curvedRightArrow", "curvedLeftArrow", "curvedUpArrow", "curvedDownArrow", "swooshArrow", "cube", "can", "lightningBolt", "heart", "sun", "moon", "smileyFace", "irregularSeal1", "irregularSeal2", "foldedCorner", "bevel", "frame", "halfFrame", "corner", "diagStripe", "chord", "arc", "leftBracket", "rightBracket", "leftBrace", "rightBrace", "bracketPair", "bracePair", "straightConnector1", "bentConnector2", "bentConnector3", "bentConnector4", "bentConnector5", "curvedConnector2", "curvedConnector3", "curvedConnector4", "curvedConnector5", "callout1", "callout2", "callout3", "accentCallout1", "accentCallout2", "accentCallout3", "borderCallout1", "borderCallout2", "borderCallout3", "accentBorderCallout1", "accentBorderCallout2", "accentBorderCallout3", "wedgeRectCallout", "wedgeRoundRectCallout", "wedgeEllipseCallout", "cloudCallout", "cloud", "ribbon", "ribbon2", "ellipseRibbon", "ellipseRibbon2", "leftRightRibbon", "verticalScroll", "horizontalScroll", "wave", "doubleWave", "plus", "flowChartProcess", "flowChartDecision", "flowChartInputOutput", "flowChartPredefinedProcess", "flowChartInternalStorage", "flowChartDocument", "flowChartMultidocument", "flowChartTerminator", "flowChartPreparation", "flowChartManualInput", "flowChartManualOperation", "flowChartConnector", "flowChartPunchedCard", "flowChartPunchedTape", "flowChartSummingJunction", "flowChartOr", "flowChartCollate", "flowChartSort", "flowChartExtract", "flowChartMerge", "flowChartOfflineStorage", "flowChartOnlineStorage", "flowChartMagneticTape", "flowChartMagneticDisk", "flowChartMagneticDrum", "flowChartDisplay", "flowChartDelay", "flowChartAlternateProcess", "flowChartOffpageConnector", "actionButtonBlank", "actionButtonHome", "actionButtonHelp", "actionButtonInformation", "actionButtonForwardNext", "actionButtonBackPrevious", "actionButtonEnd", "actionButtonBeginning", "actionButtonReturn", "actionButtonDocument", "actionButtonSound", "actionButtonMovie", "gear6", "gear9", "funnel", "mathPlus", "mathMinus", "mathMultiply", "mathDivide", "mathEqual", "mathNotEqual", "cornerTabs", "squareTabs", "plaqueTabs", "chartX", "chartStar", "chartPlus" };


    }

    /// <summary>
    /// Scheme colour names paired with colour integers. lt1 and bg1 hold Int32.MinValue and dk1 and
    /// tx1 hold Int32.MaxValue as sentinels, which the colour lookups replace only when both the
    /// value and the position match. phClr holds -2, which lookups return unchanged and which stays
    /// distinct from the -1 failure result.
    /// </summary>
    internal sealed class ST_SchemeColorVal
    {
        /// <summary>
        /// Pairs a name with its colour value; being a struct, the table stores each pair inline in
        /// the array.
        /// </summary>
        private struct _ST_SchemeColorVal_NameTable
        {
            public string name;
            public int val;
            public _ST_SchemeColorVal_NameTable(string n, int v)
            {
                this.name = n;
                this.val = v;
            }
        }

        /// <summary>
        /// 18 entries. The position is both the name code and, offset by one, the theme number used
        /// by GetColorFromThemeNo; lt2/bg2 and dk2/tx2 share the same values.
        /// </summary>
        static _ST_SchemeColorVal_NameTable[] ST_SchemeColorVal_NameTable = new _ST_SchemeColorVal_NameTable[] 
				{ new _ST_SchemeColorVal_NameTable("", 0), new _ST_SchemeColorVal_NameTable("lt1", _INT32_LOWVALUE), new _ST_SchemeColorVal_NameTable("dk1", _INT32_HIGHVALUE), new _ST_SchemeColorVal_NameTable("lt2", 0x00EEECE1), new _ST_SchemeColorVal_NameTable("dk2", 0x001F497D), new _ST_SchemeColorVal_NameTable("accent1", 0x004F81BD), new _ST_SchemeColorVal_NameTable("accent2", 0x00C0504D), new _ST_SchemeColorVal_NameTable("accent3", 0x009BBB59), new _ST_SchemeColorVal_NameTable("accent4", 0x008064A2), new _ST_SchemeColorVal_NameTable("accent5", 0x004BACC6), new _ST_SchemeColorVal_NameTable("accent6", 0x00F79646), new _ST_SchemeColorVal_NameTable("hlink", 0x000000FF), new _ST_SchemeColorVal_NameTable("folHlink", 0x00800080), new _ST_SchemeColorVal_NameTable("bg1", _INT32_LOWVALUE), new _ST_SchemeColorVal_NameTable("tx1", _INT32_HIGHVALUE), new _ST_SchemeColorVal_NameTable("bg2", 0x00EEECE1), new _ST_SchemeColorVal_NameTable("tx2", 0x001F497D), new _ST_SchemeColorVal_NameTable("phClr", -2) };

        public static string GetName(Int32 index)
        {

            // Valid positions are 0 to 17; anything else gives null.
            if (index >= 0 && index < ST_SchemeColorVal_NameTable.Length)
            {
                return ST_SchemeColorVal_NameTable[index].name;
            }
            return null;
        }

        /// <summary>
        /// First match wins; the names are unique, so each name has exactly one code.
        /// </summary>
        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_SchemeColorVal_NameTable.Length; i++)
            {
                if (String.Compare(ST_SchemeColorVal_NameTable[i].name, s) == 0)
                {
                    return i;
                }
            }

            return -1;

        }

        /// <summary>
        /// Sentinels marking entries whose colour is substituted at lookup time instead of being
        /// read from the table.
        /// </summary>
        private const int _INT32_LOWVALUE = Int32.MinValue;
        private const int _INT32_HIGHVALUE = Int32.MaxValue;

        /// <summary>
        /// Fixed-colour resolution: dk1 (2) and tx1 (14) yield 0, lt1 (1) and bg1 (13) yield
        /// 0xffffff, any other valid index yields its table value, and an index outside the table
        /// yields -1. No system colour is read here, so the two substituted results carry no alpha
        /// byte.
        /// </summary>
        public static Int32 GetColorFromIndex(Int32 index)
        {
            if (index < 0 || index >= ST_SchemeColorVal_NameTable.Length)
            {
                return -1;
            }

            // The sentinel is replaced only at the positions listed in IsSysColor1Index; the same
            // value at any other position would be returned as is.
            if (ST_SchemeColorVal_NameTable[index].val == _INT32_HIGHVALUE && IsSysColor1Index(index))
            {
                return 0;
            }

            if (ST_SchemeColorVal_NameTable[index].val == _INT32_LOWVALUE && IsSysColor2Index(index))
            {
                return 0xffffff;
            }

            return ST_SchemeColorVal_NameTable[index].val;
        }

        /// <summary>
        /// dk1 and tx1 resolve to the current WindowText system colour, and lt1 and bg1 to the
        /// Window colour, each through Color.ToArgb. ToArgb packs alpha into the top byte, so an
        /// opaque colour comes back negative. Other names return their table value; null or an
        /// unknown name returns -1.
        /// </summary>
        public static Int32 GetColorFromName(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_SchemeColorVal_NameTable.Length; i++)
            {
                if (String.Compare(ST_SchemeColorVal_NameTable[i].name, s) == 0)
                {
                    if (ST_SchemeColorVal_NameTable[i].val == _INT32_HIGHVALUE && IsSysColor1Index(i))
                    {
                        return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText).ToArgb();
                    }

                    if (ST_SchemeColorVal_NameTable[i].val == _INT32_LOWVALUE && IsSysColor2Index(i))
                    {
                        return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window).ToArgb();
                    }

                    return ST_SchemeColorVal_NameTable[i].val;
                }

            }

            return -1;
        }

        /// <summary>
        /// A theme number is a table position minus one, which skips the empty slot. Theme 0 is lt1
        /// (position 1), and theme 3 is dk2 (position 4), returning 0x001F497D. Valid numbers run 0
        /// to 16 and anything else gives -1; sentinel entries resolve to system colours as in
        /// GetColorFromName.
        /// </summary>
        public static Int32 GetColorFromThemeNo(Int32 themeNo)
        {
            if (themeNo < 0 || (themeNo + 1) >= ST_SchemeColorVal_NameTable.Length)
            {
                return -1;
            }

            if (ST_SchemeColorVal_NameTable[themeNo + 1].val == _INT32_HIGHVALUE && IsSysColor1Index(themeNo + 1))
            {
                return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText).ToArgb();
            }

            if (ST_SchemeColorVal_NameTable[themeNo + 1].val == _INT32_LOWVALUE && IsSysColor2Index(themeNo + 1))
            {
                return System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window).ToArgb();
            }

            return ST_SchemeColorVal_NameTable[themeNo + 1].val;
        }

        /// <summary>
        /// Includes the empty slot at position 0, so it is one more than the number of valid theme
        /// numbers.
        /// </summary>
        public static Int32 GetCount()
        {
            return ST_SchemeColorVal_NameTable.Length;
        }

        /// <summary>
        /// Positions at which the MaxValue sentinel is replaced; they must follow the table order,
        /// since inserting an entry earlier in the table would shift them.
        /// </summary>
        private static bool IsSysColor1Index(int index)
        {
            switch (index)
            {
                case 2:     //dk1
                case 14:    //tx1
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Positions at which the MinValue sentinel is replaced; like IsSysColor1Index, they are
        /// tied to the current table order.
        /// </summary>
        private static bool IsSysColor2Index(int index)
        {
            switch (index)
            {
                case 1:     //lt1
                case 13:    //bg1
                    return true;
            }
            return false;
        }
    }


    /// <summary>
    /// Compound line codes; 1 to 5 are named and 0 is the empty placeholder.
    /// </summary>
    internal sealed class ST_CompoundLine
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_CompoundLine_NameTable.Length)
            {
                return ST_CompoundLine_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_CompoundLine_NameTable.Length; i++)
            {
                if (String.Compare(ST_CompoundLine_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            // After the table scan, "none" is accepted as an alias for code 0, so GetIndex("none")
            // returns 0 while GetName(0) returns the empty string, not "none".
            if (String.Compare("none", s) == 0)
            {
                return 0;
            }

            return -1;
        }

        private static String[] ST_CompoundLine_NameTable = new String[6] 
				{ "", "sng", "dbl", "thickThin", "thinThick", "tri" };


    }


    /// <summary>
    /// Abbreviated names; "t" is 1, "ctr" 2 and "b" 3.
    /// </summary>
    internal sealed class ST_TextAnchoringType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_TextAnchoringType_NameTable.Length)
            {
                return ST_TextAnchoringType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_TextAnchoringType_NameTable.Length; i++)
            {
                if (String.Compare(ST_TextAnchoringType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        static String[] ST_TextAnchoringType_NameTable = new String[6] 
				{ "", "t", "ctr", "b", "just", "dist" };

    }


    internal sealed class ST_UnderlineValues
    {

        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_UnderlineValues_NameTable.Length)
            {
                return ST_UnderlineValues_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_UnderlineValues_NameTable.Length; i++)
            {
                if (String.Compare(ST_UnderlineValues_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            // "none" is an alias for code 0 that GetName never returns; GetName(0) gives the empty
            // string.
            if (String.Compare("none", s) == 0)
            {
                return 0;
            }
            return -1;
        }

        static String[] ST_UnderlineValues_NameTable = new String[] { "", "single", "double", "singleAccounting", "doubleAccounting" };

    }

    /// <summary>
    /// Line end types; 0 is the empty placeholder and "arrow" is 5.
    /// </summary>
    internal sealed class ST_LineEndTypes
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_LineEndTypes_NameTable.Length)
            {
                return ST_LineEndTypes_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_LineEndTypes_NameTable.Length; i++)
            {
                if (String.Compare(ST_LineEndTypes_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        static String[] ST_LineEndTypes_NameTable = new String[] { "", "triangle", "stealth", "diamond", "oval", "arrow" };


    }

    internal sealed class ST_LineEndSizes
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_LineEndSizes_NameTable.Length)
            {
                return ST_LineEndSizes_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_LineEndSizes_NameTable.Length; i++)
            {
                if (String.Compare(ST_LineEndSizes_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// No empty slot: sm is 0, med 1 and lg 2, so a zero code is a real size and GetIndex("")
        /// returns -1.
        /// </summary>
        static String[] ST_LineEndSizes_NameTable = new String[] { "sm", "med", "lg" };


    }

    internal sealed class ST_LineCapValues
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_LineCapValues_NameTable.Length)
            {
                return ST_LineCapValues_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_LineCapValues_NameTable.Length; i++)
            {
                if (String.Compare(ST_LineCapValues_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// "flat" is 1, "rnd" 2 and "sq" 3.
        /// </summary>
        static String[] ST_LineCapValues_NameTable = new String[] { "", "flat", "rnd", "sq" };


    }

    internal sealed class ST_PresetLineDashValues
    {

        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_PresetLineDashValues_NameTable.Length)
            {
                return ST_PresetLineDashValues_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_PresetLineDashValues_NameTable.Length; i++)
            {
                if (String.Compare(ST_PresetLineDashValues_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            // "solid" is an alias for code 0, found only after the scan fails; GetName(0) still
            // returns the empty string.
            if (String.Compare("solid", s) == 0)
            {
                return 0;
            }

            return -1;
        }

        static String[] ST_PresetLineDashValues_NameTable = new String[8] 
			{ "", "sysDot", "sysDash", "dash", "dashDot", "lgDash", "lgDashDot", "lgDashDotDot" };


    }

    internal sealed class ST_TextAlignType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_TextAlignType_NameTable.Length)
            {
                return ST_TextAlignType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_TextAlignType_NameTable.Length; i++)
            {
                if (String.Compare(ST_TextAlignType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// After the empty slot, the names run in alphabetical order, so "l" is 5 and "r" is 6.
        /// </summary>
        private static String[] ST_TextAlignType_NameTable = new String[8] 
			{ "", "ctr", "dist", "just", "justLow", "l", "r", "thaiDist" };
    }

    internal sealed class ST_TextVerticalType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_TextVerticalType_NameTable.Length)
            {
                return ST_TextVerticalType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_TextVerticalType_NameTable.Length; i++)
            {
                if (String.Compare(ST_TextVerticalType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// Eight entries with the empty slot first; "horz" is 2 and "vert" is 4.
        /// </summary>
        private static String[] ST_TextVerticalType_NameTable = new String[8] 
				{ "", "eaVert", "horz", "mongolianVert", "vert", "vert270", "wordArtVert", "wordArtVertRtl" };


    }



    /// <summary>
    /// No empty slot: "none" is a real entry at 0, so unlike the tables with a "none" alias,
    /// GetName(0) returns "none".
    /// </summary>
    internal sealed class ST_DataValidationType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_DataValidationType_NameTable.Length)
            {
                return ST_DataValidationType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_DataValidationType_NameTable.Length; i++)
            {
                if (String.Compare(ST_DataValidationType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }


        private static String[] ST_DataValidationType_NameTable = new String[8]
			{ "none", "whole", "decimal", "list", "date", "time", "textLength", "custom" };

    }

    internal sealed class ST_DataValidationOperatorType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_DataValidationOperatorType_NameTable.Length)
            {
                return ST_DataValidationOperatorType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_DataValidationOperatorType_NameTable.Length; i++)
            {
                if (String.Compare(ST_DataValidationOperatorType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// No empty slot; "between" is code 0. These codes differ from the conditional-formatting
        /// operator codes for the same names, for example "equal" is 2 here and 5 there.
        /// </summary>
        private static String[] ST_DataValidationOperatorType_NameTable = new String[8] 
			{ "between", "notBetween", "equal", "notEqual", "greaterThan", "lessThan", "greaterThanOrEqual", "lessThanOrEqual" };

    }

    internal sealed class ST_ConditionalFormattingOperatorType
    {

        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_ConditionalFormattingOperatorType_NameTable.Length)
            {
                return ST_ConditionalFormattingOperatorType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_ConditionalFormattingOperatorType_NameTable.Length; i++)
            {
                if (String.Compare(ST_ConditionalFormattingOperatorType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }


        /// <summary>
        /// 13 entries with the empty slot first and the operator names after it in alphabetical
        /// order, so "notEqual" is 12.
        /// </summary>
        private static String[] ST_ConditionalFormattingOperatorType_NameTable = new String[13] 
			{ "", "beginsWith", "between", "containsText", "endsWith", "equal", "greaterThan", "greaterThanOrEqual", "lessThan", "lessThanOrEqual", "notBetween", "notContains", "notEqual" };

    }


    internal sealed class ST_CfType
    {
        public static string GetName(Int32 index)
        {
            if (index >= 0 && index < ST_CfType_NameTable.Length)
            {
                return ST_CfType_NameTable[index];
            }
            return null;
        }

        public static Int32 GetIndex(string s)
        {
            if (s == null)
            {
                return -1;
            }

            for (var i = 0; i < ST_CfType_NameTable.Length; i++)
            {
                if (String.Compare(ST_CfType_NameTable[i], s) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 20 entries; "cellIs" is 1 and "uniqueValues" is 19.
        /// </summary>
        private static String[] ST_CfType_NameTable = new String[20] 
			{ "", "cellIs", "expression", "aboveAverage", "beginsWith", "colorScale", "compareColumns", "containsBlanks", "containsErrors", "containsText", "dataBar", "duplicateValues", "endsWith", "iconSet", "notContainsBlanks", "notContainsErrors", "notContainsText", "timePeriod", "top10", "uniqueValues" };


    }

    /// <summary>
    /// Mutable bag of shape settings with no behaviour; every field keeps its default of 0, false,
    /// null or an empty Rectangle until a caller sets it.
    /// </summary>
    public class SHAPEDATA
    {
        public Int32 shapeType;
        public Int32 angle;
        public Int32 yellowPoint1;
        public Int32 yellowPoint2;
        public Int32 lineDash;
        public Int32 lineStyle;
        public Int32 lineWidth;
        public Int32 lineColor;
        public Int32 lineCap;
        public Int32 arrowStyleS;
        public Int32 arrowSizeS;
        public Int32 arrowStyleE;
        public Int32 arrowSizeE;

        public bool isNoFill;
        public bool isHalfCls;
        public Int32 fillColor;
        public Int32 foreColor;
        public Int32 backColor;
        public Int32 fillEffect;
        public Int32 textureNo;
        public Int32 patternNo;
        public string fileName;
        public Int32 colorType;
        public Int32 fixedType;
        public Int32 gradation;
        public Int32 variation;
        public bool isTextBox;

        public System.Drawing.Rectangle textMargin;

        public bool isImage;
        public byte[] image;
        public bool bMetafile;

        public bool flipH;
        public bool flipV;
        public Int32 drawType;

        public bool fPrintsWithSheet;
        public String name;
    }

    /// <summary>
    /// Eight integer coordinates for the start and end of a shape; no check or relationship between
    /// them is enforced here.
    /// </summary>
    public class SHAPEPOSITION
    {
        public Int32 sx;
        public Int32 sxh;
        public Int32 sy;
        public Int32 syv;
        public Int32 ex;
        public Int32 exh;
        public Int32 ey;
        public Int32 eyv;
    }

    /// <summary>
    /// Text-box layout values; col is an array reference that starts null and must be allocated by
    /// whoever fills it.
    /// </summary>
    public class TEXTBOXINFO
    {
        public Int16 alcV;
        public Int16 alcH;
        public Int16 rot;
        public Int32 row;
        public Int32[] col;
    }

    /// <summary>
    /// Text-box content and font settings held as plain public fields.
    /// </summary>
    public class TEXTBOXDATA
    {
        public String text;
        public String fontName;
        public double fontPoint;
        public Int32 fontColor;
        public Int32 fontStyle;
        public Int32 fontULine;
    }

    /// <summary>
    /// Keeps an IList&lt;T&gt; in ascending order as defined by ChildCompare. It holds no list
    /// itself, so every call is given the list to work on. ChildCompare returns 0 in this class,
    /// which makes all items compare equal, so a subclass must override it before searching or
    /// sorted insertion orders anything.
    /// </summary>
    internal class SortArray<T> : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so the disposal body runs at most once.
        /// </summary>
        protected bool disposed;


        public SortArray()
        {
        }

        /// <summary>
        /// Standard dispose pattern; apart from the flag there is nothing to release at this level.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Override point for subclasses; the flag turns repeated calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {

                this.disposed = true;
            }
        }


        /// <summary>
        /// Requires items to be sorted ascending by ChildCompare, where a negative result means the
        /// list item sorts before child. It narrows a half-open window [leftPos, rightPos) until
        /// the midpoint equals leftPos, then acts according to searchMode. Find returns a matching
        /// index or -1, and FindOfStartPos returns the first item of a run of equal items.
        /// FindOfNext returns the first index whose item sorts after child, or -1 when none does;
        /// an empty list gives -1 in every mode.
        /// </summary>
        internal int BinarySearch(T child, SearchMode searchMode, IList<T> items)
        {
            int itemCount;

            itemCount = items.Count;

            if (itemCount <= 0)
            {
                return -1;
            }

            bool matched = false;
            int rightPos = items.Count;
            int leftPos = 0;
            int cntPos = (rightPos + leftPos) / 2;
            int cpResult;

            // The loop stops when the window is one item wide. With items 10, 20, 30 and child 25:
            // midpoint 1 (20 < 25) moves leftPos to 1, midpoint 2 (30 > 25) moves rightPos to 2,
            // and the next midpoint, 1, equals leftPos.
            while (cntPos != leftPos)
            {
                cpResult = this.ChildCompare((T)items[cntPos], child);

                if (cpResult == 0)
                {
                    matched = true;
                    break;
                }

                if (cpResult < 0)
                {
                    leftPos = cntPos;
                }
                else
                {
                    rightPos = cntPos;
                }
                cntPos = (rightPos + leftPos) / 2;
            }


            // Catches a match at index 0, the only position the narrowing can stop on without
            // having compared it; with a one-item list the loop never runs, so this is the only
            // comparison made.
            if (!matched)
            {
                if (this.ChildCompare((T)items[cntPos], child) == 0)
                {
                    matched = true;
                }
            }


            switch (searchMode)
            {
                case SearchMode.Find:
                    {
                        return (matched ? cntPos : -1);
                    }

                // The search may land anywhere inside a run of equal items, so this walks left to
                // the first of them. With no match it falls through to FindOfNext and returns an
                // insertion point instead of -1.
                case SearchMode.FindOfStartPos:
                    {
                        if (matched)
                        {
                            int startPos;
                            startPos = cntPos;
                            cntPos--;

                            for (; cntPos >= 0; cntPos--)
                            {
                                if (this.ChildCompare((T)items[cntPos], child) != 0)
                                {
                                    break;
                                }
                                startPos = cntPos;
                            }

                            return startPos;
                        }
                    }
                    goto case SearchMode.FindOfNext;

                // Walks forward past every item that sorts at or before child, so inserting there
                // keeps equal items in arrival order. In the 10, 20, 30 example with child 25,
                // position 1 holds 20 (<= 25), the walk stops at 2 and returns 2. For child 40 the
                // walk runs off the end and returns -1. The default label sends any other
                // SearchMode value here too.
                case SearchMode.FindOfNext:
                default:
                    {
                        while (cntPos < itemCount && (this.ChildCompare((T)items[cntPos], child) <= 0))
                        {
                            cntPos++;
                        }

                        return (cntPos < itemCount ? cntPos : -1);
                    }
            }//SWITCH
        }

      


        /// <summary>
        /// Ordering hook for subclasses; BinarySearch reads a negative result as item1 sorting
        /// before item2 and 0 as equal.
        /// </summary>
        internal virtual int ChildCompare(T item1, T item2)
        {
            return 0;
        }


        /// <summary>
        /// A negative or past-the-end position appends and returns the new Count, one more than the
        /// appended item's index. Any other position inserts there and returns that position, so
        /// the return value is an index only in the insert case.
        /// </summary>
        internal virtual int AddChild(T child, int insertPosition, IList<T> items)
        {
            if (insertPosition < 0)
            {
                items.Add(child);
                return items.Count;
              
            }
            else
            {
                if (insertPosition >= items.Count)
                {
                    items.Add(child);
                    return items.Count;
                   
                }
                else
                {
                    items.Insert(insertPosition, child);
                    return insertPosition;
                }
            }
        }


        /// <summary>
        /// Pairs FindOfNext with AddChild: a -1 from the search means no later item exists, which
        /// AddChild turns into an append. With items 10, 20, 20, 30 and child 20, the search
        /// returns 3 and the new item lands after both existing 20s.
        /// </summary>
        internal virtual int SortedAddChild(T child, IList<T> items)
        {
            int insertPosition;
            insertPosition = this.BinarySearch(child, SearchMode.FindOfNext, items);
            return this.AddChild(child, insertPosition, items);
        }

    }   


    /// <summary>
    /// Splits a part name into a directory prefix ending in a slash and a final name, and keeps
    /// fileName equal to path plus name. The one exception is a ReNewFileName call with an empty
    /// name, which clears path and name but leaves fileName.
    /// </summary>
    internal class InternalFileName
    {
        /// <summary>
        /// Internal so callers can read the full name directly; assigning it without calling
        /// SplitPath leaves path and name stale.
        /// </summary>
        internal string fileName = "";
        string path = "";
        string name = "";

        public InternalFileName()
        {
        }

        public InternalFileName(string fullName)
        {
            SetFullName(fullName);
        }

        internal void SetFullName(string fullName)
        {
            fileName = fullName;
            SplitPath();
        }

        /// <summary>
        /// For "xl/worksheets/sheet1.xml", Path.GetFileName gives "sheet1.xml", and path becomes
        /// everything before it, "xl/worksheets/". A name with no directory leaves path empty, and
        /// null or empty input clears both parts.
        /// </summary>
        internal void SplitPath()
        {
            if (String.IsNullOrEmpty(fileName))
            {
                path = "";
                name = "";
                return;
            }

            name = System.IO.Path.GetFileName(fileName);

            // LastIndexOf takes the occurrence at the end, so the same text appearing earlier
            // inside the directory part is not picked.
            path = fileName.Substring(0, fileName.LastIndexOf(name));
        }

        /// <summary>
        /// Inserts a _rels folder beside the part: "xl/worksheets/sheet1.xml" gives
        /// "xl/worksheets/_rels/sheet1.xml.rels", and an empty path gives "_rels/" followed by the
        /// name and ".rels".
        /// </summary>
        internal string GetRelationsipsFileName()
        {
            return String.Format("{0}_rels/{1}.rels", path, name);
        }

        /// <summary>
        /// Resolves newName against the current path and stores the result by changing path, name
        /// and fileName, so each call resolves against what the previous call left. With path
        /// "xl/", a plain relative name "worksheets/sheet1.xml" gives "xl/worksheets/sheet1.xml".
        /// An empty newName returns null.
        /// </summary>
        internal string ReNewFileName(string newName)
        {
            if (String.IsNullOrEmpty(newName))
            {
                path = "";
                name = "";
                return null;
            }

            // GetDirectoryName gives an empty string when newName has no directory; appending a
            // slash turns that into "/", which is reset to empty so no stray slash is added.
            string addPath = System.IO.Path.GetDirectoryName(newName) + '/';
            if (addPath == "/")
            {
                addPath = "";
            }
            string addName = System.IO.Path.GetFileName(newName);

            //ディレクトリを上がって行く場合
            if (String.Compare(newName, 0, "../", 0, 3) == 0)
            {
                // Only one leading "../" is handled here: the loop removes one directory level and
                // the first three characters of the directory part are dropped. For path
                // "xl/drawings/" and newName "../media/image1.png", the scan finds the slash after
                // "xl". The path becomes "xl/" plus the directory part without its first three
                // characters, and the name becomes image1.png.
                int len = path.Length;

                // A path of one character or none has no parent to climb to, so the call returns
                // null and leaves every field unchanged.
                if (len <= 1)
                {
                    return null;
                }

                char[] pathC = path.ToCharArray();

                // Starts at len - 2 to skip the trailing slash, and index 0 is never tested. If no
                // earlier slash is found (path "xl/"), path stays as it was, the directory part of
                // newName is not applied, and only the name is replaced.
                for (int i = len - 2; i > 0; i--)
                {
                    if (pathC[i] == '/')
                    {
                        path = path.Substring(0, i + 1) + addPath.Substring(3);
                        break;
                    }
                }

                name = addName;
                fileName = path + name;

                return fileName;
            }

            // In the non-parent case the directory part is appended as is, so each such call nests
            // one level deeper than the last.
            path += addPath;
            name = addName;
            fileName = path + name;
            return fileName;
        }
    }

}//namespace
