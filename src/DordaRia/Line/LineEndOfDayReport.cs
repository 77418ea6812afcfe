/*
 * Prints the end-of-day register report as plain text lines on a character-based printer. The
 * constructor only stores the report data and settings. Print chooses the output path, a serial
 * port or a generic text wrapper, and in both cases PrintReport writes the sections in a fixed
 * order: shop header, author and day, cash diary, payment type summary, turnover, invoice list,
 * tax summary, trailing blank lines and paper cut. Every section lays its text out against the
 * same character width _width and passes the SlovenianCharSupport flag on to LinePrintHelper.
 * Failures are logged and reported through Print's false return instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuabenixPrinterDTO;
using NLog;
using DordaRia.Settings;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Line
{

    /// <summary>
    /// Prints the end of day report on a line printer
    /// </summary>
    public class LineEndOfDayReport
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Maps a diary entry's BillType to its printed label. Only values 1 to 6 are present, so
        /// any other value throws in PrintBillDiary and Print returns false.
        /// </summary>
        readonly Dictionary<int, string>  _billTypeOut = new Dictionary<int, string>()
        {{1, Localize.CashFromInvoicesEnum}, {2, Localize.CashDepositEnum}, {3, Localize.CashWithdrawalEnum},{4, Localize.CashReturnEnum}, {5, Localize.PresonalWithdrawalEnum}, {6, Localize.InvoiceReversalEnum}};

        /// <summary>
        /// Line width in characters. It stays 42 when the serial settings give a width of 0;
        /// otherwise the constructor replaces it with the configured width.
        /// </summary>
        readonly int _width = 42;
        private readonly BillDiary _byPaymentType;
        private readonly BillDiary _diary;
        private readonly List<PosInvSummary> _inv;
        private readonly PosPrinterSettings _printerSet;
        private readonly SettingsManager _settingsManager;
        private readonly string _staffName;
        private readonly TaxSummary _taxes;
        private readonly TurnOverForDay _turnOver;


        public LineEndOfDayReport(SettingsManager settingsManager, BillDiary diary, TurnOverForDay turnOver,
            BillDiary byPaymentType, List<PosInvSummary> inv, TaxSummary taxes, string staffName)
        {
            if (settingsManager.SerialPrinterSettings.Width != 0)
                _width = settingsManager.SerialPrinterSettings.Width;

            _settingsManager = settingsManager;
            _diary = diary;
            _turnOver = turnOver;
            _byPaymentType = byPaymentType;
            _inv = inv;
            _taxes = taxes;
            _staffName = staffName;
            // Header lines and the PrintToSerial choice are read from this printer settings
            // object.
            _printerSet = _settingsManager.PosPrinterSettings;
        }

        /// <summary>
        ///     Prints the end of day report
        /// </summary>
        internal bool Print()
        {
            try
            {
                // With PrintToSerial the report is written straight to a serial port. The using
                // block disposes it, which closes it, even when writing fails.
                if (_printerSet.PrintToSerial)
                    using (var port = new SerialPrinterWraper(_settingsManager.SerialPrinterSettings))
                        PrintReport(port);
                else
                {
                    // Otherwise PrintReport is passed to GenericTextWraper as a delegate. The
                    // using body is empty, so any output must take place inside the wrapper's
                    // construction or disposal.
                    using (var t = new GenericTextWraper(_settingsManager.PosPrinterSettings, PrintReport,
                        _settingsManager.SerialPrinterSettings)){}
                }


                return true;
            }
            catch (Exception exception)
            {
                // Any failure is logged and turned into a false result, for example a bill type
                // without a label or a serial port that cannot be opened.
                Log.Error("Error LineEndOfDayReport - LineEndOfDayReport ", exception);
                return false;
            }
        }


        /// <summary>
        /// Writes the whole report through port; the order of the calls below is the order on
        /// paper. Open comes before any section and Close comes after the cut, so the port is only
        /// in use between them.
        /// </summary>
        private void PrintReport(IPrintLines port)
        {
            //open port (if needed)
            port.Open();
            //Header
            PrintHeader(port);
            PrintReportHeader(port);
            PrintBillDiary(port);
            PrintSummaryByPaymentTypes(port);
            PrintTurnOver(port);
            PrintInvoices(port);
            PrintTaxSummary(port);

            //Add space at end of printing
            LinePrintHelper.AddSpace(port, _settingsManager.SerialPrinterSettings.EndLines);

            // Cut paper
            LinePrintHelper.CutPaper(port, _settingsManager.SerialPrinterSettings.SelectedCutCode);
            //close port (if needed)
            port.Close();
        }

        private void PrintTaxSummary(IPrintLines port)
        {
            // Without tax data the whole section is skipped.
            if (_taxes == null)
                return;

            // The column heading and rule are printed only when at least one rate has tax. Each
            // rate's row below is likewise printed only when its own tax sum is non-zero.
            if (_taxes.Ddv1Sum != 0m || _taxes.Ddv2Sum != 0m)
            {
                LinePrintHelper.GoToNextLine(port);
                var text1 = Localize.PosDDvStopnja;
                var text2 = Localize.PosOsnova;
                var text3 = Localize.PosDDV;
                var text4 = Localize.Sum;

                LinePrintHelper.PrintTab(port, text1, text2, text3, text4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            }

            if (_taxes.Ddv1Sum != 0m)
            {
                var text1 = _taxes.DDV1.ToString("N2") + "%";
                var text2 = _taxes.Base1.ToString("N2");
                var text3 = string.Format(Localize.PercentFormat, _taxes.Ddv1Sum);
                // The last column is base plus tax: Base1 100 and Ddv1Sum 22 print as 122.00.
                var text4 = (_taxes.Base1 + _taxes.Ddv1Sum).ToString("N2");

                LinePrintHelper.PrintTab(port, text1, text2, text3, text4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
            }

            if (_taxes.Ddv2Sum != 0m)
            {
                var text1 = _taxes.DDV2.ToString("N2") + "%";
                var text2 = _taxes.Base2.ToString("N2");
                var text3 = string.Format(Localize.PercentFormat, _taxes.Ddv2Sum);
                var text4 = (_taxes.Base2 + _taxes.Ddv2Sum).ToString("N2");

                LinePrintHelper.PrintTab(port, text1, text2, text3, text4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
            }
        }

        private void PrintInvoices(IPrintLines port)
        {
            LinePrintHelper.GoToNextLine(port);
            // The heading gives the lowest and highest ClientInvoiceID as four digits; IDs 7, 12
            // and 9 give 0007 and 0012. The nullable cast makes an empty list print 0000 for both
            // instead of throwing.
            LinePrintHelper.PrintLineAligned(port,
                Localize.InvoicesIncuded + _inv.Min(x => (int?)x.ClientInvoiceID).GetValueOrDefault().ToString("0000") + Localize.To +
                _inv.Max(x => (int?)x.ClientInvoiceID).GetValueOrDefault().ToString("0000"), _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Center);
            LinePrintHelper.PrintTab(port, Localize.InvoiceNum, Localize.Discount, Localize.Total, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                PrintAlign.Right);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            // The running total adds only each invoice's Total; discounts are shown per row but
            // not added in.
            var total = 0m;
            foreach (var inv in _inv)
            {
                var text1 = inv.ClientInvoiceID.ToString("0000");
                var text2 = inv.Discount.ToString("N2");
                var text3 = inv.Total.ToString("N2");

                LinePrintHelper.PrintTab(port, text1, text2, text3, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                    PrintAlign.Right);

                total += inv.Total;
            }

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            var text5 = Localize.Total;
            var text6 = string.Format(Localize.MoneyFormat, total);
            LinePrintHelper.PrintLeftAndRight(port, text5, text6, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            LinePrintHelper.GoToNextLine(port);
        }

        private void PrintTurnOver(IPrintLines port)
        {
            LinePrintHelper.PrintLineAligned(port, Localize.ByTurnoverType, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Center);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            // Each turnover entry prints as Services or Products with its quantity in brackets,
            // and its sum right-aligned.
            foreach (var ipayment in _turnOver.Turnover)
            {
                var text1 = ipayment.IsService
                    ? Localize.Services + "(" + ipayment.Quantity + ")"
                    : Localize.Products + "(" + ipayment.Quantity + ")";
                var text2 = ipayment.Sum.ToString("N2");
                LinePrintHelper.PrintLeftAndRight(port, text1, text2, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            }

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
        }

        private void PrintSummaryByPaymentTypes(IPrintLines port)
        {
            // Without payment type data the section is skipped.
            if (_byPaymentType == null)
                return;

            LinePrintHelper.PrintLineAligned(port, Localize.ByPaymentType, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Center);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            foreach (var line in _byPaymentType.Bills)
            {
                // The label is truncated to 60 percent of the width so the amount fits on the same
                // row. With the default 42 characters that is (int)25.2 = 25.
                var text1 = LinePrintHelper.TruncateText(line.Name + " (" + line.Quantity + ")", (int) (_width * 0.6));
                var text2 = string.Format(Localize.MoneyFormat, line.Total);
                LinePrintHelper.PrintLeftAndRight(port, text1, text2, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            }

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            // The total line is printed only when there is at least one entry, and it is the sum
            // of the entries' Total values.
            if (_byPaymentType.Bills.Any())
            {
                var text3 = Localize.Total;
                var text4 = string.Format(Localize.MoneyFormat, _byPaymentType.Bills.Sum(x => x.Total));
                LinePrintHelper.PrintLeftAndRight(port, text3, text4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                LinePrintHelper.GoToNextLine(port);
            }
        }

        private void PrintBillDiary(IPrintLines port)
        {
            // Without a diary the cash section is skipped.
            if (_diary == null)
                return;

            LinePrintHelper.PrintLineAligned(port, Localize.CashReport, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Center);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);


            // The opening balance is the first line printed whenever a diary exists.
            var text1 = LinePrintHelper.TruncateText(Localize.CashAtStart, (int) (_width * 0.6));
            var text2 = string.Format(Localize.MoneyFormat, _diary.RegisterAtStart);
            LinePrintHelper.PrintLeftAndRight(port, text1, text2, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            // Each entry prints its bill type label and count, such as the type 2 label followed
            // by (3), with the amount on the right.
            foreach (var line in _diary.Bills)
            {
                text1 = LinePrintHelper.TruncateText(_billTypeOut[line.BillType] + " (" + line.Quantity + ")",
                    (int) (_width * 0.6));
                text2 = string.Format(Localize.MoneyFormat, line.Total);
                LinePrintHelper.PrintLeftAndRight(port, text1, text2, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            }

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            // The closing balance is the diary's RegisterAtEnd, not a sum computed here. It
            // appears only when there was at least one entry.
            if (_diary.Bills.Any())
            {
                text1 = Localize.CashAtEnd;
                text2 = string.Format(Localize.MoneyFormat, _diary.RegisterAtEnd);
                LinePrintHelper.PrintLeftAndRight(port, text1, text2, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                LinePrintHelper.GoToNextLine(port);
            }
        }


        private void PrintReportHeader(IPrintLines port)
        {
            LinePrintHelper.PrintLineAligned(port, Localize.DoneBy + _staffName, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
            LinePrintHelper.PrintLineAligned(port, Localize.DayReport, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
            // The report date is the turnover's Date in the current culture's short date pattern.
            LinePrintHelper.PrintLeftAndRight(port, Localize.ForDayReport, _turnOver.Date.ToString("d"), _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);
        }

        private void PrintHeader(IPrintLines port)
        {
            // Configured header lines come first, each with the header's alignment, followed by a
            // dashed rule of the full width.
            foreach (var txt in _printerSet.Header.Lines)
                LinePrintHelper.PrintLineAligned(port, txt, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, (PrintAlign)_printerSet.Header.Alingment);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
        }
    }
}
