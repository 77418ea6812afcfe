/*
 * Prints a monthly tax summary receipt for the month and year held in a TaxesMonthSummray. Print
 * creates a PrintParams cursor and then prints the shop header, a centered month name and year, a
 * rule, the tax breakdown through PosBasics.PrintTaxes, the current date and time, and the footer
 * lines from the settings. The cursor is kept in a field so Dispose can release it. Any exception
 * during drawing is logged and rethrown.
 */
using System;
using System.Drawing;
using System.Globalization;
using DordaRia.Graphic.helpers;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
using NLog;

namespace DordaRia.Graphic
{
    public class MonthTaxes : IPosPrint
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly TaxesMonthSummray _toPrintSummray;

        private PrintParams _printParms;

        public MonthTaxes(TaxesMonthSummray toPrintSummray)
        {
            _toPrintSummray = toPrintSummray;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Print(Graphics g, PosPrinterSettings printerSet)
        {
            try
            {
                _printParms = new PrintParams(g, 0, 5, printerSet.PrintWidth, printerSet.SlovenianCharSupport);
                _printParms.YPos += 3;

                PosBasics.PrintHeader(printerSet, ref _printParms, true);

                _printParms.YPos += 5;

                _printParms.UseInvoiceNumFont();
                // The month name comes from the current culture and is title-cased, since some
                // cultures give it in lower case; GetMonthName throws ArgumentOutOfRangeException
                // for a Month outside 1 to 13.
                PosPrinterHelpers.PrintTextAlign(ref _printParms, CultureInfo.CurrentCulture.TextInfo.ToTitleCase(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(_toPrintSummray.Month) + " " + _toPrintSummray.Year.ToString()), PrintAlign.Center, true);
                _printParms.UseNormalFont();
                _printParms.YPos += 2;
                PosPrinterHelpers.DrawLine(ref _printParms);
                PosBasics.PrintTaxes(ref _printParms, _toPrintSummray);
                _printParms.GoToNextLine();
                _printParms.YPos += 2;
                // The date and time printed are the moment of printing, not the month being
                // reported.
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceDate + DateTime.Now.ToShortDateString(), PrintAlign.Left, false);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceTime + DateTime.Now.ToShortTimeString(), PrintAlign.Right);

                _printParms.GoToNextLine();

                foreach (var str in printerSet.Footer.Lines)
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, str, (PrintAlign) printerSet.Footer.Alingment, true);
            }
            catch (Exception ex)
            {
                Log.Error("Error Print - MonthTaxes ", ex);
                throw;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // _printParms is null if Print was never called or failed before the cursor was
            // created.
            if (disposing && _printParms != null)
                _printParms.Dispose();
        }
    }
}
