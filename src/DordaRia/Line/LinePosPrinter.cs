/*
 * Builds a receipt for an invoice as fixed-width text lines and sends it either to a serial
 * printer or to the Windows print system. Print chooses the output from PrintToSerial and gives an
 * IPrintLines port to PrintReport. PrintReport writes the header, client, number and date, items,
 * discounts, total, tax summary or no-tax statement, payment type, bonus or credit blocks for some
 * invoice subclasses, staff, comment and footer, in that order. All layout goes through
 * LinePrintHelper, using the shared _width and the Slovenian character flag. Errors are logged and
 * Print returns false.
 */
using System;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
using NLog;

namespace DordaRia.Line
{
    public class LinePosPrinter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly PrintInvoice _inv;
        private readonly PosPrinterSettings _printerSet;
        private readonly SettingsManager _settingsManager;
        /// <summary>
        /// Characters per line; every alignment, separator and column split below is computed from
        /// it.
        /// </summary>
        private readonly int _width = 42; //to lahko samo ročno popraviš - to je za naš bonuprinter!

        public LinePosPrinter(SettingsManager settingsManager, PrintInvoice inv)
        {
            // A configured width of 0 counts as unset and keeps the 42-character default.
            if (settingsManager.SerialPrinterSettings.Width != 0)
                _width = settingsManager.SerialPrinterSettings.Width;

            _settingsManager = settingsManager;
            _printerSet = _settingsManager.PosPrinterSettings;
            _inv = inv;
        }

        internal bool Print()
        {
            try
            {
                if (_printerSet.PrintToSerial)
                {
                    // The using block disposes the serial port after the report, even when
                    // PrintReport throws.
                    using (var port = new SerialPrinterWraper(_settingsManager.SerialPrinterSettings))
                        PrintReport(port);
                }
                else
                {
                    // The constructor itself starts the print job and calls PrintReport through
                    // the callback, so the page is already printed when it returns; Dispose only
                    // releases the font.
                    var port = new GenericTextWraper(_settingsManager.PosPrinterSettings, PrintReport,
                        _settingsManager.SerialPrinterSettings);
                    port.Dispose();
                }

                // Any exception from either path, including the one PrintReport rethrows, reaches
                // the catch and turns into false.
                return true;
            }
            catch (Exception e)
            {
                Log.Error("Error Print - LinePosPrinter ", e);
                return false;
            }
        }


