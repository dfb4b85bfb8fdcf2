/*
 * Turns a cell's text or number into the string shown for a number format code. FormatString takes
 * the given code or the built-in one for numFmtId. Split cuts that code into at most four
 * sections, and Parse turns each section into tokens, with Bracket handling the [...] parts.
 * Choose picks the section by condition or sign, and its tokens go to Number for digits, fractions
 * and exponents, or to Date for serial dates and times. Text goes through the text section, and
 * every result starts with one lead character marking number or text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using JalvoRia.Xlsx;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// セルの値を表示形式 (ECMA-376 Part 1, 18.8.30 numFmt) で表示文字列にする
    /// </summary>
    internal static class Format
    {
        /// <summary>
        /// Colour names accepted in brackets such as [Red]; the index plus 8 is the default palette
        /// entry used, so black is entry 8.
        /// </summary>
        private static readonly string[] colorNames = { "black", "white", "red", "green", "blue", "yellow", "magenta", "cyan" };
        /// <summary>
        /// Era starts as yyyymmdd numbers, compared in Date against year * 10000 + month * 100 +
        /// day.
        /// </summary>
        private static readonly int[] eraStart = { 18680908, 19120730, 19261225, 19890108, 20190501 };   // 明治 大正 昭和 平成 令和
        /// <summary>
        /// Two characters per era, read at era * 2 in Date.
        /// </summary>
        private static readonly string eraNames = "明治大正昭和平成令和";

        /// <summary>
        /// a piece of a section: kind '0' '#' '?' '.' ',' '%' '/' '@'; 'E' exponent (s = "E+"); 'G' General;
        /// 'D' date part (s = "yyyy", "mm", ...); 'T' elapsed time ([h] → "h"); 'A' AM/PM; 'L' literal s; 'S' consumed
        /// </summary>
        private class Token
        {
            public char kind;
            public string s;
            public Token(char kind, string s) { this.kind = kind; this.s = s; }
        }

        /// <summary>
        /// One ';'-separated part of a format code: its tokens plus the colour, condition and flags
        /// set while parsing it.
        /// </summary>
        private class Section
        {
            public List<Token> tokens = new List<Token>();
            /// <summary>
            /// -1 means no colour was named; otherwise a COLORREF from the default palette.
            /// </summary>
            public int color = -1;
            public string op;           // condition ("<", ">=", ...), null when none
            public double limit;
            /// <summary>
            /// Set by any date, elapsed-time or AM/PM token; such a section is rendered by Date
            /// instead of Number.
            /// </summary>
            public bool isDate;
            /// <summary>
            /// Set by an '@' placeholder, which makes the section the text section.
            /// </summary>
            public bool isText;
        }

        /// <summary>
        /// Renders a cell value by its number format.
        /// </summary>
        /// <param name="text">cell text; a leading "\x0001" marks a number, whose value is value</param>
        /// <param name="value">the number</param>
        /// <param name="format">format code</param>
        /// <param name="formatNo">numFmtId; a built-in number is read from CT_numFmt</param>
        /// <param name="color">COLORREF (Tools.RGB, as GetFont gives) of the section's [Red] / [ColorN] (default palette index N + 7); -1 when it names none</param>
        /// <param name="isDateTime">true when the number was shown as a date or time</param>
        /// <param name="formatMode">true: format wins over formatNo; false: the built-in format of formatNo wins</param>
        /// <returns>the shown text after one lead character ("\x0001" number, "\x02" text) that the caller strips</returns>
        internal static string FormatString(string text, double value, string format, int formatNo, ref int color, ref bool isDateTime, bool formatMode)
        {
            string code = format;
            // With formatMode false the built-in code for formatNo replaces format; with
            // formatMode true a built-in is used only when format is empty; an unknown built-in
            // leaves the given code as it is.
            if ((formatMode == false || string.IsNullOrEmpty(code)) && formatNo > 0)
            {
                string builtin = CT_numFmt.GetBuiltinNumFmt(formatNo);
                if (string.IsNullOrEmpty(builtin) == false) { code = builtin; }
            }
            if (string.IsNullOrEmpty(code)) { code = "General"; }

            List<Section> sections = new List<Section>();
            foreach (string part in Split(code)) { sections.Add(Parse(part)); }
            Section textSection = null;
            // A fourth section, or a last section holding '@', is the text section; it is removed
            // so only number sections stay, e.g. "0;-0;0;@" leaves three.
            if (sections.Count == 4 || sections[sections.Count - 1].isText)
            {
                textSection = sections[sections.Count - 1];
                sections.RemoveAt(sections.Count - 1);
            }

            isDateTime = false;
            // Anything without the \x0001 lead is text: with no text section it is returned
            // unchanged, otherwise each '@' token is replaced by the text and other tokens print
            // their literal or kind character.
            if (string.IsNullOrEmpty(text) || text[0] != '\x0001')
            {
                if (textSection == null) { return "\x02" + text; }
                color = textSection.color;
                StringBuilder sb = new StringBuilder("\x02");
                foreach (Token tk in textSection.tokens) { sb.Append(tk.kind == '@' ? text : tk.s ?? tk.kind.ToString()); }
                return sb.ToString();
            }

            // A code made only of a text section leaves no number section, so numbers fall back to
            // General; e.g. "@" shows 12 as "12".
            if (sections.Count == 0) { sections.Add(Parse("General")); }
            // Starts true; Choose clears it when the chosen section shows negatives without their
            // minus.
            bool sign = true;
            Section section = Choose(sections, value, ref sign);
            color = section.color;
            isDateTime = section.isDate;
            return "\x0001" + (section.isDate ? Date(section.tokens, value) : Number(section.tokens, value, sign));
        }

        /// <summary>splits a format code into at most 4 sections at ';' outside quotes and brackets</summary>
        private static List<string> Split(string code)
        {
            // quote tracks "..." so a ';' inside a literal is kept; \, _ and * skip the next
            // character; at most three cuts are made, so "0;-0;0;@;x" gives "@;x" as its fourth
            // part.
            List<string> parts = new List<string>();
            int start = 0;
            bool quote = false, bracket = false;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                if (c == '"') { quote = !quote; }
                else if (quote) { continue; }
                else if (c == '\\' || c == '_' || c == '*') { i++; }
                else if (c == '[') { bracket = true; }
                else if (c == ']') { bracket = false; }
                else if (c == ';' && bracket == false && parts.Count < 3)
                {
                    parts.Add(code.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(code.Substring(start));
            return parts;
        }

        private static Section Parse(string code)
        {
            Section sec = new Section();
            List<Token> t = sec.tokens;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                char next = i + 1 < code.Length ? code[i + 1] : '\0';
                char low = char.ToLowerInvariant(c);
                // end is the last index this token consumes; the loop goes on from end + 1.
                int end = i;
                if (c == '"' || c == '[')
                {
                    // An unclosed quote or bracket runs to the end of the code.
                    end = code.IndexOf(c == '"' ? '"' : ']', i + 1);
                    if (end < 0) { end = code.Length; }
                    if (c == '"') { t.Add(new Token('L', code.Substring(i + 1, end - i - 1))); }
                    else { Bracket(sec, code.Substring(i + 1, end - i - 1)); }
                }
                else if (c == '\\' || c == '_')     // \x: x itself, _x: a space as wide as x
                {
                    // A trailing \ or _ with nothing after it adds no token.
                    if (next != '\0') { t.Add(new Token('L', c == '_' ? " " : next.ToString())); }
                    end++;
                }
                else if (c == '*') { end++; }       // *x: fill to the column width, which is not known here
                else if (c == '/' && next >= '1' && next <= '9')    // fixed denominator "?/16"
                {
                    // The slash is followed by a literal holding the denominator digits, e.g.
                    // "/16" gives '/' and then L "16", which Number reads as a fixed denominator.
                    t.Add(new Token('/', null));
                    end++;
                    while (end + 1 < code.Length && char.IsDigit(code[end + 1])) { end++; }
                    t.Add(new Token('L', code.Substring(i + 1, end - i)));
                }
                else if ("0#?.,%/@".IndexOf(c) >= 0)
                {
                    t.Add(new Token(c, null));
                    sec.isText |= c == '@';
                }
                else if (low == 'e' && (next == '+' || next == '-'))
                {
                    // E+ or E- becomes one token; an 'e' with no sign after it falls to the date
                    // branch below as the year of an era.
                    t.Add(new Token('E', code.Substring(i, 2)));
                    end++;
                }
                else if (string.Compare(code, i, "General", 0, 7, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    t.Add(new Token('G', code.Substring(i, 7)));
                    end += 6;
                }
                else if (string.Compare(code, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0 ||
                         string.Compare(code, i, "A/P", 0, 3, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // next == '/' means A/P (three characters, end += 2); otherwise it is AM/PM
                    // (five characters, end += 4).
                    end += next == '/' ? 2 : 4;
                    t.Add(new Token('A', code.Substring(i, end - i + 1)));
                    sec.isDate = true;
                }
                else if ("ymdhsge".IndexOf(low) >= 0)
                {
                    // A run of one letter forms a single token whatever its case, e.g. "yyyy" or
                    // "mmm".
                    while (end + 1 < code.Length && char.ToLowerInvariant(code[end + 1]) == low) { end++; }
                    t.Add(new Token('D', code.Substring(i, end - i + 1)));
                    sec.isDate = true;
                }
                else { t.Add(new Token('L', c.ToString())); }
                i = end;
            }
            return sec;
        }

        /// <summary>[&gt;=100] condition, [Red] / [Color10] colour, [$€-407] currency, [h] [mm] [ss] elapsed time</summary>
        private static void Bracket(Section sec, string s)
        {
            string low = s.ToLowerInvariant();
            int n;
            if (low.Length == 0) { return; }
            if ("<>=".IndexOf(low[0]) >= 0)
            {
                // A second character from < > = makes a two-character operator such as "<=" or
                // "<>"; the rest is the limit, and a limit that does not parse leaves 0.
                n = low.Length > 1 && "<>=".IndexOf(low[1]) >= 0 ? 2 : 1;
                sec.op = low.Substring(0, n);
                double.TryParse(low.Substring(n), NumberStyles.Float, CultureInfo.InvariantCulture, out sec.limit);
            }
            else if (low[0] == '$')
            {
                // The literal is the text between '$' and the first '-', or to the end when there
                // is none; it is cut from s, so its case is kept.
                n = s.IndexOf('-');
                sec.tokens.Add(new Token('L', s.Substring(1, (n < 0 ? s.Length : n) - 1)));
            }
            else if (Array.IndexOf(colorNames, low) >= 0) { sec.color = (int)Tools.GetDefaultPaletteRGB(Array.IndexOf(colorNames, low) + 8); }
            else if (low.StartsWith("color") && int.TryParse(low.Substring(5), out n) && n >= 1 && n <= 56)
            {
                sec.color = (int)Tools.GetDefaultPaletteRGB(n + 7);    // [ColorN] is palette index N + 7
            }
            else if ("hms".IndexOf(low[0]) >= 0 && low.Trim(low[0]).Length == 0)
            {
                sec.tokens.Add(new Token('T', low));
                sec.isDate = true;
            }
        }

        /// <summary>picks the section for value; sign is false when the section shows negatives without their '-'</summary>
        private static Section Choose(List<Section> sections, double value, ref bool sign)
        {
            // When any section has a condition, sections are tried in order and the first whose
            // condition holds, or that has none, wins; if none matches, the last is used.
            if (sections.Exists(s => s.op != null))
            {
                for (int i = 0; i < sections.Count; i++)
                {
                    Section s = sections[i];
                    if (s.op == null || Holds(s.op, value, s.limit))
                    {
                        // The minus is dropped only for the second section when its operator
                        // starts with '<' and its limit is at most 0, so "[>=0]0;[<0]0" shows -5
                        // as "5".
                        sign = !(i == 1 && s.op != null && s.op[0] == '<' && s.limit <= 0);
                        return s;
                    }
                }
                return sections[sections.Count - 1];
            }
            // Without conditions, negatives take the second section without their '-', zero takes
            // the third, and all else the first; "0;(0)" shows -3 as "(3)", while a single section
            // keeps the minus.
            if (value < 0 && sections.Count > 1) { sign = false; return sections[1]; }
            if (value == 0 && sections.Count > 2) { return sections[2]; }
            return sections[0];
        }

        private static bool Holds(string op, double v, double limit)
        {
            switch (op)
            {
                case "<": return v < limit;
                case "<=": case "=<": return v <= limit;
                case ">": return v > limit;
                case ">=": case "=>": return v >= limit;
                case "=": return v == limit;
                case "<>": return v != limit;
            }
            // Any other operator, such as "==" or "><", never matches.
            return false;
        }

        private static bool IsDigit(Token tk)
        {
            return tk.kind == '0' || tk.kind == '#' || tk.kind == '?';
        }

        /// <summary>digits, decimals, thousands separators and scaling, %, exponent, fractions</summary>
        private static string Number(List<Token> t, double value, bool sign)
        {
            // Works on the absolute value; the minus is added at the end.
            double v = Math.Abs(value);
            int dot = -1, exp = -1, slash = -1;
            bool group = false, digitSeen = false;
            // First pass: records the first '.', 'E' and '/', multiplies by 100 for each '%', and
            // sorts out what each comma does.
            for (int k = 0; k < t.Count; k++)
            {
                char c = t[k].kind;
                if (c == '%') { v *= 100; }
                else if (c == '.' && dot < 0 && exp < 0) { dot = k; }
                else if (c == 'E' && exp < 0) { exp = k; }
                else if (c == '/' && slash < 0 && k > 0 && IsDigit(t[k - 1])) { slash = k; }
                else if (c == ',')
                {
                    int n = k;
                    while (n < t.Count && t[n].kind == ',') { n++; }
                    // A comma with digit placeholders on both sides before any '.' or exponent
                    // turns on thousands grouping. A comma after a digit, another used comma or
                    // '.' instead divides by 1000, so "0," shows 12345 as "12". Used commas become
                    // 'S' and print nothing.
                    if (digitSeen && n < t.Count && IsDigit(t[n]) && dot < 0 && exp < 0) { group = true; t[k].kind = 'S'; }
                    else if (k > 0 && (IsDigit(t[k - 1]) || t[k - 1].kind == 'S' || t[k - 1].kind == '.')) { v /= 1000; t[k].kind = 'S'; }
                }
                digitSeen |= IsDigit(t[k]);
            }

            // placeholder groups: 0 integer, 1 decimals or numerator, 2 exponent or denominator
            int b1 = dot >= 0 ? dot : exp >= 0 ? exp : t.Count, b2 = exp >= 0 ? exp : t.Count;
            if (slash >= 0)
            {
                // For a fraction, group 0 is the placeholders before the numerator's run, group 1
                // that run, and group 2 everything after '/'; for "# ?/?" these are '#', the first
                // '?' and the last '?'.
                b1 = b2 = slash;
                while (b1 > 0 && IsDigit(t[b1 - 1])) { b1--; }
            }
            int[] n3 = new int[3];
            bool hash = false;
            for (int k = 0; k < t.Count; k++)
            {
                if (IsDigit(t[k])) { n3[k < b1 ? 0 : k < b2 ? 1 : 2]++; }
                // hash marks a '#' among the integer placeholders, which makes the exponent step
                // in multiples of the integer digit count below.
                hash |= k < b1 && t[k].kind == '#';
            }

            string[] digits = new string[3];
            bool blank = false, fixedDen = false;
            int e = 0;
            if (slash >= 0)
            {
                // The whole part is split off only when there are integer placeholders; without
                // them "?/?" shows 1.5 as "3/2".
                double w = n3[0] > 0 ? Math.Floor(v) : 0, f = v - w;
                long num, den = 1;
                // A digit literal right after '/' makes the denominator fixed.
                fixedDen = slash + 1 < t.Count && t[slash + 1].kind == 'L' && char.IsDigit(t[slash + 1].s[0]);
                if (fixedDen)
                {
                    den = long.Parse(t[slash + 1].s, CultureInfo.InvariantCulture);
                    // e.g. "# ?/16" on 2.3 takes 2 as the whole part and round(0.3 * 16) = 5 as
                    // the numerator, shown as "2 5/16".
                    num = (long)Math.Round(f * den, MidpointRounding.AwayFromZero);
                }
                else
                {
                    num = (long)Math.Round(f, MidpointRounding.AwayFromZero);
                    // Otherwise each denominator from 2 to the largest with as many digits as the
                    // denominator placeholders, 1 to 4, is tried; the closest wins, and the 1e-12
                    // margin keeps the smallest of equally close ones, so "?/?" tries 2 to 9.
                    int max = (int)Math.Pow(10, Math.Min(Math.Max(n3[2], 1), 4)) - 1;
                    for (int d = 2; d <= max; d++)
                    {
                        long nn = (long)Math.Round(f * d, MidpointRounding.AwayFromZero);
                        if (Math.Abs(f - (double)nn / d) < Math.Abs(f - (double)num / den) - 1e-12) { num = nn; den = d; }
                    }
                }
                // A numerator that rounds up to the denominator carries into the whole part: "#
                // ?/8" on 2.99 becomes 3, and the fraction prints as spaces.
                if (n3[0] > 0 && num == den) { w++; num = 0; }
                blank = n3[0] > 0 && num == 0;          // a whole number: the fraction turns to spaces
                // A zero whole part prints nothing, unless the fraction is blank, when it shows
                // "0".
                digits[0] = w == 0 ? (blank ? "0" : "") : Fixed(w, 0);
                digits[1] = num.ToString(CultureInfo.InvariantCulture);
                digits[2] = den.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                int n0 = Math.Max(n3[0], 1);
                // e starts as the value's power of ten. Plain scientific form shifts it so that
                // all n0 integer places are filled. With '#' and several integer places, e is
                // rounded down to a multiple of n0, so "##0.0E+0" shows 12345 as "12.3E+3".
                if (exp >= 0 && v != 0)
                {
                    e = (int)Math.Floor(Math.Log10(v));
                    e = hash && n0 > 1 ? (int)Math.Floor((double)e / n0) * n0 : e - n0 + 1;
                }
                string s = Fixed(v / Math.Pow(10, e), n3[1]);
                if (exp >= 0 && v != 0 && s.Split('.')[0].Length > n0)    // 9.99 → 10.0: carry into the exponent
                {
                    e += hash && n0 > 1 ? n0 : 1;
                    s = Fixed(v / Math.Pow(10, e), n3[1]);
                }
                string[] ip = s.Split('.');
                // Leading zeros are dropped, so an empty integer part prints nothing for '#' and 0
                // for '0': "#.00" shows 0.5 as ".50".
                digits[0] = ip[0].TrimStart('0');
                digits[1] = ip.Length > 1 ? ip[1] : "";
                // Only the size of e is kept; its sign is written at the E token.
                digits[2] = e == 0 ? "" : Math.Abs(e).ToString(CultureInfo.InvariantCulture);
            }

            StringBuilder sb = new StringBuilder();
            int[] index = new int[3];
            for (int k = 0; k < t.Count; k++)
            {
                Token tk = t[k];
                int g = k < b1 ? 0 : k < b2 ? 1 : 2;
                // Decimal and denominator digits fill from the left; integer, numerator and
                // exponent digits fill from the right.
                if (IsDigit(tk))
                {
                    if (blank && g > 0) { sb.Append(' '); }
                    else if (g == 1 && slash < 0 || g == 2 && slash >= 0) { Left(sb, digits[g], index[g]++, tk.kind, g == 1); }
                    else { Right(sb, digits[g], n3[g], index[g]++, tk.kind, group && g == 0); }
                }
                else if (k == slash) { sb.Append(blank ? ' ' : '/'); }
                else if (k == exp) { sb.Append(tk.s[0]).Append(e < 0 ? "-" : tk.s[1] == '+' ? "+" : ""); }
                else if (tk.kind == 'L') { sb.Append(blank && fixedDen && k == slash + 1 ? new string(' ', tk.s.Length) : tk.s); }
                else if (tk.kind == 'G' || tk.kind == '@') { sb.Append(General(v)); }
                else if (tk.kind != 'S') { sb.Append(tk.s ?? tk.kind.ToString()); }
            }

            // With placeholders, a value that rounds to all zeros shows no minus, so "0" on -0.4
            // gives "0"; with none, as with General, any nonzero value counts.
            bool nonZero = n3[0] + n3[1] + n3[2] == 0 ? v != 0 : (digits[0] + digits[1]).Trim('0').Length > 0;
            return (sign && value < 0 && nonZero ? "-" : "") + sb.ToString();
        }

        /// <summary>i-th of n right-aligned placeholders (integer, numerator, exponent); the first takes the extra digits</summary>
        private static void Right(StringBuilder sb, string ds, int n, int i, char ph, bool group)
        {
            // p is this placeholder's place counted from the right; the first placeholder also
            // prints every digit beyond the n places, so "0" shows 1234 in full.
            int p = n - 1 - i;
            if (i == 0)
            {
                for (int q = ds.Length - 1; q > p; q--) { Put(sb, ds[ds.Length - 1 - q], q, group); }
            }
            if (p < ds.Length) { Put(sb, ds[ds.Length - 1 - p], p, group); }
            else if (ph == '0') { Put(sb, '0', p, group); }
            else if (ph == '?') { sb.Append(' '); }
        }

        private static void Put(StringBuilder sb, char c, int p, bool group)
        {
            sb.Append(c);
            // With grouping, a comma follows each digit whose place is a nonzero multiple of 3,
            // giving "1,234,567".
            if (group && p > 0 && p % 3 == 0) { sb.Append(','); }
        }

        /// <summary>j-th left-aligned placeholder (decimals, denominator); '#' and '?' drop trailing decimal zeros</summary>
        private static void Left(StringBuilder sb, string ds, int j, char ph, bool trim)
        {
            // A digit prints for '0', when trimming is off, or while a nonzero digit remains from
            // j on; so "0.##" shows 1.5 as "1.5" and 2 as "2.".
            if (j < ds.Length && (ph == '0' || trim == false || ds.Substring(j).Trim('0').Length > 0)) { sb.Append(ds[j]); }
            else if (ph == '0') { sb.Append('0'); }
            else if (ph == '?') { sb.Append(' '); }
        }

        /// <summary>v rounded half away from zero to dec decimals, at Excel's 15 significant digits</summary>
        private static string Fixed(double v, int dec)
        {
            // Values below 7.9e27 are rounded as decimal; larger ones take the 15-digit mantissa
            // of "E14" padded with zeros up to the exponent, so 1e30 gives 1 followed by 30 zeros.
            if (v < 7.9e27)
            {
                return Math.Round((decimal)v, Math.Min(dec, 28), MidpointRounding.AwayFromZero).ToString("F" + dec, CultureInfo.InvariantCulture);
            }
            string[] me = v.ToString("E14", CultureInfo.InvariantCulture).Split('E');
            return me[0].Replace(".", "").PadRight(int.Parse(me[1], CultureInfo.InvariantCulture) + 1, '0') + (dec > 0 ? "." + new string('0', dec) : "");
        }

        /// <summary>General: as many digits as 11 characters hold, else 1.23457E+11</summary>
        private static string General(double v)
        {
            // m is the mantissa at 6 significant digits without trailing zeros; a carry to 10
            // moves to the next power.
            if (v == 0) { return "0"; }
            int e = (int)Math.Floor(Math.Log10(v));
            string m = Fixed(v / Math.Pow(10, e), 5).TrimEnd('0').TrimEnd('.');
            if (m == "10") { m = "1"; e++; }
            string sci = m + (e < 0 ? "E-" : "E+") + Math.Abs(e).ToString("00", CultureInfo.InvariantCulture);
            // Exponents above 10 always take the scientific form.
            if (e > 10) { return sci; }
            // Otherwise the plain form, rounded to 10 digits after the integer part, is kept
            // unless it has fewer significant digits than the mantissa. So 12345.678 stays plain,
            // but 1.23456e-7 becomes "1.23456E-07".
            string dec = Fixed(v, Math.Max(0, 10 - Math.Max(e + 1, 1)));
            if (dec.IndexOf('.') >= 0) { dec = dec.TrimEnd('0').TrimEnd('.'); }
            int sig = dec.Replace(".", "").TrimStart('0').Length;
            return sig == 0 || sig < m.Replace(".", "").Length ? sci : dec;
        }

        /// <summary>a serial of the 1900 date system (60 = 1900-02-29) by y m d h s AM/PM [h] .0, and g e (Japanese era and its year)</summary>
        private static string Date(List<Token> t, double value)
        {
            // Negative serials and serials of 2958466 or more print as "########".
            if (value < 0 || value >= 2958466) { return "########"; }
            int frac = 0;
            bool ampm = false;
            for (int k = 0; k < t.Count; k++)
            {
                ampm |= t[k].kind == 'A';
                int z = 0;
                // frac is the longest run of '0' after any '.', capped at 3, and is the number of
                // decimals of a second shown; "ss.00" gives 2.
                while (t[k].kind == '.' && k + z + 1 < t.Count && t[k + z + 1].kind == '0') { z++; }
                frac = Math.Max(frac, Math.Min(z, 3));
            }
            double unit = Math.Pow(10, frac);
            // The whole time is rounded once at the shown precision, so with "hh:mm:ss" a time of
            // 23:59:59.6 rolls over to the next day instead of showing 60 seconds.
            double all = Math.Round(value * 86400 * unit, MidpointRounding.AwayFromZero);
            long total = (long)Math.Floor(all / unit), sub = (long)(all - total * unit);
            long days = total / 86400, secs = total % 86400;
            // (days + 6) % 7 maps serial 1 to DayNames[0], Sunday; serial 0 stays as day 0 of
            // month 1 of 1900.
            int year = 1900, month = 1, day = (int)days, dow = (int)((days + 6) % 7);
            // Serial 60 is the leap day of the 1900 system; below it the count starts from the
            // 31st and above it from the 30th, so that day takes up no real calendar day.
            if (days == 60) { month = 2; day = 29; }
            else if (days > 0)
            {
                DateTime d = new DateTime(1899, 12, days < 60 ? 31 : 30).AddDays(days);
                year = d.Year; month = d.Month; day = d.Day;
            }
            int era = eraStart.Length - 1;
            // The era is the last whose start is on or before the date; dates before the first
            // start fall to era 0.
            while (era > 0 && year * 10000 + month * 100 + day < eraStart[era]) { era--; }
            int hour = (int)(secs / 3600), minute = (int)(secs / 60 % 60), second = (int)(secs % 60);

            DateTimeFormatInfo fi = CultureInfo.InvariantCulture.DateTimeFormat;
            StringBuilder sb = new StringBuilder();
            for (int k = 0; k < t.Count; k++)
            {
                Token tk = t[k];
                int len = tk.s == null ? 0 : tk.s.Length;
                string pad = new string('0', Math.Min(len, 2));
                if (tk.kind == 'D')
                {
                    switch (char.ToLowerInvariant(tk.s[0]))
                    {
                        case 'y': sb.Append(len <= 2 ? (year % 100).ToString("00") : year.ToString("0000")); break;
                        case 'm':
                            if (len <= 2 && IsMinute(t, k)) { sb.Append(minute.ToString(pad)); }
                            else if (len <= 2) { sb.Append(month.ToString(pad)); }
                            else { sb.Append(len == 3 ? fi.AbbreviatedMonthNames[month - 1] : len == 5 ? fi.MonthNames[month - 1].Substring(0, 1) : fi.MonthNames[month - 1]); }
                            break;
                        case 'd': sb.Append(len <= 2 ? day.ToString(pad) : len == 3 ? fi.AbbreviatedDayNames[dow] : fi.DayNames[dow]); break;
                        // With AM/PM, (hour + 11) % 12 + 1 maps 0 to 12 and 13 to 1.
                        case 'h': sb.Append((ampm ? (hour + 11) % 12 + 1 : hour).ToString(pad)); break;
                        case 's': sb.Append(second.ToString(pad)); break;
                        // g prints one Latin letter per era, gg the first character of the era
                        // name, and ggg both of its characters.
                        case 'g': sb.Append(len == 1 ? "MTSHR"[era].ToString() : eraNames.Substring(era * 2, len == 2 ? 1 : 2)); break;
                        // The year within the era, counting the start year as 1.
                        case 'e': sb.Append((year - eraStart[era] / 10000 + 1).ToString(pad)); break;
                    }
                }
                else if (tk.kind == 'T') { sb.Append((tk.s[0] == 'h' ? total / 3600 : tk.s[0] == 'm' ? total / 60 : total).ToString(new string('0', len))); }
                else if (tk.kind == 'A') { sb.Append(tk.s.Split('/')[hour < 12 ? 0 : 1]); }
                else if (tk.kind == '.' && frac > 0 && k + 1 < t.Count && t[k + 1].kind == '0')
                {
                    // The rounded fraction of a second replaces the '.' and its run of zeros,
                    // which are skipped.
                    sb.Append('.').Append(sub.ToString(new string('0', frac)));
                    while (k + 1 < t.Count && t[k + 1].kind == '0') { k++; }
                }
                else { sb.Append(tk.s ?? tk.kind.ToString()); }
            }
            return sb.ToString();
        }

        /// <summary>m / mm is minutes right after an hour or right before seconds</summary>
        private static bool IsMinute(List<Token> t, int k)
        {
            // Only the nearest date or elapsed token before is checked: an hour makes this
            // minutes, and anything else stops the search. Then the next such token after is
            // checked for seconds. So "h:mm" and "mm:ss" give minutes, while "yyyy-mm" gives the
            // month.
            for (int b = k - 1; b >= 0; b--)
            {
                if (t[b].kind == 'D' || t[b].kind == 'T')
                {
                    if (char.ToLowerInvariant(t[b].s[0]) == 'h') { return true; }
                    break;
                }
            }
            for (int a = k + 1; a < t.Count; a++)
            {
                if (t[a].kind == 'D' || t[a].kind == 'T') { return char.ToLowerInvariant(t[a].s[0]) == 's'; }
            }
            return false;
        }
    }
}
