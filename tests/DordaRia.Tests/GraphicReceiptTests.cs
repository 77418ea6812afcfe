/*
 * Prints each kind of document through FentetorPrinter onto a cups-pdf queue, turns the PDF back
 * into text with pdftotext, and checks that the expected fields and amounts appear. Samples
 * supplies the shipped settings and common invoice data, and lambdas passed to Samples.Printer
 * change single settings before a run. CupsPdf finds the job's PDF by its write time, which is why
 * the assembly turns off parallel tests: two jobs at once could each pick up the other's file.
 * Every test needs CUPS with cups-pdf, lpstat and pdftotext.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using QuabenixPrinterDTO;
using Xunit;

namespace DordaRia.Tests
{
    public class GraphicReceiptTests
    {
        [Fact]
        public void PrintInvoice_PrintsNumberItemsAndTotal()
        {
            // The tax sums agree with the items: 3.20 + 4.10 = 7.30 base, 22 % of it is 1.606,
            // kept as 1.61, and 7.30 + 1.61 = 8.91 total.
            var invoice = new PrintInvoice
            {
                Number = "2026-000777", InvDate = new DateTime(2026, 12, 11, 10, 30, 0), Taxed = true,
                Items =
                {
                    new PrintInvoiceItem { ProductName = "Kava z mlekom", Quantity = 2, PriceSum = 3.20m, Ddv = 22 },
                    new PrintInvoiceItem { ProductName = "Sendvic sunka", Quantity = 1, PriceSum = 4.10m, Ddv = 22 }
                },
                Taxes = new Taxes { DDV1 = 22, Base1 = 7.30m, Ddv1Sum = 1.61m },
                Total = 8.91m, PaymentTypeName = "Gotovina", StaffName = "Ana"
            };
            // Settings load from the two shipped JSON files, so their printer must be one that
            // cups-pdf serves, or PrintedPdf times out after 30 seconds.
            var printer = new FentetorPrinter(Samples.Shipped + "/PosPrinterSettings.json",
                Samples.Shipped + "/SerialPrinterSettings.json");

            // PrintedText asserts that PrintInvoice returned true before it waits for the PDF.
            var text = CupsPdf.PrintedText(() => printer.PrintInvoice(invoice));

            Assert.Contains("2026-000777", text);
            Assert.Contains("Kava z mlekom", text);
            Assert.Contains("Sendvic sunka", text);
            // Amounts are expected with the euro sign first and a decimal comma.
            Assert.Contains("€ 8,91", text);
        }

        [Fact]
        public void PrintInvoice_B2BWithFirmClientDiscountsAndComment()
        {
            // Samples.Invoice fills the invoice with the shared sample number, items, taxes and
            // staff, so only the B2B and client fields are set here.
            var invoice = Samples.Invoice(new PrintB2BInvoice
            {
                FirmName = "Kupec d.o.o.", FirmAddress = "Cesta 5, 2000 Maribor", FirmVatNumber = "SI87654321",
                Client = new InvoiceClient { ClientID = 5, IsFirm = true, Name = "Podjetje Veliki Žerjav d.o.o.", Address = "Šmartinska 10", PostNum = "1000", PostName = "Ljubljana", TaxNumber = "SI11223344" },
                PopByProduct = 1.25m, TotalPopOnInvoice = 0.50m, Comment = "Blago prevzeto v trgovini"
            });

            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintInvoice(invoice));

            // The client name keeps Ž because SlovenianCharSupport stays off, and PostNum and
            // PostName are expected on one line, joined by a space.
            foreach (var expected in new[] { "Kupec d.o.o.", "Cesta 5, 2000 Maribor", "SI87654321", "Kupec:", "Podjetje Veliki Žerjav d.o.o.",
                         "1000 Ljubljana", "ID za DDV: SI11223344", "Popust na izdelke", "€ 1,25", "€ 0,50", "Blago prevzeto v trgovini", "Blagajnik: Ana Novak" })
                Assert.Contains(expected, text);
        }

        [Fact]
        public void PrintInvoice_PersonClientPos2UnitsAndStaffOnTop()
        {
            // The second item has no Unit, which is expected as kos.
            var invoice = Samples.Invoice(new PrintInvoice
            {
                Client = new InvoiceClient { ClientID = 6, FirstName = "Janez", LastName = "Kranjski" },
                Items =
                {
                    new Pos2InvoiceItem { ProductName = "Moka", Quantity = 2, Unit = "kg", PriceSum = 3m, Ddv = 9.5m },
                    new Pos2InvoiceItem { ProductName = "Jajca", Quantity = 10, PriceSum = 2.5m, Ddv = 9.5m }
                }
            });

            // StaffPrintLoc = 1 moves the staff line to the top of the receipt.
            var text = CupsPdf.PrintedText(() => Samples.Printer(pos => pos.StaffPrintLoc = 1).PrintInvoice(invoice));

            // Collapsing trailing spaces and blank lines makes the staff line and the invoice
            // number line adjacent, so the assertion proves their order.
            Assert.Contains("Blagajnik: Ana Novak\nRačun št.: 2026-000123", Regex.Replace(text, " *\n+", "\n"));
            Assert.Contains("Janez Kranjski", text);
            Assert.Contains("2 kg", text);
            Assert.Contains("10 kos", text);
            // 3 without tax at 9.5 % is 3.285, expected as 3,29.
            Assert.Contains("€ 3,29", text);
        }

        /// <summary>
        /// IsNoCredit switches the worker block between the credit left after the sale (35,45) and
        /// the month's cash meal value (54,60).
        /// </summary>
        [Theory]
        [InlineData(false, "Kredit po:", "35,45 €")]
        [InlineData(true, "Malice gotovina", "54,60 €")]
        public void PrintInvoice_QuabenixWorkerAndReservations(bool isNoCredit, string label, string amount)
        {
            var invoice = Samples.Invoice(new QuabenixInvoice
            {
                ClientID = 7, Heading = "Malice delavcev", ClientName = "Marko Horvat", CardNumber = "00451", IsNoCredit = isNoCredit,
                MealQunatityCurrentMonth = 12, MealValueCurrentMonth = 54.60m, CreditBefor = 40m, CreditAfter = 35.45m,
                CompletedReservation = new QuabenixReservation { Id = 101, ForDay = Samples.Day, SelectedTime = "12:00", MealStr = "Meni 1" },
                AddedReservation = new QuabenixReservation { Id = 102, ForDay = Samples.Day.AddDays(1), SelectedTime = "11:30", MealStr = "Hladna malica" },
                Items = { new QuabenixInvoiceItem { ProductName = "Malica", Quantity = 0.35m, Unit = "kg", Price = 13m, PriceSum = 4.55m, Ddv = 9.5m } }
            });

            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintInvoice(invoice));

            // On a graphic receipt the reservation shows MealStr, and the unit price follows the
            // quantity in brackets as €/kg.
            foreach (var expected in new[] { "dobavnice:2026-000123", "0,35 kg(13,00 €/kg)", "Malice delavcev", "Delavec: Marko Horvat",
                         "kartice: 00451", label, amount, "rezervacija št: 101", "smena 12:00 Meni 1", "rezervacija št: 102", "smena 11:30 Hladna malica" })
                Assert.Contains(expected, text);
        }

        [Fact]
        public void PrintInvoice_DaltatiaBonusPoints()
        {
            var invoice = Samples.Invoice(new DaltatiaInvoice
            {
                Bonuses = new DaltatiaBonuses { ClientID = 9, Heading = "Klub zvestobe", ClientName = "Mojca Zupan", PointsBefore = 1200, PointsAfter = 1350, BonusLines = { "Za 2000 točk kava gratis" } }
            });

            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintInvoice(invoice));

            // Points are expected with a dot between thousands, as 1.200.
            foreach (var expected in new[] { "Klub zvestobe", "Član: Mojca Zupan", "Točke pred:", "1.200", "Točke po:", "1.350", "Za 2000 točk kava gratis" })
                Assert.Contains(expected, text);
        }

        [Fact]
        public void PrintInvoice_SlovenianCharSupportPrintsPlainLetters()
        {
            // With SlovenianCharSupport on, Č, Š and Ž are replaced before drawing, so the sample
            // item and the number label come out in plain letters.
            var text = CupsPdf.PrintedText(() =>
                Samples.Printer(pos => pos.SlovenianCharSupport = true).PrintInvoice(Samples.Invoice(new PrintInvoice())));

            Assert.Contains("Cokoladni zepek", text);
            Assert.Contains("Racun st.: 2026-000123", text);
            // No upper- or lower-case Č, Š or Ž may remain anywhere in the text.
            Assert.DoesNotMatch("[ČŠŽčšž]", text);
        }

        [Fact]
        public void Receipt_TextStaysWithinPrintWidthWithoutOverlap()
        {
            // The comment is too long for one line, so it must wrap; its last word izdelka. being
            // present shows that nothing was cut.
            var invoice = Samples.Invoice(new PrintInvoice { Comment = "Reklamacije sprejemamo v osmih dneh od dneva nakupa, samo z računom in v nepoškodovani originalni embalaži izdelka." });
            // The name must be truncated to the paper width, so its last word, papirja, may not
            // appear.
            invoice.Items[0].ProductName = "Zelo dolgo ime izdelka, ki ne gre v eno vrstico računa, zato ga program skrajša na širino papirja";
            // At 22 % tax, 101.20 gives 123.464, expected as 123,46.
            invoice.Items[0].PriceSum = 101.20m;

            var pdf = CupsPdf.PrintedPdf(() => Samples.Printer().PrintInvoice(invoice));
            // pdftotext -bbox lists each word with its box in PDF points; each match keeps xMin,
            // yMin, xMax and yMax and drops the word itself.
            var words = Regex.Matches(CupsPdf.Run("pdftotext", "-bbox " + pdf + " -"),
                    "<word xMin=\"([\\d.]+)\" yMin=\"([\\d.]+)\" xMax=\"([\\d.]+)\" yMax=\"([\\d.]+)\">([^<]*)</word>")
                .Select(m => Enumerable.Range(1, 4).Select(i => double.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray())
                .ToList();

            var text = CupsPdf.Run("pdftotext", pdf + " -");
            Assert.DoesNotContain("papirja", text);
            Assert.Contains("€ 123,46", text);
            Assert.Contains("izdelka.", text);
            // PrintWidth 280 is in 1/100 inch; times 0.72 it gives 201.6 points, and 0.5 is
            // allowed for rounding.
            Assert.All(words, w => Assert.True(w[2] <= 280 * 0.72 + 0.5, "a word ends past PrintWidth at " + w[2]));
            // Every pair of word boxes is checked for overlap on both axes with 0.5 points of
            // slack, so any text drawn onto other text fails.
            for (var i = 0; i < words.Count; i++)
            for (var j = i + 1; j < words.Count; j++)
                Assert.False(words[i][0] < words[j][2] - 0.5 && words[j][0] < words[i][2] - 0.5 &&
                             words[i][1] < words[j][3] - 0.5 && words[j][1] < words[i][3] - 0.5, "two words overlap");
        }

        /// <summary>
        /// Width 200 forces the statement onto two lines by itself; TwoLineNoTaxStatment forces two
        /// lines at 280 as well.
        /// </summary>
        [Theory]
        [InlineData(280, false, "DDV ni obračunan po 94. členu ZDDV-1.")]
        [InlineData(200, false, "DDV ni obračunan\npo 94. členu ZDDV-1.")]
        [InlineData(280, true, "DDV ni obračunan\npo 94. členu ZDDV-1.")]
        public void PrintInvoice_UntaxedPrintsNoVatStatementOnOneOrTwoLines(int printWidth, bool twoLines, string statement)
        {
            var text = CupsPdf.PrintedText(() => Samples.Printer(pos =>
            {
                pos.PrintWidth = printWidth;
                pos.TwoLineNoTaxStatment = twoLines;
            }).PrintInvoice(Samples.Invoice(new PrintInvoice(), taxed: false)));

            // Trailing spaces before each newline are removed, so the two-line statement compares
            // as written.
            Assert.Contains(statement + "\nNismo zavezanec za DDV.", Regex.Replace(text, " *\n", "\n"));
            // An untaxed invoice prints no tax table, whose header starts with Stopnja.
            Assert.DoesNotContain("Stopnja", text);
            // The item price is expected without tax: 3,20 rather than 3,90.
            Assert.Contains("€ 3,20", text);
        }

        [Fact]
        public void PrintInvoice_TaxTableShowsOnlyRatesWithASum()
        {
            var invoice = Samples.Invoice(new PrintInvoice());
            // Only the 22 % rate keeps a sum, so the table is expected to list only rates with a
            // non-zero tax sum.
            invoice.Taxes.Ddv2Sum = 0;

            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintInvoice(invoice));

            Assert.Contains("22,00%", text);
            Assert.DoesNotContain("9,50%", text);
        }

        [Fact]
        public void PrintDayReport_PrintsDiaryPaymentsTurnoverInvoicesAndTaxes()
        {
            var text = CupsPdf.PrintedText(() => Samples.PrintDayReport(Samples.Printer()));

            // The graphic report is expected to show the withdrawal with a trailing minus, 78,00-.
            foreach (var expected in new[] { "Izdelal: Ana Novak", "11.12.2026 14:05", "Stanje blagajne na začetku", "Gotovina iz računov (12)", "400,30",
                         "Polog gotovine (1)", "Dvig gotovine (1)", "78,00-", "472,30", "Kartica (5)", "141,80", "522,10", "Izdelki(31)", "Storitve(4)",
                         "Računi od 0041 do 0042", "502,00", "300,00", "366,00", "155,60" })
                Assert.Contains(expected, text);
        }

        [Fact]
        public void PrintDayReport_DayWithoutInvoices()
        {
            var text = CupsPdf.PrintedText(() => Samples.PrintDayReport(Samples.Printer(), withInvoices: false));

            // With no invoices, the range is expected as 0000 to 0000.
            Assert.Contains("Računi od 0000 do 0000", text);
        }

        [Theory]
        [InlineData(2, "Polog gotovine")]
        [InlineData(3, "Dvig gotovine")]
        public void CashRegisterPrint_PrintsStaffOnTopBillTypeAndCash(int billTypeId, string billType)
        {
            // Bill 2 is a cash deposit and bill 3 a withdrawal; each prints its type name, number
            // and 250,00.
            var text = CupsPdf.PrintedText(() => Samples.Printer(pos => pos.StaffPrintLoc = 1).CashRegisterPrint(Samples.Bill(billTypeId)));

            Assert.Contains("Blagajnik: Ana Novak\nBlagajniški dokument", Regex.Replace(text, " *\n+", "\n"));
            Assert.Contains("Številka: B-0007", text);
            Assert.Contains(billType, text);
            Assert.Contains("€ 250,00", text);
        }

        [Fact]
        public void PrintMonthTaxes_PrintsMonthAndTaxTable()
        {
            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintMonthTaxes(Samples.MonthTaxes()));

            // In the month table, 3.000,00 base plus 660,00 tax gives 3.660,00 at 22 %, and the
            // lower rate row totals 1.556,00 from a 1.421,00 base.
            foreach (var expected in new[] { "November 2026", "3.000,00", "660,00", "3.660,00", "1.421,00", "1.556,00" })
                Assert.Contains(expected, text);
        }

        [Fact]
        public void PrintInvoiceReturn_PrintsReturnedItemsTotalAndTaxes()
        {
            // All amounts are negative: -3 at 9.5 % is -3.285, expected as 3,29-, and -1.6 at 22 %
            // is -1.952, expected as 1,95-. Together they make -5.24, the Total.
            var invoiceReturn = new PrintInvoiceReturn
            {
                Number = "V-0003", SourceNumber = "2026-000100", InvReturnDate = Samples.Day, Taxed = true, Total = -5.24m, PaymentTypeName = "Gotovina", StaffName = "Ana Novak",
                Items =
                {
                    new Pos2InvoiceReturnItem { ProductName = "Moka", Quantity = -2, Unit = "kg", PriceSum = -3m, Ddv = 9.5m },
                    new PrintInvoiceItem { ProductName = "Kava z mlekom", Quantity = -1, PriceSum = -1.6m, Ddv = 22 }
                },
                Taxes = new Taxes { DDV1 = 22, Base1 = -1.6m, Ddv1Sum = -0.35m, DDV2 = 9.5m, Base2 = -3m, Ddv2Sum = -0.29m }
            };

            var text = CupsPdf.PrintedText(() => Samples.Printer().PrintInvoiceReturn(invoiceReturn));

            foreach (var expected in new[] { "Vračilo št.: V-0003", "Za račun št.: 2026-000100", "Moka", "kg", "€ 3,29-", "Kava z mlekom", "€ 1,95-", "Skupaj vrnjeno", "5,24", "22,00%", "9,50%" })
                Assert.Contains(expected, text);
        }
    }
}
