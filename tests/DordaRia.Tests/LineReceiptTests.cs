/*
 * Runs each document through FentetorPrinter with PrintToSerial on, sends it to a pseudo-terminal
 * from SerialPty, and compares the received text, mostly line by line, with the 42-column layout.
 * Settings start from Samples and are changed per test through the two lambdas. Later tests check
 * the exact bytes of each cut code and the width fallback. The last two leave the serial port: one
 * reads a text-only CUPS queue back through CupsPdf, the other draws the line layout on a graphic
 * printer.
 */
using System;
using System.Linq;
using DordaRia.Line;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
using Xunit;

namespace DordaRia.Tests
{
    public class LineReceiptTests
    {
        /// <summary>
        /// Turns PrintToSerial on and points the port at the pty before the caller's changes run,
        /// so a test can still override either. The print must return true, and the text is read
        /// before the pty is disposed.
        /// </summary>
        private static string PrintOnSerial(Func<FentetorPrinter, bool> print, Action<PosPrinterSettings> pos = null,
            Action<SerialPrinterSettings> serial = null)
        {
            using (var pty = new SerialPty())
            {
                var printer = Samples.Printer(settings =>
                {
                    settings.PrintToSerial = true;
                    pos?.Invoke(settings);
                }, settings =>
                {
                    settings.PortName = pty.PortName;
                    serial?.Invoke(settings);
                });
                Assert.True(print(printer));
                return pty.ReceivedText();
            }
        }

        [Fact]
        public void PrintInvoice_SendsTheReceiptLinesToTheSerialPort()
        {
            var text = PrintOnSerial(printer => printer.PrintInvoice(Samples.Invoice(new PrintInvoice())));

            // The full receipt at 42 columns. Each item is a quantity line, then the name with the
            // taxed price at the right edge: 3.20 at 22 % gives 3,90, 4.00 at 9.5 % gives 4,38,
            // and 3,90 + 4,38 = 8,28. The text ends with empty lines and ESC followed by i, the
            // EPSON cut bytes 0x1b 0x69 from the cut code test.
            Assert.Equal(string.Join("\n",
                "         Trgovina Fentetor d.o.o.",
                "               Glavni trg 1",
                "              1000 Ljubljana",
                "          ID za DDV: SI12345678",
                new string('-', 42),
                new string('-', 42),
                "",
                "Račun št.: 2026-000123",
                "Datum: 11. 12. 2026             Čas: 14:05",
                new string('-', 42),
                "2 kos",
                "Kava z mlekom                         3,90",
                "4 kos",
                "Čokoladni žepek                       4,38",
                "",
                new string('-', 42),
                "Za plačilo                            8,28",
                "",
                "",
                "Stopnja       Osnova       DDV      Skupaj",
                "22,00%          3,20      0,70        3,90",
                "9,50%           4,00      0,38        4,38",
                "",
                "Način plačila: Kartica",
                "Blagajnik: Ana Novak",
                "             Hvala za nakup!",
                "", "", "", "", "\u001bi"), text);
        }

        [Fact]
        public void PrintInvoice_B2BFirmClientDiscountsCommentAndStaffOnTop()
        {
            var invoice = Samples.Invoice(new PrintB2BInvoice
            {
                FirmName = "Kupec d.o.o.", FirmAddress = "Cesta 5", FirmVatNumber = "SI87654321", PopByProduct = 1.25m, TotalPopOnInvoice = 0.50m,
                Client = new InvoiceClient { ClientID = 5, IsFirm = true, Name = "Podjetje za trgovino in storitve Veliki Zerjav d.o.o.", Address = "Smartinska 10", PostNum = "1000", PostName = "Ljubljana", TaxNumber = "SI11223344" },
                Comment = "Blago je bilo prevzeto v trgovini"
            });

            // StaffPrintLoc = 1 puts the staff line near the top of the receipt.
            var lines = PrintOnSerial(printer => printer.PrintInvoice(invoice), pos => pos.StaffPrintLoc = 1).Split('\n');

            // Entries 6 to 14 hold the client block, with the long firm name wrapped and continued
            // after one space, then the B2B firm lines centered: the 12-character first line gets
            // 15 leading spaces.
            Assert.Equal(new[] { "Kupec:", " Podjetje za trgovino in storitve Veliki", " Zerjav d.o.o.", " Smartinska 10", " 1000 Ljubljana", "ID za DDV: SI11223344",
                "               Kupec d.o.o.", "                 Cesta 5", "                SI87654321" }, lines.Skip(6).Take(9));
            // On the line receipt, the top staff line is expected with no space after the colon.
            Assert.Equal("Blagajnik:Ana Novak", lines[17]);
            Assert.Contains("Popust na izdelke                     1,25", lines);
            Assert.Contains("Popust na račun                       0,50", lines);
            Assert.Contains(" Blago je bilo prevzeto v trgovini", lines);
        }

