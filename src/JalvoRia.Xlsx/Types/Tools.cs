using System;
using System.Drawing;
using System.IO;

namespace JalvoRia.Xlsx
{
    /// <summary>
    /// 共通ツール (colours, rounding, file names, numbers)
    /// </summary>
    internal static class Tools
    {
        /// <summary>
        /// Excel's default colour palette (0xRRGGBB) by index:
        /// 0-7 the fixed colours, 8-63 the 56 palette colours, 64 the system foreground, 65 the system background
        /// </summary>
        private static readonly int[] defaultPalette = new int[66]
        {
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
            0x000000, 0xFFFFFF, 0xFF0000, 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF00FF, 0x00FFFF,
            0x800000, 0x008000, 0x000080, 0x808000, 0x800080, 0x008080, 0xC0C0C0, 0x808080,
            0x9999FF, 0x993366, 0xFFFFCC, 0xCCFFFF, 0x660066, 0xFF8080, 0x0066CC, 0xCCCCFF,
            0x000080, 0xFF00FF, 0xFFFF00, 0x00FFFF, 0x800080, 0x800000, 0x008080, 0x0000FF,
            0x00CCFF, 0xCCFFFF, 0xCCFFCC, 0xFFFF99, 0x99CCFF, 0xFF99CC, 0xCC99FF, 0xFFCC99,
            0x3366FF, 0x33CCCC, 0x99CC00, 0xFFCC00, 0xFF9900, 0xFF6600, 0x666699, 0x969696,
            0x003366, 0x339966, 0x003300, 0x333300, 0x993300, 0x993366, 0x333399, 0x333333,
            0x000000, 0xFFFFFF
        };

        /// <summary>
        /// Makes a COLORREF (0x00BBGGRR) as the Win32 RGB macro
        /// </summary>
        internal static uint RGB(int r, int g, int b)
        {
            return (uint)((r & 0xFF) | ((g & 0xFF) << 8) | ((b & 0xFF) << 16));
        }

        /// <summary>
        /// Turns a colour 0xRRGGBB (as in the xml) into a COLORREF 0xBBGGRR
        /// </summary>
        internal static int GetColorRGB(int color)
        {
            return (int)RGB((color >> 16) & 0xFF, (color >> 8) & 0xFF, color & 0xFF);
        }

        /// <summary>
        /// Colour of Excel's default palette (index 0-65)
        /// </summary>
        internal static Color GetDefaultPalette(int index)
        {
            int c = defaultPalette[index];
            return Color.FromArgb(0xFF, (c >> 16) & 0xFF, (c >> 8) & 0xFF, c & 0xFF);
        }

        /// <summary>
        /// Colour of Excel's default palette (index 0-65) as a COLORREF
        /// </summary>
        internal static uint GetDefaultPaletteRGB(int index)
        {
            return (uint)GetColorRGB(defaultPalette[index]);
        }

        /// <summary>
        /// value / unit rounded half up (四捨五入)
        /// </summary>
        internal static int Round9(int value, int unit)
        {
            return (int)Math.Floor((double)value / unit + 0.5);
        }

        /// <summary>
        /// Excel's default row height (points) for a font: the font's line height in whole pixels (96 dpi)
        /// plus 2 pixels of padding, 0.75 point a pixel.
        /// </summary>
        /// <param name="fontName">font name</param>
        /// <param name="fontPoint">font size (points)</param>
        internal static double GetDefaultRowHeight(string fontName, double fontPoint)
        {
            // line height / em of the font, as Excel lays out its rows
            double lineRatio;
            switch (fontName)
            {
                case "Arial":
                    lineRatio = 1.1172;
                    break;
                case "ＭＳ Ｐゴシック":
                case "ＭＳ ゴシック":
                case "MS PGothic":
                case "MS Gothic":
                    lineRatio = 1.08;
                    break;
                case "游ゴシック":
                case "Yu Gothic":
                    lineRatio = 1.55;
                    break;
                default:	// Calibri
                    lineRatio = 1.2207;
                    break;
            }
            return (Math.Ceiling(fontPoint * 96 / 72 * lineRatio) + 2) * 0.75;
        }

        /// <summary>
        /// Makes a new empty file prefix + random name + "." + extension in path, with a name no file has yet
        /// </summary>
        /// <param name="path">folder</param>
        /// <param name="prefix">start of the name</param>
        /// <param name="extension">extension without the dot</param>
        /// <param name="fileName">full path of the new file</param>
        internal static void GetRandomFileName(string path, string prefix, string extension, out string fileName)
        {
            do
            {
                fileName = Path.Combine(path, prefix + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "." + extension);
            } while (File.Exists(fileName));
            new FileStream(fileName, FileMode.CreateNew).Dispose();
        }

        /// <summary>
        /// The number at the start of s, as C's _wtoi (leading blanks and a sign allowed; 0 when there is none)
        /// </summary>
        internal static int wtoi(string s)
        {
            int i = 0;
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
            bool minus = false;
            if (i < s.Length && (s[i] == '-' || s[i] == '+'))
            {
                minus = s[i] == '-';
                i++;
            }
            int n = 0;
            for (; i < s.Length && s[i] >= '0' && s[i] <= '9'; i++)
            {
                n = n * 10 + (s[i] - '0');
            }
            return minus ? -n : n;
        }
    }
}
