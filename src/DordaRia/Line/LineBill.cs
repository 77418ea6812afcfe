/*
 * Prints a cash register bill as fixed-width text lines: header rows, an optional staff line, the
 * heading, bill number, date and time, the bill type label and the cash amount, then a paper feed
 * and cut. Print chooses the output channel from PosPrinterSettings.PrintToSerial. It hands
 * PrintReport either a serial port wrapper or, as a callback, a generic text wrapper; both
 * implement IPrintLines. Any exception while printing, including an unknown bill type, is logged
 * and returned as false.
 */
using System;
using System.Collections.Generic;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using NLog;

namespace DordaRia.Line
{
    public class LineBill
    {
        private readonly PrintBill _bill;
        private readonly QuabenixPrinterDTO.Settings.PosPrinterSettings _printerSet;
        private readonly SettingsManager _settingsManager;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// Characters per line: 42 unless the serial settings give a nonzero width. That width is
        /// used even when printing to the generic text printer.
        /// </summary>
        private readonly int _width = 42;
        
        /// <summary>
        /// Maps BillTypeID to its label. An ID outside 1 to 6 throws KeyNotFoundException in
        /// PrintReport, which Print catches and returns as false. Labels are read once per
        /// instance, in the culture current when the LineBill is built.
        /// </summary>
        private readonly Dictionary<int, string> _billTypeOut = new Dictionary<int, string>()
        {
            { 1, Localize.CashFromInvoicesEnum },
            { 2, Localize.CashDepositEnum },
            { 3, Localize.CashWithdrawalEnum },
            { 4, Localize.CashReturnEnum },
            { 5, Localize.PresonalWithdrawalEnum },
            { 6, Localize.InvoiceReversalEnum }
        };

        public LineBill(SettingsManager settingsManager, PrintBill bill)
        {
            _settingsManager = settingsManager;
            _bill = bill;
            if (_settingsManager.SerialPrinterSettings.Width != 0) _width = _settingsManager.SerialPrinterSettings.Width;
            _printerSet = _settingsManager.PosPrinterSettings;
        }

        internal bool Print()
        {
            try
            {
                if (_printerSet.PrintToSerial)
                {
                    using (var port = new SerialPrinterWraper(_settingsManager.SerialPrinterSettings))
                    {
                        PrintReport(port);
                    }
                }
                else
                {
                    // The using has an empty body and PrintReport is only passed as a callback.
                    // Any printing therefore happens inside the wrapper's construction or
                    // disposal.
                    using (var port = new GenericTextWraper(_settingsManager.PosPrinterSettings, PrintReport,
                               _settingsManager.SerialPrinterSettings)) ;
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Error("Error LineEndOfDayReport - LineEndOfDayReport ", e);
                return false;
            }
        }

        /// <summary>
        /// Open comes first and Close last. If a step in between throws, Close is skipped and the
        /// exception propagates to Print.
        /// </summary>
        private void PrintReport(IPrintLines port)
        {
            port.Open();

            // Header
            PrintHeader(port);

            // StaffPrintLoc 1 puts the staff line right after the header, with prefix and name
            // joined without a space and no length check. StaffPrintLoc -1 puts it at the end
            // instead.
            if (_printerSet.StaffPrint && _printerSet.StaffPrintLoc == 1)
                LinePrintHelper.PrintLineAligned(port, _printerSet.StaffPrefix + _bill.StaffName, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                    (PrintAlign)_printerSet.StaffPrintAlign);

            LinePrintHelper.PrintLineAligned(port, Localize.BillHeading, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            LinePrintHelper.PrintLineAligned(port, _bill.Number, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);


            var dateTime = Localize.PosInvoiceDate + _bill.DateBill.ToShortDateString();
            var dateTime1 = Localize.PosInvoiceTime + _bill.DateBill.ToShortTimeString();

            LinePrintHelper.PrintLeftAndRight(port, dateTime, dateTime1, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);


            LinePrintHelper.GoToNextLine(port);

            // The label is cut to 60% of the width: a width of 42 gives (int)25.2 = 25 characters.
            var billOut = LinePrintHelper.TruncateText(_billTypeOut[_bill.BillTypeID], (int)(_width * 0.6));
            LinePrintHelper.PrintLineAligned(port, billOut, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);




            var transaction = Localize.PosTotalToPay;
            // The currency symbol, a space, then Cash formatted through MoneyFormat under the
            // thread's culture.
            var transactionVal = Localize.CurrencySymbol + " " +
                                 string.Format(Localize.MoneyFormat, _bill.Cash);


            LinePrintHelper.PrintLeftAndRight(port, transaction, transactionVal, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);



            LinePrintHelper.GoToNextLine(port);
            if (_printerSet.StaffPrint && _printerSet.StaffPrintLoc == -1)
            {
                var fullStaff = _printerSet.StaffPrefix + " " + _bill.StaffName;
                // Prefix, space and name share one line only when the total is shorter than the
                // width. For example, a 10-character prefix and a 35-character name give 46, so at
                // width 42 they print on two lines.
                if (fullStaff.Length < _width)
                {
                    LinePrintHelper.PrintLineAligned(port, fullStaff, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.StaffPrintAlign);
                }
                else
                {
                    LinePrintHelper.PrintLineAligned(port, _printerSet.StaffPrefix, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.StaffPrintAlign);
                    LinePrintHelper.PrintLineAligned(port, _bill.StaffName, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.StaffPrintAlign);
                }
            }


            // Feeds EndLines lines, then sends the cut code selected in the serial settings.
            LinePrintHelper.AddSpace(port, _settingsManager.SerialPrinterSettings.EndLines);
            LinePrintHelper.CutPaper(port, _settingsManager.SerialPrinterSettings.SelectedCutCode);

            port.Close();
        }

        private void PrintHeader(IPrintLines port)
        {
            // All header rows share one alignment, Header.Alingment cast to PrintAlign, and a
            // dashed rule closes the header.
            foreach (var row in _printerSet.Header.Lines)
                LinePrintHelper.PrintLineAligned(port, row, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                    (PrintAlign)_printerSet.Header.Alingment);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
        }
    }
}