        [Fact]
        public void PrintInvoice_QuabenixWorkerCreditAndReservations()
        {
            var invoice = Samples.Invoice(new QuabenixInvoice
            {
                ClientID = 7, Heading = "Malice delavcev", ClientName = "Marko Horvat", CardNumber = "00451", CreditBefor = 40m, CreditAfter = 35.45m,
                CompletedReservation = new QuabenixReservation { Id = 101, ForDay = Samples.Day, SelectedTime = "12:00", SelectedMeal = 5 },
                AddedReservation = new QuabenixReservation { Id = 102, ForDay = Samples.Day.AddDays(1), SelectedTime = "11:30", SelectedMeal = 1 },
                Items = { new QuabenixInvoiceItem { ProductName = "Malica", Quantity = 0.35m, Unit = "kg", Price = 13m, PriceSum = 4.55m, Ddv = 9.5m } }
            });

            var lines = PrintOnSerial(printer => printer.PrintInvoice(invoice)).Split('\n');

            // The euro sign is expected as ?. SelectedMeal values 5 and 1 are expected as the meal
            // texts shown, while MealStr stays unset.
            foreach (var expected in new[] { "Št. dobavnice:2026-000123", "0,35 kg                           13,00/kg", "Malice delavcev", "Delavec: Marko Horvat",
                         "Št. kartice: 00451", "Kredit pred:                       40,00 ?", "Kredit po:                         35,45 ?",
                         "Zaključena rezervacija št: 101", "Za dan 11. 12. 2026 smena 12:00 hladna malica", "Dodana rezervacija št: 102", "Za dan 12. 12. 2026 smena 11:30 malica 1" })
                Assert.Contains(expected, lines);
        }

        [Fact]
        public void PrintInvoice_DaltatiaBonusPointsUntaxed()
        {
            var invoice = Samples.Invoice(new DaltatiaInvoice
            {
                Bonuses = new DaltatiaBonuses { ClientID = 9, Heading = "Klub zvestobe", ClientName = "Mojca Zupan", PointsBefore = 1200, PointsAfter = 1350, BonusLines = { "Kava gratis" } }
            }, taxed: false);

            var lines = PrintOnSerial(printer => printer.PrintInvoice(invoice)).Split('\n');

            // On an untaxed invoice the price has no tax, the no-VAT statement takes two lines,
            // and points keep a dot between thousands.
            foreach (var expected in new[] { "Kava z mlekom                         3,20", "DDV ni obračunan", "po 94. členu ZDDV-1.", "Nismo zavezanec za DDV.",
                         "Klub zvestobe", "Član: Mojca Zupan", "Točke pred:                          1.200", "Točke po:                            1.350", "Kava gratis" })
                Assert.Contains(expected, lines);
            Assert.DoesNotContain("Stopnja       Osnova       DDV      Skupaj", lines);
        }

        [Fact]
        public void PrintInvoice_TwoLineProductNameAndSlovenianChars()
        {
            var invoice = Samples.Invoice(new PrintInvoice { Items = { new PrintInvoiceItem { ProductName = "Čokoladni žepek s polnilom iz lešnikov in mandljev", Quantity = 1, PriceSum = 2m, Ddv = 22 } } });

            var lines = PrintOnSerial(printer => printer.PrintInvoice(invoice), pos =>
            {
                pos.TwoLinePrdName = true;
                pos.SlovenianCharSupport = true;
            }).Split('\n');

            // TwoLinePrdName lets the name run onto a second line that starts with one space and
            // ends with the price, 2 at 22 % = 2,44; SlovenianCharSupport also turns š into s.
            Assert.Equal(new[] { "1 kos", "Cokoladni zepek s polnilom iz", " lesnikov in mandljev                 2,44" }, lines.Skip(10).Take(3));
            Assert.Contains("Racun st.: 2026-000123", lines);
        }

        [Theory]
        [InlineData(true, "Računi od 0041 do 0042")]
        [InlineData(false, "Računi od 0000 do 0000")]
        public void PrintDayReport_OnSerialPort(bool withInvoices, string invoicesFromTo)
        {
            var lines = PrintOnSerial(printer => Samples.PrintDayReport(printer, withInvoices)).Split('\n');

            // The invoice range is centered: 22 characters on 42 columns get 10 leading spaces.
            Assert.Contains("          " + invoicesFromTo, lines);
            // A label too long for its line is cut with three dots so the amount keeps its column,
            // and on serial the withdrawal carries a leading minus.
            foreach (var expected in new[] { "Izdelal: Ana Novak", "Za dan:                       11. 12. 2026",
                         "Stanje blagajne na zač...           100,00", "Dvig gotovine (1)                   -78,00",
                         "Stanje blagajne na koncu            472,30", "Kartica (5)                         141,80",
                         "Skupaj                              522,10", "Storitve(4)                         120,00",
                         "22,00%        300,00     66,00      366,00" })
                Assert.Contains(expected, lines);
            // The per-invoice row exists only when the report has invoices.
            if (withInvoices)
                Assert.Contains("0042                    0,00        502,00", lines);
        }

