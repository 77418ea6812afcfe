/*
 * Prints a monthly tax summary as fixed-width text: header rows, a table with one row per rate
 * whose tax is nonzero, the print date and time, then a paper feed and cut. Print picks the serial
 * or generic text output channel the same way LineBill does. Any exception is logged and returned
 * as false. Column values are formatted with the thread's current culture.
 */
using DordaRia.Settings;
using QuabenixPrinterDTO;
using NLog;
using System;

namespace DordaRia.Line
{
    public class LineMonthTaxes
    {
        private readonly QuabenixPrinterDTO.Settings.PosPrinterSettings _printerSet;
        private readonly SettingsManager _settingsManager;

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();


        /// <summary>
        /// 42 characters unless the serial settings give a nonzero width.
        /// </summary>
        private readonly int _width = 42;

        /// <summary>
        /// The monthly summary is held through its Taxes type. Only the two sets of rate, base and
        /// tax sum are read from it.
        /// </summary>
        private readonly Taxes _taxes;
        
        public LineMonthTaxes(SettingsManager settingsManager, TaxesMonthSummray taxesMonth)
        {
            _settingsManager = settingsManager;
            _taxes = taxesMonth;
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
                    // Here too the using has an empty body; PrintReport reaches the wrapper only
                    // as a callback.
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
        /// The date and time come from the clock at print time, not from the summary, and print
        /// after the tax table.
        /// </summary>
        private void PrintReport(IPrintLines port) {
            port.Open();

            // Header
            PrintHeader(port);


            PrintTaxSummary(port);


            var dateTime = Localize.PosInvoiceDate + DateTime.Now.ToShortDateString();
            var dateTime1 = Localize.PosInvoiceTime + DateTime.Now.ToShortTimeString();

            LinePrintHelper.PrintLeftAndRight(port, dateTime, dateTime1, _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport);

            LinePrintHelper.AddSpace(port, _settingsManager.SerialPrinterSettings.EndLines);
            LinePrintHelper.CutPaper(port, _settingsManager.SerialPrinterSettings.SelectedCutCode);

            port.Close();
        }

        private void PrintTaxSummary(IPrintLines port)
        {
            // The column heading and rule appear only if at least one rate has tax. With both sums
            // zero, the whole table is omitted.
            if (_taxes.Ddv1Sum != decimal.Zero || _taxes.Ddv2Sum != decimal.Zero)
            {
                LinePrintHelper.GoToNextLine(port);
                string d1 = Localize.PosDDvStopnja, d2 = Localize.PosOsnova,
                    d3 = Localize.PosDDV, d4 = Localize.Sum;
                // Four columns: the first is left aligned and the three numeric ones are right
                // aligned.
                LinePrintHelper.PrintTab(port, d1, d2, d3, d4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left,
                    PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
            }

            // A rate is listed only when its tax sum is nonzero, even if its base is not.
            if (_taxes.Ddv1Sum != decimal.Zero)
            {
                // Example: DDV1 22, Base1 100 and Ddv1Sum 22 give the rate "22,00%", the base
                // "100,00", the tax through PercentFormat, and the total "122,00" under sl-SI's
                // comma decimal separator.
                string d1 = _taxes.DDV1.ToString("N2") + "%", d2 = _taxes.Base1.ToString("N2"),
                    d3 = string.Format(Localize.PercentFormat, _taxes.Ddv1Sum),
                    d4 = (_taxes.Base1 + _taxes.Ddv1Sum).ToString("N2");
                LinePrintHelper.PrintTab(port, d1, d2, d3, d4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left,
                    PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
            }

            if (_taxes.Ddv2Sum != decimal.Zero)
            {
                string d1 = _taxes.DDV2.ToString("N2") + "%", d2 = _taxes.Base2.ToString("N2"),
                    d3 = string.Format(Localize.PercentFormat, _taxes.Ddv2Sum),
                    d4 = (_taxes.Base2 + _taxes.Ddv2Sum).ToString("N2");
                LinePrintHelper.PrintTab(port, d1, d2, d3, d4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left,
                    PrintAlign.Right,
                    PrintAlign.Right, PrintAlign.Right);
            }
        }

        private void PrintHeader(IPrintLines port)
        {
            foreach (var row in _printerSet.Header.Lines)
                LinePrintHelper.PrintLineAligned(port, row, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                    (PrintAlign)_printerSet.Header.Alingment);
            LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
        }

    }
}
