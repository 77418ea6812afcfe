/*
 * Turns strings into fixed-width receipt lines and writes them to an IPrintLines port. Alignment,
 * two-sided lines, column tables, separators and word wrapping each build one string per line and
 * end in PrintLine. PrintLine optionally replaces Slovenian caron letters, writes the line and
 * calls the port's WaitPerLine. Widths count characters. Strings longer than the width are not
 * shortened, except by TruncateText.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Line
{
    public static class LinePrintHelper
    {
        public static void PrintLineAligned(IPrintLines port, string str, int width, bool slovenianCharSupport,
            PrintAlign align = PrintAlign.Left)
        {
            // A PrintAlign value not listed here prints nothing.
            switch (align)
            {
                case PrintAlign.Left:
                    PrintLine(port, str, slovenianCharSupport);
                    break;
                case PrintAlign.Center:
                    PrintLine(port, CenterText(str, width), slovenianCharSupport);
                    break;
                case PrintAlign.Right:
                    PrintLine(port, CenterTextRight(str, width), slovenianCharSupport);
                    break;
            }
        }

        private static string CenterTextRight(string str, int width)
        {
            var sb = new StringBuilder(str);
            // Pads only on the left, with width minus length spaces: "abc" at width 10 gets 7. A
            // string longer than width gets no padding.
            var wAvailable = width - str.Length;

            for (var i = 0; i < wAvailable; i++) { sb.Insert(0, " "); }

            return sb.ToString();
        }

        private static string CenterText(string str, int width)
        {
            var sb = new StringBuilder(str);
            var wAvailable = width - str.Length;
            // An odd remainder rounds the left padding down: length 9 in width 42 leaves 33, so 16
            // spaces. No right padding is added.
            if (wAvailable % 2 == 0)
                wAvailable = wAvailable / 2;
            else
                wAvailable = (wAvailable - 1) / 2;

            for (var i = 0; i < wAvailable; i++) { sb.Insert(0, " "); }

            return sb.ToString();
        }

        public static void DrawLine(IPrintLines port, int width, char c, bool slovenianCharSupport)
        {
            PrintLine(port, new string(c, width), slovenianCharSupport);
        }

        public static void GoToNextLine(IPrintLines port)
        {
            port.WriteLine("");
            port.WaitPerLine();
        }

        public static string TruncateText(string str, int maxWidth)
        {
            if (str.Length <= maxWidth)
                return str;
            // For example, maxWidth 29 and a 40-character string keep 26 characters and add three
            // dots.
            return str.Substring(0, maxWidth - 3).PadRight(maxWidth, '.');
        }

        public static void PrintLeftAndRight(IPrintLines port, string sLeft, string sRight, int width,
            bool slovenianCharSupport)
        {
            //Get a string with len(sLeft)-len(sRight) of spaces
            var lenForSpace = width - sRight.Length;
            // PadRight never shortens, so a left part longer than width minus the right length
            // pushes the line past width.
            var sLine = sLeft.PadRight(lenForSpace);

            sLine += sRight;
            PrintLine(port, sLine, slovenianCharSupport);
        }

        public static void PrintTab(IPrintLines port, string col1, string col2, string col3, string col4, int width,
            bool slovenianCharSupport, PrintAlign col1Align = PrintAlign.Left,
            PrintAlign col2Align = PrintAlign.Right, PrintAlign col3Align = PrintAlign.Right,
            PrintAlign col4Align = PrintAlign.Right)
        {
            // The first three columns get width / 4 each, and the fourth gets the rest: 42 gives
            // 10, 10, 10 and 12. A column wider than its share is not cut and shrinks the fourth.
            var w = width / 4;

            var s1 = TextAlign(col1, w, col1Align, true);
            var s2 = TextAlign(col2, w, col2Align, true);
            var s3 = TextAlign(col3, w, col3Align, true);
            var s4 = TextAlign(col4, width - s1.Length - s2.Length - s3.Length, col4Align, true);

            PrintLine(port, s1 + s2 + s3 + s4, slovenianCharSupport);
        }

        private static string TextAlign(string str, int width, PrintAlign align = PrintAlign.Left,
            bool paddIfLeftAligned = false)
        {
            switch (align)
            {
                case PrintAlign.Left:
                    return paddIfLeftAligned ? str.PadRight(width) : str;
                case PrintAlign.Center:
                    return CenterText(str, width);
                case PrintAlign.Right:
                    return CenterTextRight(str, width);
            }

            // Reached only for a PrintAlign value not listed above.
            return null;
        }


        private static void PrintLine(IPrintLines port, string str, bool slovenianCharSupport)
        {
            if (slovenianCharSupport)
                RemoveSloChars(ref str);

            port.WriteLine(str);
            port.WaitPerLine();
        }

        public static void CutPaper(IPrintLines port, PrinterCutCodes useCutCode)
        {
            if (port.CanCutPaper())
                port.CutPaper();
        }

        internal static void RemoveSloChars(ref string text)
        {
            // Replaces the six caron letters with their plain ASCII letters. The throw below
            // cannot be reached, because the pattern matches only those six.
            var rex = new Regex("[ČŽŠžčš]");
            MatchEvaluator me = delegate (Match match)
            {
                switch (match.Value)
                {
                    case "Č":
                        return "C";

                    case "Ž":
                        return "Z";


                    case "Š":
                        return "S";


                    case "ž":
                        return "z";


                    case "č":
                        return "c";


                    case "š":
                        return "s";
                }

                throw new Exception("Unexpected match!");
            };

            text = rex.Replace(text, me);
        }


        //Overlowad, 3 col
        public static void PrintTab(IPrintLines port, string col1, string col2, string col3, int width,
            bool slovenianCharSupport, PrintAlign col1Align = PrintAlign.Left,
            PrintAlign col2Align = PrintAlign.Right, PrintAlign col3Align = PrintAlign.Right)
        {
            var w = width / 3;
            // The third column takes the remainder: 42 gives 14, 14, 14, and 40 gives 13, 13, 14.
            var w3 = w + width % 3;

            var s1 = TextAlign(col1, w, col1Align, true);
            var s2 = TextAlign(col2, w, col2Align, true);
            var s3 = TextAlign(col3, w3, col3Align, true);

            PrintLine(port, s1 + s2 + s3, slovenianCharSupport);
        }

        public static void AddSpace(IPrintLines port, int endLines)
        {
            // Unlike GoToNextLine, these blank lines do not call WaitPerLine.
            for (var i = 0; i < endLines; i++) port.WriteLine("");
        }

        public static void PrintLineAlignedMulti(IPrintLines port, string strToPrint, int width, bool slovenianCharSupport)
        {
            if (string.IsNullOrEmpty(strToPrint)) return; //dont procces EMPTY STRINGS

            // At most ten lines; words beyond them are dropped.
            var lines = new string[10];
            var sWords = strToPrint.Split();

            var p = 0;
            for (var i = 0; i < lines.Length; i++)
            {
                // A word joins the line while the result stays shorter than width. An empty line
                // always takes the next word, even one longer than width. Every line starts with a
                // space.
                while (p < sWords.Length && ((lines[i] + " " + sWords[p]).Length < width || lines[i] == null))
                {
                    lines[i] += " " + sWords[p];
                    p++;
                }
            }

            foreach (var s in lines) //print only printeed lines
            {
                // Printing stops at the first unused line, and every line is left-aligned.
                if (string.IsNullOrEmpty(s)) break;
                PrintLineAligned(port, s, width, slovenianCharSupport);
            }
        }
    }
}
