/*
 * Draws an end-of-day cash register report onto a Graphics surface as one continuous receipt. The
 * constructor only stores the data it is given. Print creates a PrintParams cursor from the
 * printer settings and prints the shop header. It then calls the section methods in a fixed order:
 * operator and date, cash diary, payment types, turnover, invoice list and taxes, followed by the
 * footer lines from the settings. Every section method works on the same PrintParams object and
 * moves its Y position, so each section starts where the previous one ended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DordaRia.Graphic.helpers;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Graphic
{
    internal class EndOfDayReport : IPosPrint
    {
        /// <summary>
        /// Maps diary BillType codes to localized row labels for the cash section; a bill whose
        /// BillType is not one of the keys 1 to 6 makes the lookup in PrintBillDiary throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, string> _billTypeOut = new Dictionary<int, string>
        {
            {1, Localize.CashFromInvoicesEnum},

            {2, Localize.CashDepositEnum},

            {3, Localize.CashWithdrawalEnum},

            {4, Localize.CashReturnEnum},

            {5, Localize.PresonalWithdrawalEnum},

            // bill reversal (storno racuna)
            {6, Localize.InvoiceReversalEnum}
        };

        /// <summary>
        /// May be null, in which case the payment-type section is left out of the receipt.
        /// </summary>
        private readonly BillDiary _byPaymentType;
        /// <summary>
        /// May be null, in which case the cash section is left out; _turnOver and _inv are used
        /// without such a check.
        /// </summary>
        private readonly BillDiary _diary;
        private readonly List<PosInvSummary> _inv;
        private readonly string _staffName;

        private readonly TaxSummary _taxes;
        private readonly TurnOverForDay _turnOver;
        /// <summary>
        /// Holds the cursor created in Print so that Dispose can release it afterwards.
        /// </summary>
        private PrintParams _pParams;

        internal EndOfDayReport(BillDiary diary, TurnOverForDay turnOver, BillDiary byPaymentType, List<PosInvSummary> inv, TaxSummary taxes, string staffName)
        {
            _diary = diary;
            _turnOver = turnOver;
            _byPaymentType = byPaymentType;
            _inv = inv;
            _taxes = taxes;
            _staffName = staffName;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Print(Graphics g, PosPrinterSettings printerSet)
        {
            _pParams = new PrintParams(g, 0, 5, printerSet.PrintWidth, printerSet.SlovenianCharSupport);

            // Passed by ref, so PosBasics can advance the cursor held in the field and the
            // sections below continue under the header.
            PosBasics.PrintHeader(printerSet, ref _pParams, true);
            
            _pParams.GoToNextLine();
            
            // The call order below is the layout of the receipt from top to bottom; the extra
            // GoToNextLine separates the cash section from the payment-type section.
            PrintReportHeader(_pParams);
            PrintBillDiary(_pParams);
            _pParams.GoToNextLine();
            PrintSummaryByPaymentTypes(_pParams);
            PrintTurnOver(_pParams);
            PrintInvoices(_pParams);
            PrintTaxSummary(_pParams);
            // Footer alignment is stored in the settings as a number and cast to PrintAlign for
            // each line.
            foreach (var str in printerSet.Footer.Lines)
                PosPrinterHelpers.PrintTextAlign(ref _pParams, str, (PrintAlign)printerSet.Footer.Alingment, true);
        }

        private void PrintTaxSummary(PrintParams pParams)
        {
            PosBasics.PrintTaxes(ref pParams, _taxes);
        }

        private void PrintReportHeader(PrintParams pParams)
        {
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.DoneBy + _staffName, PrintAlign.Left);
            // Small fixed vertical gaps separate the operator line, the report title and the date
            // line.
            pParams.YPos += 3;
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.DayReport, PrintAlign.Left);
            
            pParams.YPos += 3;

            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.ForDayReport, PrintAlign.Left, false);
            // Spaces are removed from the short date so cultures that put spaces between date
            // parts still fit it on the right of the line.
            PosPrinterHelpers.PrintTextAlign(ref pParams, _turnOver.Date.ToShortDateString().Replace(" ", "") + " " + _turnOver.Date.ToShortTimeString(), PrintAlign.Right);
            pParams.UseNormalFont();
            pParams.GoToNextLine();
        }

        private void PrintTurnOver(PrintParams pParams)
        {
            pParams.YPos += 16;
            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.ByTurnoverType, PrintAlign.Center);
            pParams.YPos += 2;
            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.YPos += 4;
            pParams.UseNormalFont();
            // One row per turnover entry, labelled as services or products by IsService with the
            // quantity in brackets; for example 3 service items summing to 45.5 print the services
            // label with "(3)" and "45.50" on the right.
            foreach (var x in _turnOver.Turnover)
            {
                PosPrinterHelpers.PrintTextAlign(ref pParams, x.IsService ? Localize.Services+"(" + x.Quantity + ")" : Localize.Products+"(" + x.Quantity + ")", PrintAlign.Left, false);
                PosPrinterHelpers.PrintTextAlign(ref pParams, x.Sum.ToString("N2"), PrintAlign.Right);
            }

            pParams.YPos += 4;
            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.YPos += 2;
        }

        private void PrintSummaryByPaymentTypes(PrintParams pParams)
        {
            if (_byPaymentType == null)
                return;
            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.ByPaymentType, PrintAlign.Center);
            pParams.UseNormalFont();
            pParams.YPos += 2;

            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.YPos += 2;
            //  for each payment type print bill summery
            foreach (var x in _byPaymentType.Bills)
            {
                // The label is cut to the print width minus 30 so it leaves room for the
                // right-aligned amount.
                var text = TextTruncator.TruncateText(x.Name + " (" + x.Quantity + ")", (int)pParams.Width - 30, pParams);
                PosPrinterHelpers.PrintTextLine(ref pParams, text);

                text = string.Format(Localize.MoneyFormat, x.Total);
                PosPrinterHelpers.PrintTextAlign(ref pParams, text, PrintAlign.Right);
            }

            pParams.YPos += 2;

            PosPrinterHelpers.DrawLine(ref pParams);

            pParams.YPos += 5;
            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextLine(ref pParams, Localize.Sum);
            // sum all payment types
            if (_byPaymentType.Bills.Any())
            {
                var text = string.Format(Localize.MoneyFormat, _byPaymentType.Bills.Sum(x => x.Total));
                
                PosPrinterHelpers.PrintTextAlign(ref pParams, text, PrintAlign.Right, false);
                pParams.GoToNextLine();
            }
        }

        private void PrintBillDiary(PrintParams pParams)
        {
            if (_diary == null)
                return;

            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.CashReport, PrintAlign.Center);
            pParams.UseNormalFont();
            pParams.YPos += 2;

            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.YPos += 2;

            // The opening register amount is printed before the per-type rows.
            var text = TextTruncator.TruncateText(Localize.CashAtStart, (int)pParams.Width - 30, pParams);
            PosPrinterHelpers.PrintTextLine(ref pParams, text);
            text = string.Format(Localize.MoneyFormat, _diary.RegisterAtStart);
            PosPrinterHelpers.PrintTextAlign(ref pParams, text, PrintAlign.Right);

            foreach (var x in _diary.Bills)
            {
                text = TextTruncator.TruncateText(_billTypeOut[x.BillType] + " (" + x.Quantity + ")", (int)pParams.Width - 30, pParams);
                PosPrinterHelpers.PrintTextLine(ref pParams, text);
                // Negative totals are shown as the formatted absolute value with a trailing minus
                // sign, so -12.5 prints the formatted 12.5 followed by "-".
                text = string.Format(Localize.MoneyFormat, Math.Abs(x.Total)) + (x.Total < 0 ? "-" : "");
                PosPrinterHelpers.PrintTextAlign(ref pParams, text, PrintAlign.Right);
            }

            pParams.YPos += 2;

            PosPrinterHelpers.DrawLine(ref pParams);

            pParams.YPos += 5;
            pParams.UseInvoiceNumFont();
            PosPrinterHelpers.PrintTextLine(ref pParams, Localize.CashAtEnd);
            // The closing amount comes straight from RegisterAtEnd; it is not computed from the
            // rows printed above.
            var ending = string.Format(Localize.MoneyFormat, _diary.RegisterAtEnd);
            PosPrinterHelpers.PrintTextAlign(ref pParams, ending, PrintAlign.Right, false);
            pParams.GoToNextLine();
        }

        private void PrintInvoices(PrintParams pParams)
        {
            pParams.GoToNextLine();
            pParams.UseInvoiceNumFont();
            // The int? cast makes Min and Max return null on an empty list instead of throwing, so
            // the range then prints as "0000" to "0000"; IDs 7 and 12 give "0007" to "0012".
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.InvoicesIncuded + _inv.Min(x => (int?)x.ClientInvoiceID).GetValueOrDefault().ToString("0000")
                                                 + Localize.To + _inv.Max(x => (int?)x.ClientInvoiceID).GetValueOrDefault().ToString("0000"), PrintAlign.Center, true);

            pParams.YPos += 3;

            PosPrinterHelpers.PrintTextLine(ref pParams, Localize.InvoiceNum);

            // The Discount and Total columns are anchored at two thirds and at the full width,
            // e.g. 200 and 300 for a width of 300, and printed right to left from there.
            pParams.XPos = pParams.Width / 3 * 2;
            PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, Localize.Discount);

            pParams.XPos = pParams.Width / 3 * 3;
            PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, Localize.Total);

            pParams.XPos = 0;
            pParams.GoToNextLine();

            pParams.YPos += 2;
            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.YPos += 2;
            pParams.UseNormalFont();

            // Accumulates the invoice totals for the closing Total line.
            decimal sum = 0;
            foreach (var x in _inv)
            {
                PosPrinterHelpers.PrintTextLine(ref pParams, x.ClientInvoiceID.ToString("0000"));

                pParams.XPos = pParams.Width / 3 * 2;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, x.Discount.ToString("N2"));

                pParams.XPos = pParams.Width / 3 * 3;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, x.Total);

                // XPos is reset so the next row starts again at the left margin.
                pParams.XPos = 0;
                pParams.GoToNextLine();

                sum += x.Total;
            }

            PosPrinterHelpers.DrawLine(ref pParams);
            pParams.UseTotalFont();
            PosPrinterHelpers.PrintTextAlign(ref pParams, Localize.Total, PrintAlign.Left, false);
            var text = string.Format(Localize.MoneyFormat, sum);
            PosPrinterHelpers.PrintTextAlign(ref pParams, text, PrintAlign.Right, false);
            pParams.GoToNextLine();
            pParams.YPos += 3;
            pParams.UseNormalFont();
        }

        protected virtual void Dispose(bool disposing)
        {
            // _pParams is null if Print was never called, hence the check.
            if (disposing && _pParams != null)
                _pParams.Dispose();
        }
    }
}
