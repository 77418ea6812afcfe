using System;
using System.Drawing;

namespace DordaRia.Graphic.helpers
{
    /// <summary>
    /// The page a document is drawn on: where the next text goes, the printable width and the fonts
    /// </summary>
    internal class PrintParams : IDisposable
    {
        // A narrow font: the documents leave 30 (1/100 inch) for an amount beside a truncated name
        private const string FontName = "Arial Narrow";

        private readonly Font _normalFont = new Font(FontName, 7);
        private readonly Font _totalFont = new Font(FontName, 10, FontStyle.Bold);
        private readonly Font _invoiceNumFont = new Font(FontName, 8, FontStyle.Bold);

        internal PrintParams(Graphics g, float xPos, float yPos, float width, bool slovenianCharSupport)
        {
            Graphics = g;
            XPos = xPos;
            YPos = yPos;
            Width = width;
            SlovenianCharSupport = slovenianCharSupport;
            PrintFont = _normalFont;
        }

        internal Graphics Graphics { get; }
        internal float XPos { get; set; }
        internal float YPos { get; set; }
        internal float Width { get; }
        internal bool SlovenianCharSupport { get; }
        internal Font PrintFont { get; private set; }

        internal void UseNormalFont()
        {
            PrintFont = _normalFont;
        }

        /// <summary>
        /// The larger font of totals and of the header's first two lines
        /// </summary>
        internal void UseTotalFont()
        {
            PrintFont = _totalFont;
        }

        internal void UseInvoiceNumFont()
        {
            PrintFont = _invoiceNumFont;
        }

        internal void GoToNextLine()
        {
            YPos += PrintFont.GetHeight(Graphics);
        }

        public void Dispose()
        {
            _normalFont.Dispose();
            _totalFont.Dispose();
            _invoiceNumFont.Dispose();
        }
    }
}
