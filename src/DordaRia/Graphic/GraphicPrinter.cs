/*
 * Sends one IPosPrint document to the printer named in the settings through
 * System.Drawing.Printing. Print builds a PrintDocument, hooks pd_PrintPage, prints and unhooks
 * it. The page handler passes the page Graphics to the document's own Print and ends the job after
 * one page. Failures are logged and reported to the caller as false.
 */
using System;
using System.Drawing.Printing;
using QuabenixPrinterDTO.Settings;
using NLog;

namespace DordaRia.Graphic
{
    internal class GraphicPrinter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly PosPrinterSettings _printerSet;
        private readonly IPosPrint _toPrint;

        internal GraphicPrinter(PosPrinterSettings printerSet, IPosPrint toPrint)
        {
            _printerSet = printerSet;
            _toPrint = toPrint;
        }

        internal bool Print()
        {
            try
            {
                using (var pd = new PrintDocument()
                {
                    PrinterSettings =
                    {
                        PrinterName = _printerSet.PrinterName
                    } })
                {
                    pd.PrintPage += pd_PrintPage;
                    pd.Print();
                    pd.PrintPage -= pd_PrintPage;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from setting up or printing the job is logged and turned into a
                // false result.
                Log.Error("Error Print - GraphicPrinter ", ex);
                return false;
            }
        }

        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {

                _toPrint.Print(e.Graphics, _printerSet);

            }
            catch (Exception ex)
            {
                Log.Error("Error pd_PrintPage - GraphicPrinter ", ex);
                // Rethrown after logging so the error is not swallowed inside the event handler.
                throw;
            }

            // The whole document is drawn on a single page; it is never split across pages.
            e.HasMorePages = false;

        }
    }
}
