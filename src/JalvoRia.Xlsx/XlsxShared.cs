using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace JalvoRia.Xlsx {
    /// <summary>
    ///<para lang="ja">共有パラメータ定義クラス</para>
    ///<para lang="en">Shared parameter definition class</para>
    /// </summary>
    internal static class XlsxShared {

        /// <summary>
        /// <para lang="ja">XLSX出力可能最大改ページ数定義</para>
        /// <para lang="en">Maximum number of page breaks can be output XLSX File format definition</para>
        /// </summary>
        internal const int XLSX_MAX_BREAK = 1024;
        /// <summary>
        /// <para lang="ja">上側の罫線既定値設定</para>
        /// <para lang="en">Upper ruled line default setting</para>
        /// </summary>
        internal const int TX_DEFAULT_TINS = 0x0d;        // Non-Print Top Inside Margin
        /// <summary>
        /// <para lang="ja">下側の罫線既定値設定</para>
        /// <para lang="en">Lower ruled line default setting</para>
        /// </summary>
        internal const int TX_DEFAULT_BINS = 0x0d;        // Non-Print Bottom Inside Margin.
        /// <summary>
        /// <para lang="ja">左側の罫線既定値設定</para>
        /// <para lang="en">Left ruled line default setting</para>
        /// </summary>
        internal const int TX_DEFAULT_LINS = 0x19;        // Non-Print Left Inside Margin.
        /// <summary>
        /// <para lang="ja">右側の罫線既定値設定</para>
        /// <para lang="en">Right ruled line default setting</para>
        /// </summary>
        internal const int TX_DEFAULT_RINS = 0x19;        // Non-Print Right Inside Margin.

        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：ノーマル</para>
        /// <para lang="en">Header / footer setting mode definition: normal</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_MODE_NOMAL = 0;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：奇数ページ/偶数ページ印刷制御</para>
        /// <para lang="en">Header / footer setting mode definition: odd page / even page print control</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_MODE_ODDEVEN = 1;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：先頭ページ別定義</para>
        /// <para lang="en">Header / footer setting mode definition: Definition by first page</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_MODE_FIRSTPAGE = 2;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：印刷制御</para>
        /// <para lang="en">Header / footer setting mode definition: print control</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_MODE_ALL = 3;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：ノーマル</para>
        /// <para lang="en">Header / footer setting mode definition: normal</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_DEF_NOMAL = 0;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：偶数ページ</para>
        /// <para lang="en">Header / footer setting mode definition: even page</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_DEF_EVEN = 1;
        /// <summary>
        /// <para lang="ja">ヘッダー/フッター設定モード定義：先頭ページ</para>
        /// <para lang="en">Header / footer setting mode definition: first page</para>
        /// </summary>
        internal const int DEF_HEADERFOOTER_DEF_FIRST = 2;

        /// <summary>
        /// <para lang="ja">XLSXファイル書き込み可能列数定義</para>
        /// <para lang="en">XLSX file maximum available column definition</para>
        /// </summary>
        internal const int XLSX_MAX_COLUMN = 16383;            // 	XFD
        /// <summary>
        /// <para lang="ja">XLSXファイル書き込み可能行数定義</para>
        /// <para lang="en">XLSX file maximum available row definition</para>
        /// </summary>
        internal const int XLSX_MAX_ROW = 1048575;             //	1048576

        /// <summary>
        /// <para lang="ja">XLSXファイルセル アドレス最大検索対象文字列長定義</para>
        /// <para lang="en">XLSX file cell address maximum search string length definition</para>
        /// </summary>
        internal const int XLSX_MAX_A1STRINGLENGTH = 12;            // Max is '$XFD$1048576'

        /// <summary>
        /// <para lang="ja">最大AllowedWordSpace入力可能文字列長定義</para>
        /// <para lang="en">Maximum AllowedWordSpace Input Available String Length Definition</para>
        /// </summary>
        internal const int XLSX_MAX_AWS_STRLEN = 25;         // Max is '4294967295'   // 2009.06.03

        /// <summary>
        /// <para lang="ja">XLSXファイル出力シート名最大入力可能文字列長定義</para>
        /// <para lang="en">XLSX file maximum input available character string length definition</para>
        /// </summary>
        internal const int XLSX_MAX_SHEETNAME_LEN = 31;         // MaxiSheetName

        /// <summary>
        /// <para lang="ja">int最大値</para>
        /// <para lang="en">int max value</para>
        /// </summary>
        private const int INT32_HIGHVALUE = 2147483647;

        /// <summary>
        /// <para lang="ja">int最小値</para>
        /// <para lang="en">int min value</para>
        /// </summary>
        private const int INT32_LOWVALUE = -2147483648;

        /// <summary>
        ///<para lang="ja">A1形式からXY形式へ変換</para>
        ///<para lang="en">Convert from A1 to XY format</para>
        /// </summary>
        ///<param name="A1String">
        ///<para lang="ja">セル名文字列</para>
        ///<para lang="en">Cell name string</para>
        ///</param>
        ///<param name="sx">
        ///<para lang="ja">変換されたセル名文字列XY座標_X値</para>
        ///<para lang="en">Cell name string XY coordinate _ X value</para>
        ///</param>
        ///<param name="sy">
        ///<para lang="ja">変換されたセル名文字列XY座標_Y値</para>
        ///<para lang="en">Cell name string XY coordinate _ Y value</para>
        ///</param>
        ///<param name="relativFlg">
        ///<para lang="ja">アドレスモードフラグ</para>
        ///<para lang="en">Address mode flag</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">変換結果文字列</para>
        ///<para lang="en">Conversion result string</para>
        ///</returns>
        internal static bool A1toXY(string A1String, ref int sx, ref int sy, ref int relativFlg) {
            if (A1String == null) {
                return false;
            }

            // Bit 2 set means the column is relative and bit 1 set means the row is relative; each
            // '$' clears its bit by XOR. Example: "$B$3" gives relativFlg 0, sx 1, sy 2, while
            // "B3" gives relativFlg 3.
            relativFlg = 3;
            sx = sy = 0;

            bool bColAbs = false, bColAbsPutOrErr = false, bRowOkFlg = false;    // Only error detection.

            char c;
            int p = 0;
            // Callers must pass a non-empty string that is more than a lone "$", because index p
            // is read here and again below before any length check.
            if (A1String[p] == '$') {
                p++;
                relativFlg = relativFlg ^ 2;
                bColAbs = true;
            }


            int lenA1str = A1String.Length;

            c = A1String[p];
            // Any character at or above 'A' is taken as part of the column. A non-letter there,
            // such as '_' or a non-ASCII character, therefore makes the whole address invalid
            // rather than ending the column.
            while (p < lenA1str && (c = A1String[p]) >= 'A') {
                if (c >= 'a' && c <= 'z') {
                    c = (char)(c - 32);
                }

                if (c < 'A' || c > 'Z') {
                    return false;
                }

                // The letters form a bijective base-26 number, with 'A' = 1 up to 'Z' = 26, and
                // the 1 is subtracted later to make it zero-based. Example: "AB" = 1 * 26 + 2 =
                // 28, stored as sx 27.
                c = (char)(c - 64);

                sx = sx * 26;
                sx += c;
                bColAbsPutOrErr = true;
                p++;
            }

            // Letters followed by nothing, or by ':', form a whole-column reference. It returns
            // true with sy = -1; for example, "B" gives sx 1 and sy -1. A NUL after the letters
            // does not count as the end here, so in a NUL-padded buffer a column-only name falls
            // through and fails at the row check.
            if (bColAbsPutOrErr) {
                if (p == lenA1str || A1String[p] == ':') {
                    sx -= 1; sy -= 1;
                    if (sx >= 0 && sx <= XlsxShared.XLSX_MAX_COLUMN) {
                        return true;

                    }
                }
            }



            // A '$' with no letters after it belongs to the row. Stepping back lets the row check
            // below read it again, and the XOR restores the column bit cleared above. Example:
            // "$5" gives relativFlg 2 (column relative, row absolute), sx -1 and sy 4.
            if (bColAbs && !bColAbsPutOrErr) {
                p--;
                relativFlg = relativFlg ^ 2;
            }

            if ((p >= lenA1str)) {
                return false;
            }
            //--- Row ROW

            if (A1String[p] == '$') {
                p++;
                relativFlg = relativFlg ^ 1;
            }

            // Row numbers must start with 1 to 9, so a leading zero such as "A01" is rejected.
            if (A1String[p] < '1' || A1String[p] > '9') {
                return false;
            }

            bRowOkFlg = true;

            if ((p + 1) >= lenA1str) {
                c = '\0';
            }

            int i = 1;
            for (; (i + p) < lenA1str; i++) {
                c = A1String[p + i];
                if (c < '0' || c > '9') {
                    break;
                }
            }

            // A row number must be followed by the end of the string, a ':' or a NUL. The NUL case
            // lets padded buffers, such as those built by CheckSheetName and IsValidSingleAddress,
            // parse as complete addresses. Any other trailing character rejects the address.
            switch (c) {
                case '\0':
                case ':':
                    break;
                default:
                    if ((i + p) != lenA1str) {
                        return false;
                    }
                    break;
            }


            int chetuzoku = 0;

            for (i = p; i < lenA1str; i++) {
                c = A1String[i];
                if (c < '0' || c > '9') {
                    break;
                }

                chetuzoku *= 10;
                chetuzoku += (c - '0');

            }

            if ((i == p)) {
                return false;
            }


            sy = chetuzoku;

            // Without column letters sx becomes -1, which marks a whole-row reference such as "3"
            // (sx -1, sy 2). Only the parts that were present are range-checked below.
            sx -= 1; sy -= 1;
            if (bColAbsPutOrErr) {
                if (sx < 0 || sx > XlsxShared.XLSX_MAX_COLUMN) {
                    return false;
                }
            }

            if (bRowOkFlg) {
                // Zero-based rows 0 to XLSX_MAX_ROW are rows 1 to 1048576, so row 1048577 gives sy
                // 1048576 and fails here.
                if (sy < 0 || sy > XlsxShared.XLSX_MAX_ROW) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///<para lang="ja">A1形式からXY形式へ変換</para>
        ///<para lang="en">Convert from A1 to XY format</para>
        /// </summary>
        ///<param name="A1String">
        ///<para lang="ja">セル名文字列</para>
        ///<para lang="en">Cell name string</para>
        ///</param>
        ///<param name="sx">
        ///<para lang="ja">変換された開始セル名文字列XY座標_X値</para>
        ///<para lang="en">Converted start cell name string XY coordinate _ X value</para>
        ///</param>
        ///<param name="sy">
        ///<para lang="ja">変換された開始セル名文字列XY座標_Y値</para>
        ///<para lang="en">Converted start cell name string XY coordinate _ Y value</para>
        ///</param>
        ///<param name="ex">
        ///<para lang="ja">変換された終端セル名文字列XY座標_X値</para>
        ///<para lang="en">Converted end cell name string XY coordinate _ X value</para>
        ///</param>
        ///<param name="ey">
        ///<para lang="ja">変換された終端セル名文字列XY座標_Y値</para>
        ///<para lang="en">Converted end cell name string XY coordinate _ Y value</para>
        ///</param>
        ///<param name="sRelativFlg">
        ///<para lang="ja">アドレスモードフラグ</para>
        ///<para lang="en">Address mode flag</para>
        ///</param>
        ///<param name="eRelativFlg">
        ///<para lang="ja">アドレスモードフラグ</para>
        ///<para lang="en">Address mode flag</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">変換結果文字列</para>
        ///<para lang="en">Conversion result string</para>
        ///</returns>
        internal static bool A1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg) {
            if (A1String == null) {
                return false;
            }
            string A1Str2 = null;
            int colIndex = A1String.IndexOf(':');
            // With no ':', the single address fills both ends and eRelativFlg is left unchanged.
            if (colIndex < 0) {
                bool ret1 = A1toXY(A1String, ref sx, ref sy, ref sRelativFlg);
                if (!ret1) {
                    return false;
                }
                ex = sx;
                ey = sy;
                return true;
            }

            A1Str2 = A1String.Substring(colIndex + 1);

            // The whole string is passed here, and parsing stops at the first ':'. Only that first
            // ':' splits the range.
            bool bRet = A1toXY(A1String, ref sx, ref sy, ref sRelativFlg);
            if (bRet) {
                // The end address is parsed only when the start address succeeded. After a
                // failure, the outputs keep whatever values the failed call left in them.
                bRet = A1toXY(A1Str2, ref ex, ref ey, ref eRelativFlg);
            }

            return bRet;
        }


        /// <summary>
        ///<para lang="ja">16進数文字列を数値に変換</para>
        ///<para lang="en">Convert hexadecimal string to numeric value</para>
        /// </summary>
        ///<param name="hex">
        ///<para lang="ja">16進文字列</para>
        ///<para lang="en">Hexadecimal string</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">16進数換算値</para>
        ///<para lang="en">16 binary conversion value</para>
        ///</returns>
        internal static uint hexToUint(string hex) {
            uint val;

            try {
                // NumberStyles.HexNumber accepts hex digits with optional surrounding white space
                // but no "0x" prefix. Any failure, including null, empty input or a value above
                // uint.MaxValue, yields 0, so 0 cannot be told apart from a parsed "0". Callers
                // test for "00" separately.
                val = uint.Parse(hex, NumberStyles.HexNumber);
            }
            catch {
                return 0;
            }

            return val;
        }


        /// <summary>
        ///<para lang="ja">列番号をA1形式文字列に変換</para>
        ///<para lang="en">Convert column number to A1 format string</para>
        /// </summary>
        ///<param name="x">
        ///<para lang="ja">対象とする列番号</para>
        ///<para lang="en">Target column number</para>
        ///</param>
        ///<param name="relativFlg">
        ///<para lang="ja">アドレスモードフラグ</para>
        ///<para lang="en">Address mode flag</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">A1形式文字列</para>
        ///<para lang="en">A1 format string</para>
        ///</returns>
        internal static string GetColumnStr(int x, bool relativFlg) {
            int p = 0;
            // Five chars hold a '$' plus at most three letters. A column outside 0 to
            // XLSX_MAX_COLUMN yields an empty string.
            char[] cellName = new char[5];

            if (x >= 0 && x <= XlsxShared.XLSX_MAX_COLUMN) {
                // A false relativFlg means absolute and adds a leading '$'.
                if (!relativFlg) {
                    cellName[p++] = '$';
                }
                // 702 is the zero-based index of "AAA" (26 one-letter plus 676 two-letter
                // columns). Example: 16383 gives 'X' ((16383 - 702) / 676 = 23), 'F' ((630 - 1) %
                // 26 = 5) and 'D' (16383 % 26 = 3), i.e. "XFD".
                if (x >= 702) {
                    cellName[p++] = (char)(65 + ((x - 702) / 676));
                }
                if (x >= 26) {
                    cellName[p++] = (char)(65 + ((x / 26 - 1) % 26));               // Kou
                }
                cellName[p++] = (char)(65 + x % 26);                                // X
            }

            return new string(cellName, 0, p);
        }


        /// <summary>
        ///<para lang="ja">使用できない記号が含まれているかのチェック</para>
        ///<para lang="en">Check for unusable symbols</para>
        /// </summary>
        ///<param name="s">
        ///<para lang="ja">対象文字列</para>
        ///<para lang="en">Target string</para>
        ///</param>
        ///<param name="subChars">
        ///<para lang="ja">対象記号</para>
        ///<para lang="en">Target symbol</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">判定結果</para>
        ///<para lang="en">Judgment result</para>
        ///</returns>
        internal static bool CheckSubChars(string s, string subChars) {
            string sept = subChars;
            // Returns true as soon as any character of subChars occurs in s, so an empty subChars
            // always gives false. s must not be null.
            foreach (char c in sept) {
                if (s.IndexOf(c) >= 0) {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        ///<para lang="ja">連続した複数のファイルを識別できるファイル名に変更</para>
        ///<para lang="en">Change the file name to identify multiple consecutive files</para>
        /// </summary>
        /// <param name="fileName">
        ///<para lang="ja">ファイル名</para>
        ///<para lang="en">File name</para>
        ///</param>
        /// <param name="serialNo">
        ///<para lang="ja">シリアル番号</para>
        ///<para lang="en">serial No</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">連続した複数のファイルを識別できるファイル名</para>
        ///<para lang="en">Serial multiple file name identified</para>
        ///</returns>
		internal static string ChangeTargetFileName(string fileName, int serialNo) {
			// The output always joins with '/'. Only "..\" sequences in the directory are
			// rewritten; other backslashes stay as they are.
			string directory = Path.GetDirectoryName(fileName);
			if (directory.Contains("..\\")) {
				directory = directory.Replace("..\\", "../");
			}
			string filename = Path.GetFileNameWithoutExtension(fileName);

			string extention = Path.GetExtension(fileName);
			int len = filename.Length;
			int serialNo2 = 0;

			int chPos = len;
			int i;
			// chPos ends at the last non-digit character, or stays len when every character is a
			// digit. Trailing digits are then cut off so that serialNo replaces them. Example:
			// "report12" becomes "report", then "report3" for serialNo 3; an all-digit name is
			// kept whole.
			for (i = 0; i < len; i++) {
				if (filename[i] < '0' || filename[i] > '9') chPos = i;
			}
			if (len != chPos) {
				Int32.TryParse(filename.Substring(chPos + 1), out serialNo2);
                filename = filename.Substring(0, chPos + 1);
            }

			// A serialNo of zero or less returns the stripped name with no serial and no
			// extension, so "out/report12.xlsx" with 0 gives "out/report".
			if (serialNo > 0) {
                return string.Format("{0}{1}{2}{3}", string.IsNullOrEmpty(directory) ? "" : directory + "/", filename, serialNo, extention);
            } else {
                return string.Format("{0}{1}", string.IsNullOrEmpty(directory) ? "" : directory + "/", filename);
            }
        }



        /// <summary>
        /// <para lang="ja">シート名の妥当性チェック</para>
        /// <para lang="en">Sheet name validity check</para>
        /// </summary>
        /// <param name="sName">
        /// <para lang="ja">検査対象ワード</para>
        /// <para lang="en">Examination target word</para>
        /// </param>
        /// <returns>
        ///<para lang="ja">
        /// <br>0  : シート名異常。    XLSX出力時はシートを除外</br>
        /// <br>1  : 通常文字</br>
        /// <br>2  : 数式形式文字（文字列の前後にダイクォートを記入）</br>
        ///</para>
        ///<para lang="en">
        /// <para>0  : Sheet name is abnormal. Exclude sheet when outputting XLSX</para>
        /// <para>1  : normal characters</para>
        /// <para>2  : Formula-style character (enter die quotes before and after the character string)</para>
        ///</para>
        /// </returns>
        internal static int CheckSheetName(string sName) {
            if (sName == null) {
                return 0;
            }
            int len = sName.Length;
            // A null name, an empty one, or one longer than 31 characters gives 0.
            if (len > XLSX_MAX_SHEETNAME_LEN || len <= 0) {
                return 0;
            }

            // The buffer is one char longer than the longest allowed name and starts zeroed, so
            // the copied name is always followed by at least one NUL. The R/C digit scan below
            // stops on that NUL instead of running past the end. A1toXY accepts a NUL as the end
            // of a row number, so the padded string parses as if it ended there.
            char[] sName2 = new char[XLSX_MAX_SHEETNAME_LEN + 1];

            sName.CopyTo(0, sName2, 0, len);

            for (int i = 0; i < len; i++) {                                       // change 2010.10.12
                // Characters from U+FF00 upward are folded by keeping the low byte and adding
                // 0x20. This turns full-width forms into their ASCII twins for the checks below:
                // '＊' (U+FF0A) becomes '*' and '１' (U+FF11) becomes '1'. Only the copy is changed,
                // never sName.
                if ((sName2[i] & 0xff00) == 0xff00) {

                    sName2[i] = (char)(sName2[i] & 0xff);
                    sName2[i] += (char)0x20;
                }
            }

            // Characters not allowed in a sheet name at all; the result 0 excludes the sheet.
            if (CheckSubChars(new string(sName2), ":\\/?*[]")) {
                return 0;
            }

            // ダイクォートチェック				// 2012.04.18
            if (sName2[0] == '\'' || sName2[len - 1] == '\'') {
                return 0;
            }

            if (sName2[0] == '’' || sName2[len - 1] == '’') {
                return 0;
            }

            //1は通常テキスト、2は数値形式 0は使用禁止文字と数式形式文字
            if ((sName2[0] >= '0') && (sName2[0] <= '9')) {                            //数値形式チェック追加 2007.06.23
                return 2;
            }
            if (CheckSubChars(new string(sName2), " !\"#$%&'()+,-.;<=>@^`{|}~")) {      //数式時に使う文字列		// change 2010.10.12
                return 2;
            }

            if (CheckSubChars(new string(sName2), "　")) {									// change 2010.10.12
                return 2;
            }

            if (CheckSubChars(new string(sName2), "”’‘")) {								// change 2010.10.12
                return 2;
            }

            //セル表記をあらわす文字列チェック
            char c = Char.ToUpper(sName2[0]);
            // A name like "R12" or "C5" reads as an R1C1 reference when its leading digits give a
            // valid row (1 to 1048576) or column (1 to 16384). Only the digits right after the
            // letter count, so "R12x" also returns 2, while a lone "R" or "R0" does not.
            if ((c == 'R') || (c == 'C')) {
                int h = 1;
                int number;
                string x = "";
                while ((sName2[h] >= '0') && (sName2[h] <= '9')) {
                    x += sName2[h++];
                }
                bool flag = Int32.TryParse(x, out number);

                if ((flag) && (c == 'R') && ((number > 0) && (number <= XLSX_MAX_ROW + 1))) {
                    return 2;
                }
                if ((flag) && (c == 'C') && (number > 0) && (number <= XLSX_MAX_COLUMN + 1)) {
                    return 2;
                }
            }

            int sx = 0, sy = 0;
            int relativFlg = 0;
            // A name that parses as an A1 cell, such as "AB12" or full-width "Ａ１", needs quoting.
            // Because of the NUL padding, column-only names like "ABC" fail here, and so do
            // columns beyond XFD such as "XFE1".
            if (A1toXY(new string(sName2), ref sx, ref sy, ref relativFlg)) {
                if (sy >= 0) {
                    return 2;
                }
            }

            //サロゲートペアではじまるかどうか
            if ((len >= 2) && (Char.IsSurrogatePair(sName2[0], sName2[1]))) {
                return 2;
            }

            return 1;
        }


        /// <summary>
        ///<para lang="ja">XLSX用エクセルシート名取得</para>
        ///<para lang="en">Get Excel sheet name for XLSX</para>
        /// </summary>
        /// <param name="sName">
        ///<para lang="ja">チェックシート名文字列</para>
        ///<para lang="en">Check sheet name string</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">XLSX用ワークシート名文字列</para>
        ///<para lang="en">XLSX worksheet name string</para>
        ///</returns>
        internal static string GetSheetNameString(string sName) {

            int rt = CheckSheetName(sName);
            // A result of 0 yields an empty string, and 1 returns the name unchanged.
            if (rt == 0) {
                return "";
            }
            if (rt == 1) {
                return sName;
            }

            // Room for the worst case: 31 characters, each doubled, plus the two enclosing
            // apostrophes.
            char[] csSheetName = new char[XLSX_MAX_SHEETNAME_LEN * 2 + 2];

            int p = 0;

            int a = (int)'\'';
            int b = (int)'’';

            csSheetName[p++] = (char)a;

            // Inner quotes of either kind are doubled, using the original name rather than the
            // full-width-folded copy. Example: "My Sheet's" becomes "'My Sheet''s'".
            foreach (char c in sName) {
                csSheetName[p++] = c;
                if (c == a || c == b) {
                    csSheetName[p++] = c;
                }
            }
            csSheetName[p++] = (char)a;

            return new string(csSheetName, 0, p);
        }


        /// <summary>
        ///<para lang="ja">XLSX制御文字出力用 文字列編集</para>
        ///<para lang="en">String editing for XLSX control character output</para>
        /// </summary>
        /// <param name="s">
        ///<para lang="ja">編集前文字列</para>
        ///<para lang="en">Pre-edit string</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">編集後文字列</para>
        ///<para lang="en">Edited string</para>
        ///</returns>
        internal static string GetControlString(string s) {

            // s must not be null.
            StringBuilder sb = new StringBuilder();

            for (int i = 0, c = 0; i < s.Length; i++, c++) {
                // XLSX_MAX_SHEETNAME_LEN is 31, i.e. 0x1F, so this matches C0 control characters
                // except tab and LF. They are written as "_x00hh_" in lowercase hex; for example,
                // CR becomes "_x000d_".
                if ((s[c] >= 0) && (s[c] <= XLSX_MAX_SHEETNAME_LEN) && (s[c] != 0x09) && (s[c] != 0x0A)) {
                    int p = (int)s[c];
                    sb.Append(String.Format("_x00{0:x2}_", (int)p));

                } else if ((c + 6 < s.Length) && (s[c] == '_') && (s[c + 1] == 'x') && (s[c + 6] == '_')) {
                    char[] p1 = new char[2];
                    p1[0] = s[c + 2];
                    p1[1] = s[c + 3];
                    if ((p1[0] == '0' && p1[1] == '0')
                    || (XlsxShared.hexToUint(new string(p1)) != 0)) {

                        p1[0] = s[c + 4];
                        p1[1] = s[c + 5];
                        if ((p1[0] == '0' && p1[1] == '0')
                        || (XlsxShared.hexToUint(new string(p1)) != 0)) {

                            sb.Append("_x005F_");
                        } else {
                            sb.Append(s[c]);
                        }
                    } else {
                        sb.Append(s[c]);
                    }

                } else {
                    sb.Append(s[c]);
                }
            }
            return sb.ToString();
        }


        /// <summary>
        ///<para lang="ja">XLSX制御文字読込み用文字列編集</para>
        ///<para lang="en">XLSX character string editing for control character reading</para>
        /// </summary>
        /// <param name="s">
        ///<para lang="ja">編集前文字列</para>
        ///<para lang="en">Pre-edit string</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">編集後文字列</para>
        ///<para lang="en">Edited string</para>
        ///</returns>
        internal static string SetControlString(string s) {

            StringBuilder sb = new StringBuilder();

            for (int i = 0, c = 0; i < s.Length; i++, c++) {

                // After a decoded escape, c jumps 6 extra while i does not, so i lags behind c.
                // This check is what ends the loop once c runs off the string.
                if (c >= s.Length) {
                    break;
                }


                if ((c + 6 < s.Length) && (s[c] == '_') && (s[c + 1] == 'x') && (s[c + 6] == '_')
                && (IsHexChar(s[c + 2])) && (IsHexChar(s[c + 3])) && (IsHexChar(s[c + 4])) && (IsHexChar(s[c + 5]))) {

                    // Four hex digits, in either case, give one UTF-16 unit. "_x000d_" becomes CR
                    // and "_x005F_" becomes '_', which undoes GetControlString. "_x0000_" decodes
                    // to 0 and is copied literally.
                    uint d = hexToUint(s.Substring(c + 2, 4));

                    if (d > 0) {
                        sb.Append((char)d);
                        c += 6;
                        continue;
                    }
                }

                sb.Append(s[c]);

            }
            return sb.ToString();
        }

        /// <summary>
        ///<para lang="ja">16進チェック</para>
        ///<para lang="en">Hexadecimal check</para>
        /// </summary>
        /// <param name="c">
        ///<para lang="ja">チェック文字</para>
        ///<para lang="en">Check character</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">チェック結果</para>
        ///<para lang="en">Check result</para>
        ///</returns>
        internal static bool IsHexChar(char c) {
            if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f'))) {
                return false;
            }
            return true;
        }


        //	change 2009.06.03
        /// <summary>
        ///<para lang="ja">XLSX制御文字削除</para>
        ///<para lang="en">XLSX control character deletion</para>
        /// </summary>
        /// <param name="s">
        ///<para lang="ja">処理対象文字列</para>
        ///<para lang="en">Processing target string</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">削除後文字列</para>
        ///<para lang="en">Post-deletion string</para>
        ///</returns>
        internal static string RemoveControlString(string s) {

            StringBuilder sb = new StringBuilder();

            int i = 0;
            int c = 0;
            while (i < s.Length) {
                // Drops C0 controls (0x00 to 0x1F, the value of XLSX_MAX_SHEETNAME_LEN) except tab
                // and LF, so CR is removed too.
                if ((s[c] >= 0) && (s[c] <= XlsxShared.XLSX_MAX_SHEETNAME_LEN) && (s[c] != 0x09) && (s[c] != 0x0A)) {
                } else {
                    sb.Append(s[c]);
                }
                i++;
                c++;
            }

            return sb.ToString();
        }


        /// <summary>
        ///<para lang="ja">解凍先ルートパス生成</para>
        ///<para lang="en">Generate unzipped destination root path</para>
        /// </summary>
        /// <param name="relativeFileName">
        ///<para lang="ja">ターゲットファイル名</para>
        ///<para lang="en">Target file name</para>
        ///</param>
        /// <param name="appendSlash">
        ///<para lang="ja">スラッシュ付加モード</para>
        ///<para lang="en">Slash addition mode</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">生成後ルートパス</para>
        ///<para lang="en">Post-generation root path</para>
        ///</returns>
        internal static string RootPathConvert(string relativeFileName, bool appendSlash) {
            // A path without "xl/" loses its first three characters before "xl/" or "/xl/" is
            // prefixed, so it must be at least three characters long. Example:
            // "../media/image1.png" becomes "xl/media/image1.png".
            if (!relativeFileName.Contains("xl/")) {
                string fileName = relativeFileName.Substring(3);
                if (!appendSlash) {
                    return "xl/" + fileName;
                }
                return "/xl/" + fileName;
            }

            if (appendSlash) {
                if (!relativeFileName.Contains("/xl/")) {
                    // Here "xl/" is present without a leading '/', so "xl/styles.xml" becomes
                    // "/xl/styles.xml".
                    return "/xl/" + relativeFileName.Substring(3);
                }
                return relativeFileName;
            }


            if (!relativeFileName.Contains("/xl/")) {
                return relativeFileName;
            }
            // "/xl/" is taken to start the path, so "/xl/styles.xml" becomes "xl/styles.xml".
            return "xl/" + relativeFileName.Substring(4);
        }


        /// <summary>
        ///<para lang="ja">I/FNo3008 計算式セルの検査</para>
        ///<para lang="en">I / F No.3008 Calculation formula cell inspection</para>
        /// </summary>
        /// <param name="funcString">
        ///<para lang="ja">対象文字列</para>
        ///<para lang="en">Target string</para>
        ///</param>
        /// <param name="len">
        ///<para lang="ja">対象文字数</para>
        ///<para lang="en">Target character count</para>
        ///</param>
        /// <param name="preChar">
        ///<para lang="ja">前文字</para>
        ///<para lang="en">previous character</para>
        ///</param>
        /// <param name="nextChar">
        ///<para lang="ja">後文字</para>
        ///<para lang="en">after the character</para>
        ///</param>
        /// <param name="sx">
        ///<para lang="ja">セル名文字列開始X</para>
        ///<para lang="en">Cell name string start X</para>
        ///</param>
        /// <param name="sy">
        ///<para lang="ja">セル名文字列開始Y</para>
        ///<para lang="en">Cell name string start Y</para>
        ///</param>
        /// <param name="relativFlg">
        ///<para lang="ja">アドレスモードフラグ</para>
        ///<para lang="en">Address mode flag</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">検査結果</para>
        ///<para lang="en">Inspection result</para>
        ///</returns>
        internal static bool IsValidSingleAddress(string funcString, int len, int preChar, int nextChar, ref int sx, ref int sy, ref int relativFlg) {

            // 12 is the length of the longest address, "$XFD$1048576".
            if (len > XlsxShared.XLSX_MAX_A1STRINGLENGTH) {
                return false;
            }

            // A token followed by '(' is a function name, and one next to '!' belongs to a
            // sheet-qualified reference, so neither is taken as a single address.
            if (nextChar == '(' || nextChar == '!' || preChar == '!') {
                return false;
            }


            // The zero padding ends the parse at the first NUL, so a row is required: "A" fails,
            // while "5" passes with sx -1. funcString must be no longer than 13 characters, or
            // CopyTo throws.
            char[] sName2 = new char[XLSX_MAX_A1STRINGLENGTH + 1];
            funcString.CopyTo(0, sName2, 0, funcString.Length);
            if (!A1toXY(new string(sName2), ref sx, ref sy, ref relativFlg)) {
                return false;
            }

            return true;
        }


        /// <summary>
        ///<para lang="ja">矩形交差確認</para>
        ///<para lang="en">Rectangle intersection check</para>
        /// </summary>
        /// <param name="sx1">
        ///<para lang="ja">矩形１の開始点_X座標</para>
        ///<para lang="en">Start point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="sy1">
        ///<para lang="ja">矩形１の開始点_Y座標</para>
        ///<para lang="en">Start point of rectangle 1 _ Y coordinate</para>
        ///</param>
        /// <param name="ex1">
        ///<para lang="ja">矩形１の終了点_X座標</para>
        ///<para lang="en">End point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="ey1">
        ///<para lang="ja">矩形１の終了点_Y座標</para>
        ///<para lang="en">End point of rectangle 1 _ Y coordinate</para>
        ///</param>
        /// <param name="sx2">
        ///<para lang="ja">矩形２の開始点_X座標</para>
        ///<para lang="en">Start point of rectangle 2 _ X coordinate</para>
        ///</param>
        /// <param name="sy2">
        ///<para lang="ja">矩形２の開始点_Y座標</para>
        ///<para lang="en">Start point of rectangle 2 _ Y coordinate</para>
        ///</param>
        /// <param name="ex2">
        ///<para lang="ja">矩形２の終了点_X座標</para>
        ///<para lang="en">End point of rectangle 2 _ X coordinate</para>
        ///</param>
        /// <param name="ey2">
        ///<para lang="ja">矩形２の終了点_Y座標</para>
        ///<para lang="en">End point of rectangle 2 _ Y coordinate</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">確認結果</para>
        ///<para lang="en">Confirmation result</para>
        ///</returns>
        internal static bool IntersectRect(int sx1, int sy1, int ex1, int ey1, int sx2, int sy2, int ex2, int ey2) {
            // 行範囲と列範囲の両方が重なれば交差
            if ((sy1 <= ey2) && (sy2 <= ey1)) {
                // Bounds are inclusive, so sharing a single edge cell counts: (0,0)-(2,2) and
                // (2,2)-(5,5) intersect. Start coordinates must not exceed end coordinates.
                if ((sx1 <= ex2) && (sx2 <= ex1)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///<para lang="ja">XLSXエリアチェック</para>
        ///<para lang="en">XLSX area check</para>
        /// </summary>
        /// <param name="sx">
        ///<para lang="ja">矩形１の開始点_X座標</para>
        ///<para lang="en">Start point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="sy">
        ///<para lang="ja">矩形１の開始点_Y座標</para>
        ///<para lang="en">Start point of rectangle 1 _ Y coordinate</para>
        ///</param>
        /// <param name="ex">
        ///<para lang="ja">矩形１の終了点_X座標</para>
        ///<para lang="en">End point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="ey">
        ///<para lang="ja">矩形１の終了点_Y座標</para>
        ///<para lang="en">End point of rectangle 1 _ Y coordinate</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">チェック結果</para>
        ///<para lang="en">Check result</para>
        ///</returns>
        internal static bool Excel2007AreaCheck(ref int sx, ref int sy, ref int ex, ref int ey) {
            // -1 whole-row and whole-column markers are rejected here; only concrete cells inside
            // the sheet pass.
            if (sx < 0 || sy < 0 || ex < 0 || ey < 0) {
                return false;
            }

            if (sx > XLSX_MAX_COLUMN || ex > XLSX_MAX_COLUMN) {
                return false;
            }
            if (sy > XLSX_MAX_ROW || ey > XLSX_MAX_ROW) {
                return false;
            }
            // The ends are swapped in place so that callers get sx <= ex and sy <= ey.
            if (sx > ex) {
                int t = sx;
                sx = ex;
                ex = t;
            }
            if (sy > ey) {
                int t = sy;
                sy = ey;
                ey = t;
            }
            return true;
        }


        /// <summary>
        ///<para lang="ja">アドレス文字列生成</para>
        ///<para lang="en">Address string generation</para>
        /// </summary>
        /// <param name="sx">
        ///<para lang="ja">矩形１の開始点_X座標</para>
        ///<para lang="en">Start point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="sy">
        ///<para lang="ja">矩形１の開始点_Y座標</para>
        ///<para lang="en">Start point of rectangle 1 _ Y coordinate</para>
        ///</param>
        /// <param name="ex">
        ///<para lang="ja">矩形１の終了点_X座標</para>
        ///<para lang="en">End point of rectangle 1 _ X coordinate</para>
        ///</param>
        /// <param name="ey">
        ///<para lang="ja">矩形１の終了点_Y座標</para>
        ///<para lang="en">End point of rectangle 1 _ Y coordinate</para>
        ///</param>
        ///<returns>
        ///<para lang="ja">生成後文字列</para>
        ///<para lang="en">Post-generation string</para>
        ///</returns>
        internal static string SetRefAddress(int sx, int sy, int ex, int ey) {
            // Returns null for any coordinate outside the sheet, and reversed corners are
            // normalized first. Example: (1, 2, 0, 0) gives "A1:B3", while equal corners give a
            // single cell such as "C4".
            if (!XlsxShared.Excel2007AreaCheck(ref sx, ref sy, ref ex, ref ey)) {
                return null;
            }

            XlsxShared.Cells c1 = new XlsxShared.Cells(sx, sy);
            XlsxShared.Cells c2 = new XlsxShared.Cells(ex, ey);

            string attr;
            if (sx == ex && sy == ey) {	// change 2010.09.03
                attr = c1.SetXY(sx, sy);
            } else {
                attr = c1.SetXY(sx, sy) + ":" + c2.SetXY(ex, ey);
            }

            return attr;
        }


        /// <summary>
        ///<para lang="ja">未知属性表示テスト</para>
        ///<para lang="en">Unknown attribute display test</para>
        /// </summary>
        /// <param name="name">
        ///<para lang="ja">要素名文字列</para>
        ///<para lang="en">Element name string</para>
        ///</param>
        /// <param name="memo">
        ///<para lang="ja">コメント文字列</para>
        ///<para lang="en">Comment string</para>
        ///</param>
        private static void Debug_UnknownAttrDisp(string name, string memo) {
        }


        /// <summary>
        ///<para lang="ja">未知子要素出力試験</para>
        ///<para lang="en">Unknown child element output test</para>
        /// </summary>
        /// <param name="name">
        ///<para lang="ja">要素名文字列</para>
        ///<para lang="en">Element name string</para>
        ///</param>
        /// <param name="memo">
        ///<para lang="ja">コメント文字列</para>
        ///<para lang="en">Comment string</para>
        ///</param>
        private static void Debug_UnknownChildDisp(string name, string memo) {
        }

        internal static class CellData {
            internal static class ValueMode { internal const byte EMPTY = 0; } // CT_c.vMode: 0=vValue未使用
        }


        /// <summary>
        ///<para lang="ja">セル名表現文字列作成</para>
        ///<para lang="en">Cell name representation string creation</para>
        /// </summary>
        internal class Cells {
			string name;
			/// <summary>
			/// 13 chars fit the longest address, "$XFD$1048576", which is 12 long.
			/// </summary>
			char[] cellName = new char[13];

			/// <summary>
            ///<para lang="ja">デフォルトConstracto</para>
            ///<para lang="en">Default Constracto</para>
            /// </summary>
			public Cells() {
			}

			/// <summary>
            ///<para lang="ja">単一制御文字列出力</para>
            ///<para lang="en">Single control string output</para>
            /// </summary>
            /// <param name="x">
            ///<para lang="ja">セル名表現列数</para>
            ///<para lang="en">Number of cell name expression columns</para>
            ///</param>
            /// <param name="y">
            ///<para lang="ja">セル名表現行数</para>
            ///<para lang="en">Number of cell name representation lines</para>
            ///</param>
			public Cells(int x, int y) {
				SetXY(x, y);
			}

			/// <summary>
            ///<para lang="ja">加算相対アドレス該当制御文字列出力</para>
            ///<para lang="en">Control string output corresponding to the added relative address</para>
            /// </summary>
            /// <param name="x">
            ///<para lang="ja">セル名表現列数</para>
            ///<para lang="en">Number of cell name expression columns</para>
            ///</param>
            /// <param name="y">
            ///<para lang="ja">セル名表現行数</para>
            ///<para lang="en">Number of cell name representation lines</para>
            ///</param>
            /// <param name="relativFlg">
            ///<para lang="ja">アドレスモードフラグ</para>
            ///<para lang="en">Address mode flag</para>
            ///</param>
			public Cells(int x, int y, int relativFlg) {
				SetXY(x, y, relativFlg);
			}

			/// <summary>
            ///<para lang="ja">制御文字列出力</para>
            ///<para lang="en">Control string output</para>
            /// </summary>
            /// <param name="x">
            ///<para lang="ja">セル名表現列数</para>
            ///<para lang="en">Number of cell name expression columns</para>
            ///</param>
            /// <param name="y">
            ///<para lang="ja">セル名表現行数</para>
            ///<para lang="en">Number of cell name representation lines</para>
            ///</param>
            ///<returns>
            ///<para lang="ja">相対アドレス格納文字列</para>
            ///<para lang="en">Relative address storage string</para>
            ///</returns>
            internal string SetXY(int x, int y) {
                // A relativFlg of 3 writes both parts without '$'.
                return SetXY(x, y, 3);
			}


            /// <summary>
            ///<para lang="ja">制御文字列出力</para>
            ///<para lang="en">Control string output</para>
            /// </summary>
            /// <param name="x">
            ///<para lang="ja">セル名表現列数</para>
            ///<para lang="en">Number of cell name expression columns</para>
            ///</param>
            /// <param name="y">
            ///<para lang="ja">セル名表現行数</para>
            ///<para lang="en">Number of cell name representation lines</para>
            ///</param>
            /// <param name="relativFlg">
            ///<para lang="ja">アドレスモードフラグ</para>
            ///<para lang="en">Address mode flag</para>
            ///</param>
            ///<returns>
            ///<para lang="ja">相対アドレス格納文字列</para>
            ///<para lang="en">Relative address storage string</para>
            ///</returns>
            internal string SetXY(int x, int y, int relativFlg) {

				cellName[0] = '\0';
				int p = 0;
				// -1 is allowed for either coordinate and leaves that part out, giving a whole-row
				// or whole-column form. (-1, 4) gives "5", and (2, -1) with relativFlg 0 gives
				// "$C". Out-of-range input returns "" and leaves name unchanged.
				if (x < -1 || x > XlsxShared.XLSX_MAX_COLUMN || y < -1 || y > XlsxShared.XLSX_MAX_ROW) {
					return "";
				}
				if (x >= 0) {
					// Bit 2 clear makes the column absolute and bit 1 clear makes the row
					// absolute, matching the flags A1toXY returns.
					if ((relativFlg & 2) == 0) {
						cellName[p++] = '$';
					}
                    // This is the same letter arithmetic as GetColumnStr, where 702 is the first
                    // three-letter column, "AAA".
                    if (x >= 702) {
                            cellName[p++] = (char)(65 + ((x - 702) / 676));
                    }
					if (x >= 26) {
						cellName[p++] = (char)(65 + ((x / 26 - 1) % 26));		// kou 
					}
					cellName[p++] = (char)(65 + x % 26);						// X	
				}

				if (y >= 0) {
					if ((relativFlg & 1) == 0) {
						cellName[p++] = '$';
					}
					// The row is written one-based, so y 0 becomes "1".
					string strRow = Convert.ToString(y + 1);
					strRow.CopyTo(0, cellName, p, strRow.Length);
					p += strRow.Length;
				}

				name = new string(cellName, 0, p);
				return name;
			}


			/// <summary>
            ///<para lang="ja">セル名表現文字を返す</para>
            ///<para lang="en">Returns cell name expression character</para>
            /// </summary>
            ///<returns>
            ///<para lang="ja">セル名文字列</para>
            ///<para lang="en">Cell name string</para>
            ///</returns>
			internal string GetName() {
				// Returns the last successful SetXY result, or null if SetXY has never succeeded
				// on this instance.
				return name;
			}
		}
	}
}