        /// <summary>
        /// Writes the receipt from top to bottom; the order of calls is the layout, because each
        /// helper call emits whole lines at once. Open comes first and Close runs at the end or on
        /// failure, and the exception is rethrown so that Print can return false.
        /// </summary>
        private void PrintReport(IPrintLines port)
        {
            try
            {
                port.Open();

                // Header alignment is stored as a number and cast to PrintAlign; a value outside
                // the enum makes PrintLineAligned print nothing for that line.
                foreach (var s in _printerSet.Header.Lines)
                    LinePrintHelper.PrintLineAligned(port, s, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.Header.Alingment);

                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

                PrintClient(port);

                //B2B header
                if (_inv is PrintB2BInvoice b2BInvoice)
                {
                    // Firm name, address and VAT number reuse the header alignment.
                    LinePrintHelper.PrintLineAligned(port, b2BInvoice.FirmName, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.Header.Alingment);
                    LinePrintHelper.PrintLineAligned(port, b2BInvoice.FirmAddress, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.Header.Alingment);
                    LinePrintHelper.PrintLineAligned(port, b2BInvoice.FirmVatNumber, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.Header.Alingment);
                }

                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                LinePrintHelper.GoToNextLine(port);

                // StaffPrintLoc 1 puts the staff line here at the top, and -1 puts it near the
                // end; any other value prints no staff line. Here the prefix and name are joined
                // without a space, unlike the bottom variant.
                if (_printerSet.StaffPrint && _printerSet.StaffPrintLoc == 1)
                    LinePrintHelper.PrintLineAligned(port, _printerSet.StaffPrefix + _inv.StaffName, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.StaffPrintAlign);

                // A QuabenixInvoice gets a fixed delivery-note label; other invoices get the
                // localized invoice label with the default left alignment.
                if (_inv is QuabenixInvoice)
                    LinePrintHelper.PrintLineAligned(port, "Št. dobavnice:" + _inv.Number, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                else
                    LinePrintHelper.PrintLineAligned(port, Localize.PosInvoiceNumber + _inv.Number, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);


                // Date goes on the left and time on the right of one line, both in the current
                // culture's short formats.
                var left = Localize.PosInvoiceDate + _inv.InvDate.ToShortDateString();
                var right = Localize.PosInvoiceTime + _inv.InvDate.ToShortTimeString();

                LinePrintHelper.PrintLeftAndRight(port, left, right, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);

                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);

                // Each item prints a quantity line from one of three branches, then a
                // name-and-amount line. In two-line mode TruncateText may put one more name line
                // between them.
                foreach (var item in _inv.Items)
                {
                    //Assume Quabenix Invoice, and add number of items (eg 0,35 kg)
                    if (item is QuabenixInvoiceItem quabenixItem)
                    {
                        // Quantity is shown with two decimals in the current culture, for example
                        // 0.35 kg. The right side is the unit price in MoneyFormat followed by "/"
                        // and the unit.
                        var unit = quabenixItem.Unit;

                        string left2;
                        if (_printerSet.PrintProductNumbers)
                            left2 = quabenixItem.ProductNumber + " (" + quabenixItem.Quantity.ToString("N2") + " " + unit + ")";
                        else
                            left2 = quabenixItem.Quantity.ToString("N2") + " " + unit;
                        var right2 = string.Format(Localize.MoneyFormat, quabenixItem.Price) + "/" + unit;

                        LinePrintHelper.PrintLeftAndRight(port, left2, right2, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    }
                    else if (item is Pos2InvoiceItem pos2Item)
                    {
                        //Custom unit from Pos2
                        if (_printerSet.PrintProductNumbers)
                            LinePrintHelper.PrintLineAligned(port,
                                pos2Item.ProductNumber + " (" + pos2Item.Quantity + " " +
                                (string.IsNullOrEmpty(pos2Item.Unit) ? Localize.PosQuantity : pos2Item.Unit) + ")",
                                _width, _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        else
                            LinePrintHelper.PrintLineAligned(port,
                                pos2Item.Quantity + " " + (string.IsNullOrEmpty(pos2Item.Unit)
                                    ? Localize.PosQuantity
                                    : pos2Item.Unit), _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    }
                    else
                    {
                        // Items that are neither Quabenix nor Pos2 always use the generic quantity
                        // label. Pos2 items use it only when their own unit is empty.
                        if (_printerSet.PrintProductNumbers)
                            LinePrintHelper.PrintLineAligned(port,
                                item.ProductNumber + " (" + item.Quantity + " " + Localize.PosQuantity + ")", _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        else
                            LinePrintHelper.PrintLineAligned(port, item.Quantity + " " + Localize.PosQuantity, _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    }

                    // Must run before the amount line: in two-line mode it prints the first part
                    // of the name itself and returns the rest for the left column.
                    var left3 = TruncateText(item, port);
                    decimal rr;
                    // Taxed invoices show the gross line amount, PriceSum plus PriceSum times Ddv
                    // / 100; untaxed ones show PriceSum unchanged.
                    if (_inv.Taxed)
                        rr = item.PriceSum + item.PriceSum * (item.Ddv / 100);
                    else
                        rr = item.PriceSum;

                    var right3 = string.Format(Localize.MoneyFormat, rr);

                    LinePrintHelper.PrintLeftAndRight(port, left3, right3, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                }

                LinePrintHelper.GoToNextLine(port);
                // The discount block and its separator appear only when at least one discount is
                // positive. Each of the two lines appears only for its own positive amount.
                if (_inv.PopByProduct > 0 || _inv.TotalPopOnInvoice > 0)
                {
                    LinePrintHelper.DrawLine(port, _width, '-',
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    if (_inv.PopByProduct > 0)
                    {
                        var ll = Localize.PosDiscountProduct;
                        var rr = string.Format(Localize.MoneyFormat, _inv.PopByProduct);
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    }

                    if (_inv.TotalPopOnInvoice > 0)
                    {
                        var ll = Localize.PosDiscountInvoice;
                        var rr = string.Format(Localize.MoneyFormat, _inv.TotalPopOnInvoice);
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    }
                }

                LinePrintHelper.DrawLine(port, _width, '-', _settingsManager.PosPrinterSettings.SlovenianCharSupport);


                var left4 = Localize.PosTotalToPay;
                // The total comes from the invoice itself and is not summed from the item amounts
                // printed above.
                var right4 = string.Format(Localize.MoneyFormat, _inv.Total);

                LinePrintHelper.PrintLeftAndRight(port, left4, right4, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                LinePrintHelper.GoToNextLine(port);
                LinePrintHelper.GoToNextLine(port);

                // The four-column table has a header and then one row per tax rate whose tax sum
                // is nonzero. A row shows rate, base, tax and base plus tax, so a base of 100 with
                // 22 tax shows 122 in the last column.
                if (_inv.Taxed)
                {
                    LinePrintHelper.PrintTab(port, Localize.PosDDvStopnja, Localize.PosOsnova, Localize.PosDDV,
                        Localize.PosSkupaj, _width, _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        PrintAlign.Left, PrintAlign.Right, PrintAlign.Right, PrintAlign.Right);

                    if (_inv.Taxes.Ddv1Sum != 0)
                    {
                        var ddvP1 = string.Format(Localize.PercentFormat, _inv.Taxes.DDV1) + "%";
                        var ddvV1 = string.Format(Localize.MoneyFormat, _inv.Taxes.Base1);
                        var ddvD1 = string.Format(Localize.MoneyFormat, _inv.Taxes.Ddv1Sum);
                        var ddvSum1 = string.Format(Localize.MoneyFormat, _inv.Taxes.Base1 + _inv.Taxes.Ddv1Sum);
                        LinePrintHelper.PrintTab(port, ddvP1, ddvV1, ddvD1, ddvSum1, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                            PrintAlign.Right, PrintAlign.Right);
                    }

                    if (_inv.Taxes.Ddv2Sum != 0)
                    {
                        var ddvP2 = string.Format(Localize.PercentFormat, _inv.Taxes.DDV2) + "%";
                        var ddvV2 = string.Format(Localize.MoneyFormat, _inv.Taxes.Base2);
                        var ddvD2 = string.Format(Localize.MoneyFormat, _inv.Taxes.Ddv2Sum);
                        var ddvSum2 = string.Format(Localize.MoneyFormat, _inv.Taxes.Base2 + _inv.Taxes.Ddv2Sum);
                        LinePrintHelper.PrintTab(port, ddvP2, ddvV2, ddvD2, ddvSum2, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left, PrintAlign.Right,
                            PrintAlign.Right, PrintAlign.Right);
                    }

                    LinePrintHelper.GoToNextLine(port);
                }
                else
                {
                    // Untaxed invoices print a three-line statement instead of the tax table.
                    LinePrintHelper.PrintLineAligned(port, Localize.NoDDVStatmentPart1, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    LinePrintHelper.PrintLineAligned(port, Localize.NoDDVStatmentPart2, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    LinePrintHelper.PrintLineAligned(port, Localize.NoDDVStatmentPart3, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    LinePrintHelper.GoToNextLine(port);
                }

                LinePrintHelper.PrintLineAligned(port, Localize.PaymentType + _inv.PaymentTypeName, _width,
                    _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);



                //Option that Legacy Daltatia can send on invoice - if points are added of used
                if (_inv is DaltatiaInvoice daltatia)
                {
                    // The bonus block prints only for ClientID greater than 1. Each bonus line is
                    // followed by a blank line.
                    if (daltatia.Bonuses.ClientID > 1)
                    {
                        LinePrintHelper.GoToNextLine(port);

                        LinePrintHelper.PrintLineAligned(port, daltatia.Bonuses.Heading, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        LinePrintHelper.DrawLine(port, _width, '-',
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                        LinePrintHelper.PrintLineAligned(port, Localize.DaltatiaMember + daltatia.Bonuses.ClientName, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);

                        var ll = Localize.PointsBefore;
                        // N0 prints points as whole numbers with group separators.
                        var rr = daltatia.Bonuses.PointsBefore.ToString("N0");
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                        ll = Localize.PointsAfter;
                        rr = daltatia.Bonuses.PointsAfter.ToString("N0");
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);

                        foreach (var s in daltatia.Bonuses.BonusLines)
                        {
                            LinePrintHelper.PrintLineAligned(port, s, _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                            LinePrintHelper.GoToNextLine(port);
                        }
                    }
                }

                //Option that Legacy Quabenix can send on customer credit
                if (_inv is QuabenixInvoice quabenix)
                {
                    // The credit block uses the same ClientID greater than 1 threshold as the
                    // bonus block.
                    if (quabenix.ClientID > 1)
                    {
                        LinePrintHelper.GoToNextLine(port);
                        //Heading
                        LinePrintHelper.PrintLineAligned(port, quabenix.Heading, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        LinePrintHelper.DrawLine(port, _width, '-',
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                        //User name
                        LinePrintHelper.PrintLineAligned(port, Localize.QuabenixWorker + quabenix.ClientName, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        //Card number
                        LinePrintHelper.PrintLineAligned(port, Localize.CardNumber + quabenix.CardNumber, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        //Credit before
                        var ll = Localize.CreditBefore;
                        // C2 uses the current culture's currency symbol with two decimals.
                        var rr = quabenix.CreditBefor.ToString("C2");
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                        //Credit after
                        ll = Localize.CreditAfter;
                        rr = quabenix.CreditAfter.ToString("C2");
                        LinePrintHelper.PrintLeftAndRight(port, ll, rr, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport);

                        //Reservation Closed
                        if (quabenix.CompletedReservation != null)
                        {
                            LinePrintHelper.PrintLineAligned(port,
                                Localize.QuabenixReservationClosed + quabenix.CompletedReservation.Id, _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                            LinePrintHelper.PrintLineAligned(port,
                                Localize.ForDay + quabenix.CompletedReservation.ForDay.ToShortDateString() +
                                Localize.QuabenixShift + quabenix.CompletedReservation.SelectedTime + " " +
                                (quabenix.CompletedReservation.SelectedMeal == 5
                                    ? Localize.QuabenixColdMeal
                                    : Localize.QuabenixMeal + " " + quabenix.CompletedReservation.SelectedMeal),
                                _width, _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        }

                        //Reservations added
                        if (quabenix.AddedReservation != null)
                        {
                            LinePrintHelper.PrintLineAligned(port,
                                Localize.QuabenixNewReservation + quabenix.AddedReservation.Id, _width,
                                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                            LinePrintHelper.PrintLineAligned(port,
                                Localize.ForDay + quabenix.AddedReservation.ForDay.ToShortDateString() +
                                Localize.QuabenixShift + quabenix.AddedReservation.SelectedTime + " " +
                                (quabenix.AddedReservation.SelectedMeal == 5
                                    ? Localize.QuabenixColdMeal
                                    : Localize.QuabenixMeal + " " + quabenix.AddedReservation.SelectedMeal),
                                _width, _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                        }
                    }
                }

                // The prefix and name are joined with a space. If the combined length reaches
                // _width, they go on two separate lines. For example, width 42 with a 10-character
                // prefix and a 35-character name gives 46, so two lines. Neither line is
                // truncated.
                if (_printerSet.StaffPrint && _printerSet.StaffPrintLoc == -1)
                {
                    var str = _printerSet.StaffPrefix + " " + _inv.StaffName;
                    if (str.Length < _width)
                        LinePrintHelper.PrintLineAligned(port, str, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                            (PrintAlign)_printerSet.StaffPrintAlign);
                    else
                    {
                        //Longer then 42 characters, just print on 2 lines
                        LinePrintHelper.PrintLineAligned(port, _printerSet.StaffPrefix, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                            (PrintAlign)_printerSet.StaffPrintAlign);
                        LinePrintHelper.PrintLineAligned(port, _inv.StaffName, _width,
                            _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                            (PrintAlign)_printerSet.StaffPrintAlign);
                    }
                }

                // The comment is word-wrapped over at most ten lines.
                if (!string.IsNullOrEmpty(_inv.Comment))
                {
                    LinePrintHelper.PrintLineAlignedMulti(port, _inv.Comment, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                }

                foreach (var s in _printerSet.Footer.Lines)
                    LinePrintHelper.PrintLineAligned(port, s, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport,
                        (PrintAlign)_printerSet.Footer.Alingment);

                // EndLines blank lines are fed before the cut, which happens only if the port
                // reports it can cut.
                LinePrintHelper.AddSpace(port, _settingsManager.SerialPrinterSettings.EndLines);
                LinePrintHelper.CutPaper(port, _settingsManager.SerialPrinterSettings.SelectedCutCode);

                port.Close();
            }
            catch (Exception e)
            {
                Log.Error("Napaka pri tiskanju POS: " + e.Message);
                // The port is closed on failure too; rethrowing lets Print log the error and
                // return false.
                port.Close();
                throw;
            }
        }

        /// <summary>
        /// Prints the buyer block only when PrintClient is enabled, a client is present and its
        /// ClientID is not 1. Firms get name, address, postal line and tax number, with the longer
        /// values word-wrapped. Persons get only first and last name.
        /// </summary>
        private void PrintClient(IPrintLines port)
        {
            if (_printerSet.PrintClient && _inv.Client != null && _inv.Client.ClientID != 1) //cause 1 is generic client
            {
                if (_inv.Client.IsFirm)
                {
                    LinePrintHelper.GoToNextLine(port);

                    LinePrintHelper.PrintLineAligned(port, Localize.ForClient, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    LinePrintHelper.PrintLineAlignedMulti(port, _inv.Client.Name, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    LinePrintHelper.PrintLineAlignedMulti(port, _inv.Client.Address, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    // Postal number and post name are joined and wrapped as one value.
                    LinePrintHelper.PrintLineAlignedMulti(port,
                        _inv.Client.PostNum + " " + _inv.Client.PostName, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                    LinePrintHelper.PrintLineAligned(port, Localize.TaxIdNumber + _inv.Client.TaxNumber, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                }
                else
                {
                    LinePrintHelper.GoToNextLine(port);

                    LinePrintHelper.PrintLineAligned(port, Localize.ForClient, _width,
                        _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);
                    LinePrintHelper.PrintLineAlignedMulti(port, _inv.Client.FirstName + " " + _inv.Client.LastName,
                        _width, _settingsManager.PosPrinterSettings.SlovenianCharSupport);
                }
            }
        }

        /// <summary>
        /// Returns the product name for the left column of the amount line. The limit is 70% of
        /// _width, cast down: 42 × 0.7 gives 29.
        /// </summary>
        private string TruncateText(PrintInvoiceItem item, IPrintLines port)
        {
            //To fit two column amounts and quantity
        

            var truncate = (int)(_width * 0.7);

            // In single-line mode the name is cut to 29 characters, ending in dots.
            if (!_printerSet.TwoLinePrdName) { return LinePrintHelper.TruncateText(item.ProductName, truncate); }


            var p = 0;
            var words = item.ProductName.Split();

            var txt1 = "";
            // The counter approximates line length: each word adds its own length, and the loop
            // increment counts the space before it. Trace "Big Red Apple Juice": i becomes 3, 7,
            // 13 and 19 as words are added. All words are used before reaching 29, so the whole
            // name is returned trimmed and nothing is printed here.
            for (var i = 0; i < truncate; i++)
            {
                // A word is appended whenever the count before it is below the limit, so the first
                // part can run past 29 characters.
                i += words[p].Length;
                txt1 += " " + words[p];

                p++;
                if (words.Length <= p) return txt1.TrimStart();
            }

            // The first part is printed as its own line, above the amount line.
            LinePrintHelper.PrintLineAligned(port, txt1.TrimStart(), _width,
                _settingsManager.PosPrinterSettings.SlovenianCharSupport, PrintAlign.Left);

            //TWOLINE HAS ONLY 2 lines
            var txt2 = "";
            // Every remaining word goes into the second part without a length limit. The returned
            // text keeps its leading space.
            for (var i = p; i < words.Length; i++) { txt2 += " " + words[i]; }

            return txt2;
        }
    }
}
