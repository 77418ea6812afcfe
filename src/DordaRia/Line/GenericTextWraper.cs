/*
 * Prints a report through the Windows print system by drawing text lines onto a single page. The
 * constructor starts the print job at once. PrintDocument raises PrintPage, and pd_PrintPage
 * stores the page arguments and passes this object to the report callback. Write and WriteLine
 * then draw onto that page, and _yPos moves down one font height per line. Every draw uses the
 * same font, which Dispose releases.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using QuabenixPrinterDTO.Settings;
using NLog;

namespace DordaRia.Line
{
    public class GenericTextWraper : IPrintLines
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly Font _defaultFont;
        private readonly SerialPrinterSettings _serialSettings;
        private readonly Action<IPrintLines> _writeReportFunc;
        /// <summary>
        /// Never assigned, so it stays 0 and every line is drawn at x = 0.
        /// </summary>
        private readonly float xPos;
        private PrintPageEventArgs _ev;
        private float _yPos;

        public GenericTextWraper(PosPrinterSettings posPrintSettings, Action<IPrintLines> writeReportFunc, SerialPrinterSettings serialSettings)
        {
            _writeReportFunc = writeReportFunc;
            _serialSettings = serialSettings;

            _defaultFont = new Font(posPrintSettings.FontName, posPrintSettings.FontSize);

            // Print runs the whole report before the constructor returns. On failure the font is
            // released here, because the caller never receives an instance it could dispose.
            try
            {
                using (var pd = new PrintDocument())
                {
                    pd.PrinterSettings.PrinterName = posPrintSettings.PrinterName;
                    pd.PrintPage += pd_PrintPage;
                    pd.Print();
                }
            }
            catch (Exception e)
            {
                Log.Error("Error GenericTextWraper - GenericTextWraper ", e);
                _defaultFont.Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool CanCutPaper()
        {
            return false;
        }

        public void Write(string text)
        {
            // Outside a PrintPage callback there is no Graphics to draw on, so the text is
            // dropped. Write does not advance _yPos, so the next write lands on the same line.
            if (_ev == null)
                return;

            _ev.Graphics.DrawString(text, _defaultFont, Brushes.Black, xPos, _yPos);
        }

        public void WriteLine(string text)
        {
            if (_ev == null)
                return;

            _ev.Graphics.DrawString(text, _defaultFont, Brushes.Black, xPos, _yPos);
            GoToNextLine(_ev.Graphics, _defaultFont, ref _yPos);
        }

        public void CutPaper()
        {
            
        }

        public void WaitPerLine()
        {
            if (_serialSettings.LinePrintWait != 500) { Thread.Sleep(_serialSettings.LinePrintWait); }
        }

        public void Open()
        {
         
        }

        public void Close()
        {
           
        }


        void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            _ev = e;
            _writeReportFunc(this);
            // Everything the callback drew goes onto one page; no further PrintPage call follows.
            _ev.HasMorePages = false;
        }

        private void GoToNextLine(Graphics graphics, Font printFont, ref float yPos)
        {
            // Line height comes from the font measured against the page's Graphics, so it follows
            // the printer's resolution.
            yPos += printFont.GetHeight(graphics);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) { _defaultFont?.Dispose(); }
        }
    }
}
