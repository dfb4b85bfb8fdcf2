/*
 * Reads a theme's color scheme into bookData.themeSchemeColorVal in a single forward pass of the
 * reader. It then copies the light and dark slots into their bg and tx aliases. Inside clrScheme,
 * each slot element sets the current index, and the srgbClr or sysClr element nested under it
 * supplies the color.
 */
using System.Xml;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// テーマ部品(xl/theme/theme1.xml)の配色(a:clrScheme)をブックのテーマ色に取り込む
    /// </summary>
    internal class DirectImportTheme
    {
        /// <summary>
        /// a:clrScheme の dk1, lt1, … accent1-6, hlink, folHlink を bookData.themeSchemeColorVal (0x00RRGGBB) に読む。
        /// bg1/tx1/bg2/tx2 は lt1/dk1/lt2/dk2 と同じ色。
        /// </summary>
        /// <param name="reader">テーマ部品の reader (ルート要素に位置している)</param>
        internal bool ImportTheme(XmlReader reader, XlsxBookData bookData)
        {
            if (reader == null)
            {
                return false;
            }
            bool inScheme = false;
            int colorIndex = -1;
            // A do-while loop, so the node the reader is already on is checked before the first
            // Read.
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "clrScheme")
                    {
                        inScheme = true;
                    }
                    else if (inScheme && (reader.LocalName == "srgbClr" || reader.LocalName == "sysClr"))
                    {
                        // srgbClr carries its color in val; for sysClr the lastClr attribute is
                        // used.
                        string color = reader.GetAttribute((reader.LocalName == "srgbClr") ? "val" : "lastClr");
                        // Only a slot index above zero is written, and a color element without the
                        // attribute is skipped.
                        if (colorIndex > 0 && color != null)
                        {
                            bookData.themeSchemeColorVal[colorIndex] = (int)XlsxShared.hexToUint(color);
                        }
                    }
                    else if (inScheme)
                    {
                        colorIndex = ST_SchemeColorVal.GetIndex(reader.LocalName);
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "clrScheme")
                {
                    // Stops at the end of clrScheme; the rest of the theme is not read.
                    break;
                }
            } while (reader.Read());

            // Runs even when no clrScheme was found, copying whatever the light and dark slots
            // already held.
            string[,] sameColors = { { "bg1", "lt1" }, { "tx1", "dk1" }, { "bg2", "lt2" }, { "tx2", "dk2" } };
            for (int i = 0; i < sameColors.GetLength(0); i++)
            {
                bookData.themeSchemeColorVal[ST_SchemeColorVal.GetIndex(sameColors[i, 0])] = bookData.themeSchemeColorVal[ST_SchemeColorVal.GetIndex(sameColors[i, 1])];
            }
            // True only when a clrScheme element was reached.
            return inScheme;
        }
    }
}
