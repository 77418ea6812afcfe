using System.Collections.Generic;
using System.Drawing;

namespace DordaRia.Graphic.helpers
{
    /// <summary>
    /// Measures texts in the printer's unit (1/100 inch) and fits them to a width
    /// </summary>
    internal static class TextTruncator
    {
        private static readonly object MeasureLock = new object();
        private static readonly Graphics Measure = CreateMeasureGraphics();

        private static Graphics CreateMeasureGraphics()
        {
            var bitmap = new Bitmap(1, 1);
            bitmap.SetResolution(100, 100);
            return Graphics.FromImage(bitmap);
        }

        internal static float TextSize(string text, Font font)
        {
            lock (MeasureLock)
                return Measure.MeasureString(text, font).Width;
        }

        /// <summary>
        /// Cuts the text and ends it with "..." when it is wider than maxWidth
        /// </summary>
        internal static string TruncateText(string text, int maxWidth, PrintParams pParams)
        {
            if (TextSize(text, pParams.PrintFont) <= maxWidth)
                return text;

            var length = text.Length;
            while (length > 0 && TextSize(text.Substring(0, length) + "...", pParams.PrintFont) > maxWidth)
                length--;
            return text.Substring(0, length) + "...";
        }

        /// <summary>
        /// Splits the text at spaces into lines no wider than width
        /// </summary>
        internal static List<string> SplitIntoLines(string text, int width, Font font)
        {
            var lines = new List<string>();
            var line = "";
            foreach (var word in text.Split(' '))
            {
                var next = line.Length == 0 ? word : line + " " + word;
                if (TextSize(next, font) <= width)
                {
                    line = next;
                    continue;
                }

                if (line.Length > 0)
                    lines.Add(line);
                line = word;
            }

            lines.Add(line);
            return lines;
        }
    }
}
