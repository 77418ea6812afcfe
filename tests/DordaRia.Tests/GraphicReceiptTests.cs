using System;
using System.IO;
using QuabenixPrinterDTO;
using Xunit;

namespace DordaRia.Tests
{
    public class GraphicReceiptTests
    {
        private static readonly string Settings = Path.Combine(AppContext.BaseDirectory, "Settings");

        private static FentetorPrinter ShippedPrinter()
        {
            return new FentetorPrinter(Path.Combine(Settings, "PosPrinterSettings.json"),
                Path.Combine(Settings, "SerialPrinterSettings.json"));
        }

        [Fact]
        public void PrintInvoice_PrintsNumberItemsAndTotal()
        {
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

            var text = CupsPdf.PrintedText(() => ShippedPrinter().PrintInvoice(invoice));

            Assert.Contains("2026-000777", text);
            Assert.Contains("Kava z mlekom", text);
            Assert.Contains("Sendvic sunka", text);
            Assert.Contains("€ 8,91", text);
        }
    }
}