        [Fact]
        public void CashRegisterPrint_OnSerialPort()
        {
            var lines = PrintOnSerial(printer => printer.CashRegisterPrint(Samples.Bill(2))).Split('\n');

            // Entries 5 to 12 of a deposit bill: the title, the number, date and time on one line,
            // the type between separators, and the amount after ?.
            Assert.Equal(new[] { "Blagajniški dokument", "B-0007", "Datum: 11. 12. 2026             Čas: 14:05", new string('-', 42), "",
                "Polog gotovine", new string('-', 42), "Za plačilo                        ? 250,00" }, lines.Skip(5).Take(8));
        }

        [Fact]
        public void PrintMonthTaxes_OnSerialPort()
        {
            var lines = PrintOnSerial(printer => printer.PrintMonthTaxes(Samples.MonthTaxes())).Split('\n');

            // Rows 5 to 9: a blank line, the header, a separator, then one row per rate with
            // thousands grouped by dots.
            Assert.Equal(new[] { "", "Stopnja       Osnova       DDV      Skupaj", new string('-', 42), "22,00%      3.000,00    660,00    3.660,00",
                "9,50%       1.421,00    135,00    1.556,00" }, lines.Skip(5).Take(5));
        }

        [Theory]
        [InlineData(PrinterCutCodes.None, new byte[0])]
        [InlineData(PrinterCutCodes.Custom, new byte[] { 29, 86, 0 })]
        [InlineData(PrinterCutCodes.EPSON, new byte[] { 0x1b, 0x69 })]
        [InlineData(PrinterCutCodes.STAR1, new byte[] { 0x1b, 0x64, 0 })]
        [InlineData(PrinterCutCodes.STAR2, new byte[] { 0x1b, 0x64, 0x30 })]
        public void CutCode_EndsTheReceiptAfterTheEndLines(PrinterCutCodes cutCode, byte[] cut)
        {
            byte[] received;
            using (var pty = new SerialPty())
            {
                Assert.True(Samples.Printer(pos => pos.PrintToSerial = true, serial =>
                {
                    serial.PortName = pty.PortName;
                    serial.SelectedCutCode = cutCode;
                    serial.EndLines = 2;
                }).CashRegisterPrint(Samples.Bill(2)));
                received = pty.Received();
            }

            // The tail must be the last two letters of the final text line, its newline and
            // EndLines = 2 empty lines, then exactly the cut bytes; None adds nothing.
            Assert.Equal(new byte[] { (byte)'a', (byte)'k', (byte)'\n', (byte)'\n', (byte)'\n' }.Concat(cut), received.Skip(received.Length - cut.Length - 5));
        }

        [Theory]
        [InlineData(0, 42)]
        [InlineData(32, 32)]
        public void SerialWidth_LaysOutTheLines(int width, int laidOut)
        {
            // Width 0 falls back to 42 columns, while 32 is used as given.
            var lines = PrintOnSerial(printer => printer.CashRegisterPrint(Samples.Bill(3)), serial: settings => settings.Width = width).Split('\n');

            Assert.Equal(new string('-', laidOut), lines[4]);
            // The amount ? 250,00 takes 8 characters, so the label is padded to width - 8 and the
            // amount ends at the last column.
            Assert.Contains("Za plačilo".PadRight(laidOut - 8) + "? 250,00", lines);
        }

        [Fact]
        public void PrintInvoice_OnGenericTextPrinter()
        {
            // With this printer name the receipt is expected in the same 42-column line layout as
            // on serial, read back through cups-pdf.
            var text = CupsPdf.PrintedText(() => Samples.Printer(pos => pos.PrinterName = "Generic-Text-PDF").PrintInvoice(Samples.Invoice(new PrintInvoice())));

            Assert.Contains("Kava z mlekom                         3,90", text);
            Assert.Contains(new string('-', 42), text);
            Assert.Contains("Hvala za nakup!", text);
        }

        [Fact]
        public void PrintByLines_PrintsTextLinesOnAGraphicPrinter()
        {
            // printByLines: true is expected to give a graphic printer the same line layout as the
            // serial port.
            var text = CupsPdf.PrintedText(() => Samples.Printer(printByLines: true).PrintMonthTaxes(Samples.MonthTaxes()));

            Assert.Contains("22,00%      3.000,00    660,00    3.660,00", text);
            Assert.Contains(new string('-', 42), text);
        }
    }
}
