/*
 * Renders an invoice return slip onto a Graphics surface. The slip holds the header, an optional
 * staff line, the return number with its source invoice number, and date and time. Then come one
 * block per returned item, the returned total, a tax breakdown or a no-tax statement, the payment
 * type, an optional staff line, the comment and the footer lines. All drawing goes through one
 * PrintParams cursor held in a field, created at the start of Print and advanced by each helper
 * call, so the order of calls is the order on paper. The settings manager is read only to choose
 * the layout of the no-tax statement, and Dispose releases the cursor if Print created it.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using DordaRia.Graphic.helpers;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
using NLog;
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'PrintDocument' is unsupported on: 'ios', 'android', 'tvos', 'macos'

namespace DordaRia.Graphic
{
    internal class InvoiceReturn : IPosPrint
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();


        private readonly PrintInvoiceReturn _inv;
       

        /// <summary>
        /// Read only in the untaxed footer branch, where its printer settings decide between a
        /// one-line and a two-line statement.
        /// </summary>
        private readonly SettingsManager _settingsManager;
        private PrintParams _printParms;
        /// <summary>
        ///     Default constructor
        /// </summary>
        /// <param name="inv">Invoice data</param>
        public InvoiceReturn(SettingsManager settingsManager, PrintInvoiceReturn inv)
        {
            _settingsManager = settingsManager;
            _inv = inv;
        }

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
                _printParms = new PrintParams(g,0,5, printerSet.PrintWidth,printerSet.SlovenianCharSupport);
                //Print header

                _printParms.YPos += 3;
                PosBasics.PrintHeader(printerSet, ref _printParms,false);


                // Two line advances leave blank space between the header and the body.
                _printParms.GoToNextLine();
                _printParms.GoToNextLine();
                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == 1)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix + " " + _inv.StaffName,
                        (PrintAlign)printerSet.StaffPrintAlign,true);

                    _printParms.YPos += 5;
                }




                PosPrinterHelpers.PrintTextAlign(ref _printParms,
                    Localize.PosInvoiceReturnNumber + _inv.Number, PrintAlign.Left, true);
                PosPrinterHelpers.PrintTextAlign(ref _printParms,
                    Localize.PosInvoiceReturnSourceNumber + _inv.SourceNumber, PrintAlign.Left, true);
    
                _printParms.YPos += 5;
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceDate + _inv.InvReturnDate.ToShortDateString(),PrintAlign.Left,newLine: false);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceTime + _inv.InvReturnDate.ToShortTimeString(), PrintAlign.Right,newLine: true);
                _printParms.YPos += 3;

                PosPrinterHelpers.DrawLine(ref _printParms);

                //Print items
                foreach (var it in _inv.Items)
                {
                    // Items of the Pos2InvoiceReturnItem subtype carry a unit, which replaces the
                    // generic quantity label unless it is null or empty. Other items always print
                    // the generic label.
                    if (it is Pos2InvoiceReturnItem it2)
                    {
                        // With PrintProductNumbers the quantity goes in brackets after the product
                        // number, e.g. P1 (2 kg). Without it only the quantity and unit are
                        // printed.
                        if (printerSet.PrintProductNumbers)
                            PosPrinterHelpers.PrintTextLine(ref _printParms, it2.ProductNumber + " (" + it2.Quantity +
                                                                             " " + (string.IsNullOrEmpty(it2.Unit) ? Localize.PosQuantity : it2.Unit) + ")",newLine: true);
                        else
                            PosPrinterHelpers.PrintTextLine(ref _printParms, it2.Quantity + " " + (string.IsNullOrEmpty(it2.Unit)? Localize.PosQuantity: it2.Unit),newLine: true);
                    }
                    else
                    {
                        if (printerSet.PrintProductNumbers)
                            PosPrinterHelpers.PrintTextLine(ref _printParms, it.ProductNumber + " (" + it.Quantity +
                                                                             " " + Localize.PosQuantity + ")",newLine: true);
                        else
                            PosPrinterHelpers.PrintTextLine(ref _printParms, it.Quantity + " " + Localize.PosQuantity,newLine: true);
                    }



                    // The product name is truncated to leave 30 units for the right-aligned
                    // amount, because this row is printed with newLine false and the amount
                    // follows on it.
                    var txt = TextTruncator.TruncateText(it.ProductName,
                        (int) (_printParms.Width - 30), _printParms);
                    PosPrinterHelpers.PrintTextLine(ref _printParms, txt, newLine: false);

                    decimal sum = 0;
                    // For taxed returns the line amount includes tax at the item's Ddv percentage:
                    // PriceSum 10 with Ddv 22 gives 10 + 10 × 0.22 = 12.20. Untaxed returns print
                    // PriceSum as is.
                    if (_inv.Taxed)
                    {
                        sum = it.PriceSum+it.PriceSum * (it.Ddv / 100);
                    }
                    else
                    {
                        sum = it.PriceSum;
                    }

                    // Negative amounts are printed as their absolute value with a trailing minus
                    // sign, so -12.20 appears as the formatted 12.20 followed by -.
                    txt = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat, Math.Abs(sum))+(sum<0? "-":"") ;
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, txt, PrintAlign.Right, newLine: true);
                }


                _printParms.GoToNextLine();
                PosPrinterHelpers.DrawLine(ref _printParms);
                _printParms.YPos += 5;
                PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.PosTotalReturned,newLine: false);
                // The total comes from _inv.Total as supplied, not from the per-item sums computed
                // in the loop.
                var txt2 = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat, _inv.Total);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, txt2, PrintAlign.Right,newLine: true);
                _printParms.GoToNextLine();
                //Print footer

                if (_inv.Taxed)
                {
                    // Taxed returns print the tax breakdown, and no no-tax statement is printed.
                    PosBasics.PrintTaxes(ref _printParms, _inv.Taxes);
                    _printParms.GoToNextLine();
                }
                else if (_settingsManager.PosPrinterSettings.PrintWidth < 250 ||
                         _settingsManager.PosPrinterSettings.TwoLineNoTaxStatment)
                {
                    // The two-part statement is used when PrintWidth is below 250 or
                    // TwoLineNoTaxStatment is set; otherwise the single-line form is printed. Both
                    // branches read the settings manager's printer settings, not the printerSet
                    // argument.
                    PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatmentPart1, newLine: true);
                    PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatmentPart2, newLine: true);
                    _printParms.YPos += 3;
                }
                else
                {
                    var txt = Localize.NoDDVStatment;
                    PosPrinterHelpers.PrintTextLine(ref _printParms, txt, newLine: true);
                    _printParms.YPos += 3;
                }

               
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PaymentType + _inv.PaymentTypeName,
                        PrintAlign.Left, newLine: true);
                

                // When prefix and name fit within the cursor width they share one row. Otherwise
                // the prefix prints alone and the name follows on the next row, truncated to the
                // full width.
                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == -1)
                {
                    txt2 = printerSet.StaffPrefix + " " + _inv.StaffName;
                    if (TextTruncator.TextSize(txt2, _printParms.PrintFont) < _printParms.Width)
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, txt2, (PrintAlign)printerSet.StaffPrintAlign, newLine: true);
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix, (PrintAlign)printerSet.StaffPrintAlign, newLine: true);
                        txt2 = TextTruncator.TruncateText(_inv.StaffName, (int) _printParms.Width, _printParms);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, txt2,
                            (PrintAlign) printerSet.StaffPrintAlign, newLine: true);
                    }

                    _printParms.YPos += 5;
                }

                if (!string.IsNullOrEmpty(_inv.Comment))
                {
                    // A comment wider than printerSet.PrintWidth is split into lines of that
                    // width. Printing stops at the first empty line returned, so anything after it
                    // is not printed.
                    if (TextTruncator.TextSize(_inv.Comment, _printParms.PrintFont) > printerSet.PrintWidth)
                    {
                        var lines = TextTruncator.SplitIntoLines(this._inv.Comment, printerSet.PrintWidth,_printParms.PrintFont);
                        foreach (var line in lines)
                        {
                            if (string.IsNullOrEmpty(line))
                                break;
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, line, PrintAlign.Left, newLine: true);
                        }

                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, this._inv.Comment, PrintAlign.Left, newLine: true);
                    }
                }


                // Footer lines are printed last, each with the footer's configured alignment.
                foreach (var txt in printerSet.Footer.Lines)
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, txt, (PrintAlign)printerSet.Footer.Alingment, newLine: true);
            }
            catch (Exception ex)
            {
                // The error is logged and rethrown to the caller.
                Log.Error("Error Print - PosInvoice ", ex);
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
