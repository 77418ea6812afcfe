/*
 * Renders a cash bill, such as a deposit, withdrawal or return, onto a Graphics surface for a
 * receipt printer. Print creates a PrintParams cursor from the printer settings. It then moves
 * that cursor down the page while the PosPrinterHelpers calls draw the header, an optional staff
 * line, the bill number, date and time, the bill type label and the cash total. The cursor is kept
 * in a field so Dispose can release it; Dispose does nothing if Print never ran.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using DordaRia.Graphic.helpers;
using NLog;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'PrintDocument' is unsupported on: 'ios', 'android', 'tvos', 'macos'

namespace DordaRia.Graphic
{
    public class BillPrinter : IPosPrint
    {

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Default constructor 
        /// </summary>
        /// <param name="bill"></param>
        public BillPrinter(PrintBill bill)
        {
            _bill = bill;
        }

        /// <summary>
        /// Maps BillTypeID to the label printed between the two rules. Only IDs 1 to 6 exist, so
        /// any other ID makes the indexer throw KeyNotFoundException inside Print, where it is
        /// logged and rethrown.
        /// </summary>
        readonly Dictionary<int, string> _billTypeOut = new Dictionary<int, string>() { { 1, Localize.CashFromInvoicesEnum }, { 2, Localize.CashDepositEnum }, { 3, Localize.CashWithdrawalEnum }, { 4, Localize.CashReturnEnum }, 
            { 5, Localize.PresonalWithdrawalEnum }, { 6, Localize.InvoiceReversalEnum } };

        private readonly PrintBill _bill;
        /// <summary>
        /// Created fresh by each Print call and passed by ref to the helpers, which advance its
        /// YPos. It stays null until Print runs.
        /// </summary>
        private PrintParams _printParms;

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public void Print(Graphics g, PosPrinterSettings printerSet)
        {
            try
            {
                //Print header
                _printParms = new PrintParams(g,0, 5, printerSet.PrintWidth,printerSet.SlovenianCharSupport);


                _printParms.YPos += 3;

                PosBasics.PrintHeader(printerSet, ref _printParms);
                _printParms.YPos += 5;

                // StaffPrintLoc 1 places the staff name directly under the header; -1 places it
                // after the total at the bottom.
                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == 1)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix + " " + _bill.StaffName,
                        (PrintAlign)printerSet.StaffPrintAlign, newLine: true);

                    _printParms.YPos += 5;
                }


                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.BillHeading, PrintAlign.Left,newLine: true);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.BillNumber + _bill.Number, PrintAlign.Left, newLine: true);

                _printParms.YPos += 5;
                // newLine false keeps the cursor on the same row, so the right-aligned time shares
                // the line with the left-aligned date.
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceDate +  _bill.DateBill.ToShortDateString(), PrintAlign.Left, newLine: false);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceTime + _bill.DateBill.ToShortTimeString(), PrintAlign.Right,newLine: true);
                _printParms.YPos += 3;

                PosPrinterHelpers.DrawLine(ref _printParms);
             
                _printParms.GoToNextLine();
                // The bill type label is cut to the print width less 30 units so it stays on one
                // row.
                var txtTrun=TextTruncator.TruncateText(_billTypeOut[_bill.BillTypeID], (int)(_printParms.Width-30),_printParms);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, txtTrun, PrintAlign.Left, newLine: true);
                PosPrinterHelpers.DrawLine(ref _printParms);

                PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.PosTotalToPay, newLine: false);
                var txt = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat, _bill.Cash);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, txt, PrintAlign.Right, newLine: true);
                _printParms.GoToNextLine();
                //Print footer

                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == -1)
                {
                    txt = printerSet.StaffPrefix + " " + _bill.StaffName;
                    // If prefix and name fit together they share one row. Otherwise the prefix
                    // gets its own row and the name, truncated to the full width, goes on the next
                    // one.
                    if (TextTruncator.TextSize(txt, _printParms.PrintFont)<_printParms.Width)
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, txt, (PrintAlign)printerSet.StaffPrintAlign, newLine: true);
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix, (PrintAlign)printerSet.StaffPrintAlign, newLine: true);
                        txt = TextTruncator.TruncateText(_bill.StaffName, (int)_printParms.Width, _printParms);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, txt, (PrintAlign)printerSet.StaffPrintAlign, newLine: true);
                    }

                    _printParms.YPos += 5;
                }


            }
            catch (Exception ex)
            {
                // The error is logged and rethrown, so the caller still sees the failure.
                Log.Error("Error Print - BillPrinter ", ex);
                throw;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _printParms != null)
                _printParms.Dispose();
        }

    }
}
