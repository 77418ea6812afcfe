/*
 * Draws one invoice as a receipt onto a Graphics surface for a POS printer, working from top to
 * bottom. The order is header, an optional firm block, client, number and date, items, discounts,
 * total, a tax table or no-tax statement, payment type, optional bonus or meal-card blocks, staff,
 * comment and footer. Print creates a PrintParams cursor and keeps it in _printParms, so
 * PrintClient draws at the same position and with the same font state. Every helper takes that
 * cursor by ref and moves YPos down. Dispose frees that cursor, so it only has something to free
 * after Print has run.
 */
using DordaRia.Graphic.helpers;
using DordaRia.Settings;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using QuabenixPrinterDTO;
using NLog;

namespace DordaRia.Graphic
{
    /// <summary>
    /// Holds the invoice and the settings manager given at construction; _printParms stays null
    /// until Print runs.
    /// </summary>
    class PosInvoice : IPosPrint
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        private readonly PrintInvoice _inv;
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Replaced by a new PrintParams on each Print call and read by PrintClient; Dispose frees
        /// the current one.
        /// </summary>
        private PrintParams _printParms;

        public PosInvoice(SettingsManager settingsManager, PrintInvoice inv)
        {
            _settingsManager = settingsManager;
            _inv = inv;
        }


        /// <summary>
        /// Standard dispose pattern: frees the cursor through Dispose(true), then suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lays out the whole receipt in one pass; each block reads the YPos left by the block
        /// before it, so reordering blocks changes the layout.
        /// </summary>
        public void Print(System.Drawing.Graphics g, QuabenixPrinterDTO.Settings.PosPrinterSettings printerSet)
        {
            try
            {
                _printParms = new PrintParams(g, 0, 5, printerSet.PrintWidth, printerSet.SlovenianCharSupport);
                // Adds 3 more units of space on top of the starting Y of 5 before the header is
                // drawn.
                _printParms.YPos += 3;
                PosBasics.PrintHeader(printerSet, ref _printParms);
                _printParms.GoToNextLine();

                // The firm's name, address and VAT number are printed only for a PrintB2BInvoice,
                // using the header's alignment.
                if (_inv is PrintB2BInvoice inv)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, inv.FirmName,
                        (PrintAlign)printerSet.Header.Alingment);
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, inv.FirmAddress,
                        (PrintAlign)printerSet.Header.Alingment);
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, inv.FirmVatNumber,
                        (PrintAlign)printerSet.Header.Alingment);
                    _printParms.YPos += 3;
                }

                PrintClient(printerSet);
                _printParms.GoToNextLine();

                // StaffPrintLoc 1 puts the staff line here, below the client, and -1 puts it near
                // the bottom; any other value, or StaffPrint false, prints no staff line.
                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == 1)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix + " " + _inv.StaffName,
                        (PrintAlign)printerSet.StaffPrintAlign, true);
                    _printParms.YPos += 5;
                }

                // A QuabenixInvoice gets a fixed literal label before the number; every other
                // invoice uses the localized label.
                if (_inv is QuabenixInvoice)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, "Št. dobavnice:" + _inv.Number, PrintAlign.Left, true);
                }
                else
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceNumber + _inv.Number, PrintAlign.Left, true);
                }

                _printParms.YPos += 5;
                // Date is passed false and time true, so the two form one left/right pair; the
                // points and credit rows below use the same false-then-true pairing.
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceDate + _inv.InvDate.ToShortDateString(), PrintAlign.Left, false);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PosInvoiceTime + _inv.InvDate.ToShortTimeString(), PrintAlign.Right, true);

                _printParms.YPos += 3;
                PosPrinterHelpers.DrawLine(ref _printParms);

                // Each item prints a quantity line chosen by its runtime type, then its truncated
                // name, then its amount right-aligned.
                foreach (PrintInvoiceItem posSellItem in _inv.Items)
                {
                    // Shows quantity with two decimals and a per-unit price in currency format,
                    // using item.Unit as given.
                    if (posSellItem is QuabenixInvoiceItem item)
                    {
                        string unit = item.Unit;
                        if (printerSet.PrintProductNumbers)
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, item.ProductNumber + "(" + item.Quantity.ToString("N2") + " " + unit + ")" + Localize.CashPerUnit + item.Price.ToString("C2") + "/" + unit);
                        }
                        else
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, item.Quantity.ToString("N2") + " " + unit + "(" + item.Price.ToString("C2") + "/" + unit + ")");
                        }
                    }
                    else if (posSellItem is Pos2InvoiceItem pos2Sell)
                    {
                        if (printerSet.PrintProductNumbers)
                        {
                            PosPrinterHelpers.PrintTextLine(ref _printParms, posSellItem.ProductNumber + "(" + posSellItem.Quantity + " " + (string.IsNullOrEmpty(pos2Sell.Unit) ? Localize.PosQuantity : pos2Sell.Unit) + ")", true);
                        }
                        else
                        {
                            PosPrinterHelpers.PrintTextLine(ref _printParms, posSellItem.Quantity + " " + (string.IsNullOrEmpty(pos2Sell.Unit) ? Localize.PosQuantity : pos2Sell.Unit), true);
                        }
                    }
                    else
                    {
                        // Any other item type always shows Localize.PosQuantity as its unit.
                        if (printerSet.PrintProductNumbers)
                        {
                            PosPrinterHelpers.PrintTextLine(ref _printParms, posSellItem.ProductNumber + "(" + posSellItem.Quantity + " " + Localize.PosQuantity + ")", true);
                        }
                        else
                        {
                            PosPrinterHelpers.PrintTextLine(ref _printParms, posSellItem.Quantity + " " + Localize.PosQuantity, true);
                        }
                    }

                    // Names are cut to 30 units less than the print width rather than wrapped onto
                    // more lines.
                    string artName = TextTruncator.TruncateText(posSellItem.ProductName, (int)(_printParms.Width - 30), _printParms);
                    PosPrinterHelpers.PrintTextLine(ref _printParms, artName);

                    decimal sum;
                    // On a taxed invoice the line amount adds Ddv percent to PriceSum: for
                    // PriceSum 10.00 and Ddv 22 this gives 10 + 2.2 = 12.20; untaxed invoices
                    // print PriceSum unchanged.
                    if (_inv.Taxed) { sum = posSellItem.PriceSum + ((posSellItem.PriceSum) * (posSellItem.Ddv / 100)); }
                    else { sum = posSellItem.PriceSum; }

                    // The absolute value is formatted and a minus sign is appended after it, so a
                    // sum of -5 prints as the symbol, a space, the formatted 5 and a trailing "-".
                    artName = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat, Math.Abs(sum)) +
                              (sum < 0 ? "-" : "");
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, artName, PrintAlign.Right);
                }

                _printParms.GoToNextLine();
                PosPrinterHelpers.DrawLine(ref _printParms);
                _printParms.YPos += 5;

                // The discount section appears only when at least one discount is positive; each
                // line inside it has its own check, and zero or negative values print nothing.
                if (_inv.PopByProduct > 0 || _inv.TotalPopOnInvoice > 0)
                {
                    if (_inv.PopByProduct > 0)
                    {
                        PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.PosDiscountProduct);
                        var discountText = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat,
                                              _inv.PopByProduct);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, discountText, PrintAlign.Right);
                    }

                    if (_inv.TotalPopOnInvoice > 0)
                    {
                        PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.PosDiscountInvoice);
                        var discountText = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat,
                                              _inv.TotalPopOnInvoice);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, discountText, PrintAlign.Right);
                    }

                    _printParms.YPos += 5;
                    PosPrinterHelpers.DrawLine(ref _printParms);
                }

                // The total comes from _inv.Total as given; the item amounts printed above are not
                // added up here.
                PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.PosTotalToPay);
                var totalStr = Localize.CurrencySymbol + " " + string.Format(Localize.MoneyFormat, _inv.Total);
                PosPrinterHelpers.PrintTextAlign(ref _printParms, totalStr, PrintAlign.Right);

                _printParms.GoToNextLine();
                // Taxed invoices get the rate table; untaxed ones get the no-tax statement
                // instead.
                if (_inv.Taxed)
                {
                    PosBasics.PrintTaxes(ref _printParms, _inv.Taxes);
                    _printParms.GoToNextLine();
                }
                else
                {
                    // This reads the width and flag from _settingsManager.PosPrinterSettings, not
                    // from printerSet; below 250, or with TwoLineNoTaxStatment set, the statement
                    // is split over two lines. Part 3 follows in either case.
                    if (_settingsManager.PosPrinterSettings.PrintWidth < 250 || _settingsManager.PosPrinterSettings.TwoLineNoTaxStatment)
                    {
                        PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatmentPart1, true);
                        PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatmentPart2, true);
                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatment, true);
                    }

                    PosPrinterHelpers.PrintTextLine(ref _printParms, Localize.NoDDVStatmentPart3, true);
                    _printParms.YPos += 3;
                }

                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PaymentType + _inv.PaymentTypeName, PrintAlign.Left, true);

                // The bonus block prints only when Bonuses.ClientID is above 1, showing points
                // before and after and then each bonus line in order.
                if (_inv is DaltatiaInvoice daltatia)
                {
                    if (daltatia.Bonuses.ClientID > 1)
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, daltatia.Bonuses.Heading, PrintAlign.Center, true);
                        _printParms.YPos += 3;
                        PosPrinterHelpers.DrawLine(ref _printParms);
                        _printParms.YPos += 2;
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.DaltatiaMember + daltatia.Bonuses.ClientName);

                        PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PointsBefore, PrintAlign.Left, false);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, daltatia.Bonuses.PointsBefore.ToString("N0"), PrintAlign.Right, true);

                        PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.PointsAfter, PrintAlign.Left, false);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, daltatia.Bonuses.PointsAfter.ToString("N0"), PrintAlign.Right, true);

                        _printParms.YPos += 3;
                        foreach (string bonusLine in daltatia.Bonuses.BonusLines)
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, bonusLine, PrintAlign.Left, true);
                        }
                    }
                }

                // The card block prints only when ClientID is above 1; its labels are fixed
                // literals rather than values from Localize.
                if (_inv is QuabenixInvoice quabenix)
                {
                    if (quabenix.ClientID > 1)
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, quabenix.Heading, PrintAlign.Center, true);
                        _printParms.YPos += 3;
                        PosPrinterHelpers.DrawLine(ref _printParms);
                        _printParms.YPos += 2;
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, "Delavec: " + quabenix.ClientName);

                        PosPrinterHelpers.PrintTextAlign(ref _printParms, "Št kartice: " + quabenix.CardNumber);

                        // IsNoCredit shows this month's meal count and value; otherwise the card's
                        // credit before and after this sale is shown.
                        if (quabenix.IsNoCredit)
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Malice: ", PrintAlign.Left, false);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, quabenix.MealQunatityCurrentMonth.ToString("N0"), PrintAlign.Right, true);

                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Malice gotovina", PrintAlign.Left, false);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, quabenix.MealValueCurrentMonth.ToString("C2"), PrintAlign.Right, true);
                        }
                        else
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Kredit pred:", PrintAlign.Left, false);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, quabenix.CreditBefor.ToString("C2"), PrintAlign.Right, true);

                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Kredit po:", PrintAlign.Left, false);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, quabenix.CreditAfter.ToString("C2"), PrintAlign.Right, true);
                        }



                        // Completed and added reservations are each optional and each take two
                        // lines when present.
                        if (quabenix.CompletedReservation != null)
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Zaključena rezervacija št: " + quabenix.CompletedReservation.Id.ToString(), PrintAlign.Left, true);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "za dan" + quabenix.CompletedReservation.ForDay.ToShortDateString() + " smena " + quabenix.CompletedReservation.SelectedTime + " " + quabenix.CompletedReservation.MealStr, PrintAlign.Left, true);

                        }
                        if (quabenix.AddedReservation != null)
                        {
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "Dodana rezervacija št: " + quabenix.AddedReservation.Id.ToString(), PrintAlign.Left, true);
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, "za dan" + quabenix.AddedReservation.ForDay.ToShortDateString() + " smena " + quabenix.AddedReservation.SelectedTime + " " + quabenix.AddedReservation.MealStr, PrintAlign.Left, true);
                        }

                        _printParms.YPos += 3;
                    }
                }

                // When StaffPrintLoc is -1, the staff line is placed here, after the bonus and
                // card blocks.
                if (printerSet.StaffPrint && printerSet.StaffPrintLoc == -1)
                {
                    var staffStr = printerSet.StaffPrefix + " " + _inv.StaffName;
                    // If prefix and name together are as wide as the print area or wider, the
                    // prefix goes on its own line and the name, truncated to the full width, goes
                    // on the next.
                    if (TextTruncator.TextSize(staffStr, _printParms.PrintFont) < _printParms.Width)
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, staffStr, (PrintAlign)printerSet.StaffPrintAlign, true);
                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, printerSet.StaffPrefix, (PrintAlign)printerSet.StaffPrintAlign, true);
                        staffStr = TextTruncator.TruncateText(_inv.StaffName, (int)_printParms.Width, _printParms);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, staffStr, (PrintAlign)printerSet.StaffPrintAlign, true);
                    }

                    _printParms.YPos += 5;
                }

                // A null or empty comment prints nothing; one wider than PrintWidth is split into
                // lines.
                if (!string.IsNullOrEmpty(_inv.Comment))
                {
                    if (TextTruncator.TextSize(_inv.Comment, _printParms.PrintFont) > printerSet.PrintWidth)
                    {
                        var p = TextTruncator.SplitIntoLines(_inv.Comment, printerSet.PrintWidth, _printParms.PrintFont);
                        foreach (var s in p)
                        {
                            // Printing stops at the first null or empty piece returned by
                            // SplitIntoLines.
                            if (string.IsNullOrEmpty(s)) break;
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, s, PrintAlign.Left);
                        }

                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, _inv.Comment, PrintAlign.Left);
                    }
                }

                // Footer lines are printed last, in order, with the footer's alignment.
                foreach (string s in printerSet.Footer.Lines)
                {
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, s,
                        (PrintAlign)printerSet.Footer.Alingment);
                }
            }
            catch (Exception ex)
            {
                // Logs the failure, then rethrows with throw; so the caller gets the original
                // exception and stack trace.
                Log.Error("Error Print - PosInvoice ", ex);
                throw;
            }
        }

        /// <summary>
        /// Prints the client block only when PrintClient is set, a client exists and its ClientID
        /// is not 1; any blank line after it is left to the caller.
        /// </summary>
        private void PrintClient(QuabenixPrinterDTO.Settings.PosPrinterSettings printerSet)
        {
            if (printerSet.PrintClient && _inv.Client != null && _inv.Client.ClientID != 1)
            {
                PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.ForClient);
                _printParms.YPos += 2;
                if (_inv.Client.IsFirm)
                {
                    // A firm name wider than PrintWidth is split into lines, and output stops at
                    // the first empty piece; a name that fits is indented by one space.
                    if (TextTruncator.TextSize(_inv.Client.Name, _printParms.PrintFont) > printerSet.PrintWidth)
                    {
                        var p = TextTruncator.SplitIntoLines(_inv.Client.Name, printerSet.PrintWidth,
                            _printParms.PrintFont);
                        foreach (var s in p)
                        {
                            if (string.IsNullOrEmpty(s)) break;
                            PosPrinterHelpers.PrintTextAlign(ref _printParms, s, PrintAlign.Left);
                        }
                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, " " + _inv.Client.Name);
                    }

                    // Address, postal line and tax number follow every firm name, without any
                    // width check.
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, " " + _inv.Client.Address);
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, " " + _inv.Client.PostNum + " " + _inv.Client.PostName);
                    PosPrinterHelpers.PrintTextAlign(ref _printParms, Localize.TaxIdNumber + _inv.Client.TaxNumber);
                }
                else
                {
                    // A person whose full name is too wide gets first and last name on separate
                    // lines; otherwise both go on one line.
                    if (TextTruncator.TextSize(
                            _inv.Client.FirstName + " " + _inv.Client.LastName,
                            _printParms.PrintFont) > printerSet.PrintWidth)
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, _inv.Client.FirstName);
                        PosPrinterHelpers.PrintTextAlign(ref _printParms, _inv.Client.LastName);
                    }
                    else
                    {
                        PosPrinterHelpers.PrintTextAlign(ref _printParms,
                            _inv.Client.FirstName + " " + _inv.Client.LastName);
                    }
                }

                _printParms.YPos += 3;
            }
        }
        /// <summary>
        /// Frees the cursor only on an explicit Dispose and only if Print created one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_printParms != null)
                    _printParms.Dispose();
            }
        }
    }
}
