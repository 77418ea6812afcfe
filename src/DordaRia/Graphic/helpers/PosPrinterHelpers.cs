using System;
using System.Drawing;
using DordaRia.Line;

namespace DordaRia.Graphic.helpers
{
    /// <summary>
    /// Draws texts and lines at the position that PrintParams holds.
    /// The last bool of each call ends the line when true.
    /// </summary>
    internal static class PosPrinterHelpers
    {
        /// <summary>
        /// libgdiplus draws the text of a printer page in points (1/72 inch) while it draws lines and measures
        /// in 1/100 inch: its text is scaled down to stand where it was measured
        /// </summary>
        private static readonly float TextScale = OperatingSystem.IsWindows() ? 1f : 0.72f;

        /// <summary>
        /// Left starts the text at XPos. Center and Right ignore XPos and measure the text in the
        /// current PrintFont: text 80 wide on width 280 starts at 100 centred and at 200
        /// right-aligned.
        /// </summary>
        internal static void PrintTextAlign(ref PrintParams pParams, string text, PrintAlign align = PrintAlign.Left,
            bool newLine = true)
        {
            var x = pParams.XPos;
            if (align == PrintAlign.Center)
                x = (pParams.Width - TextTruncator.TextSize(text, pParams.PrintFont)) / 2;
            else if (align == PrintAlign.Right)
                x = pParams.Width - TextTruncator.TextSize(text, pParams.PrintFont);

            DrawText(pParams, text, x, newLine);
        }

        internal static void PrintTextLine(ref PrintParams pParams, string text, bool newLine = false)
        {
            DrawText(pParams, text, pParams.XPos, newLine);
        }

        /// <summary>
        /// Prints the text so that it ends at XPos
        /// </summary>
        internal static void PrintTextLineRightToLeft(ref PrintParams pParams, string text, bool newLine = false)
        {
            // With XPos 186 and text 40 wide, the text starts at 146.
            DrawText(pParams, text, pParams.XPos - TextTruncator.TextSize(text, pParams.PrintFont), newLine);
        }

        internal static void PrintTextLineRightToLeft(ref PrintParams pParams, decimal amount, bool newLine = false)
        {
            PrintTextLineRightToLeft(ref pParams, string.Format(Localize.MoneyFormat, amount), newLine);
        }

        internal static void DrawLine(ref PrintParams pParams)
        {
            // The line spans the full width at YPos, then YPos moves down 3 so the next text does
            // not sit on the line.
            pParams.Graphics.DrawLine(Pens.Black, 0, pParams.YPos, pParams.Width, pParams.YPos);
            pParams.YPos += 3;
        }

        private static void DrawText(PrintParams pParams, string text, float x, bool newLine)
        {
            if (pParams.SlovenianCharSupport)
                LinePrintHelper.RemoveSloChars(ref text);

            // The scale applies to the position as well as the glyphs, so off Windows x 100 is
            // drawn at 72. Save and Restore keep the scale from reaching DrawLine and later text.
            var state = pParams.Graphics.Save();
            pParams.Graphics.ScaleTransform(TextScale, TextScale);
            pParams.Graphics.DrawString(text, pParams.PrintFont, Brushes.Black, x, pParams.YPos);
            pParams.Graphics.Restore(state);
            if (newLine)
                pParams.GoToNextLine();
        }
    }
}
