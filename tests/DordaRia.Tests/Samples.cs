/*
 * Builds printers and sample documents for the tests. Printer loads the shipped settings files and
 * lets a test change the POS and serial settings through callbacks. It then saves them to a new
 * temporary folder and builds the printer from those copies, so the shipped files are never
 * written. The other helpers return invoices, bills, month taxes and a day report, all stamped
 * with the same fixed Day, so every test prints the same content.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Tests
{
    /// <summary>
    /// Printers on the shipped settings as a test changes them, and the documents the tests print
    /// </summary>
    internal static class Samples
    {
        /// <summary>
        /// Settings files copied next to the test assembly; other tests also read these paths
        /// directly, and SettingsTests checks their values one by one.
        /// </summary>
        internal static readonly string Shipped = Path.Combine(AppContext.BaseDirectory, "Settings");
        internal static readonly DateTime Day = new DateTime(2026, 12, 11, 14, 5, 0);

        /// <summary>
        /// Either callback may be null, and a null callback leaves that settings object as shipped;
        /// printByLines is passed straight to the printer constructor.
        /// </summary>
        internal static FentetorPrinter Printer(Action<PosPrinterSettings> pos = null,
            Action<SerialPrinterSettings> serial = null, bool printByLines = false)
        {
            var shipped = new SettingsManager(Path.Combine(Shipped, "PosPrinterSettings.json"),
                Path.Combine(Shipped, "SerialPrinterSettings.json"));
            // The callbacks run after loading and before saving, so whatever they change is what
            // the printer reads back from the saved copies.
            pos?.Invoke(shipped.PosPrinterSettings);
            serial?.Invoke(shipped.SerialPrinterSettings);
            // Each call gets its own temporary directory, so two printers built in one run never
            // share or overwrite each other's settings files.
            var folder = Directory.CreateTempSubdirectory("dordaria").FullName;
            SettingsManager.SavePrinterSettings(shipped.PosPrinterSettings, Path.Combine(folder, "pos.json"));
            SettingsManager.SaveSerialSettings(shipped.SerialPrinterSettings, Path.Combine(folder, "serial.json"));
            return new FentetorPrinter(Path.Combine(folder, "pos.json"), Path.Combine(folder, "serial.json"),
                printByLines);
        }

        /// <summary>
        /// Number, date, taxed flag, taxes, total, payment and staff are always overwritten, while
        /// items a caller added beforehand are kept; the generic type lets a subclass of
        /// PrintInvoice pass through and come back typed.
        /// </summary>
        internal static T Invoice<T>(T invoice, bool taxed = true) where T : PrintInvoice
        {
            invoice.Number = "2026-000123";
            invoice.InvDate = Day;
            invoice.Taxed = taxed;
            // Sample items are added only when the list is empty.
            if (invoice.Items.Count == 0)
            {
                invoice.Items.Add(new PrintInvoiceItem { ProductNumber = "A-1", ProductName = "Kava z mlekom", Quantity = 2, PriceSum = 3.20m, Ddv = 22 });
                invoice.Items.Add(new PrintInvoiceItem { ProductNumber = "B-2", ProductName = "Čokoladni žepek", Quantity = 4, PriceSum = 4.00m, Ddv = 9.5m });
            }
            // These figures match the two sample items rather than whatever items the invoice
            // holds: 3.20 at 22 % gives 0.70, 4.00 at 9.5 % gives 0.38, and 3.20 + 4.00 + 0.70 +
            // 0.38 = 8.28, the Total set below.
            invoice.Taxes = new Taxes { DDV1 = 22, Base1 = 3.20m, Ddv1Sum = 0.70m, DDV2 = 9.5m, Base2 = 4.00m, Ddv2Sum = 0.38m };
            invoice.Total = 8.28m;
            invoice.PaymentTypeName = "Kartica";
            invoice.StaffName = "Ana Novak";
            return invoice;
        }

        /// <summary>
        /// Returns the printer's own result; with withInvoices false an empty invoice list is
        /// passed rather than null.
        /// </summary>
        internal static bool PrintDayReport(FentetorPrinter printer, bool withInvoices = true)
        {
            var invoices = new List<PosInvSummary>();
            if (withInvoices)
            {
                invoices.Add(new PosInvSummary { ClientInvoiceID = 41, Discount = 1.5m, Total = 20.10m });
                invoices.Add(new PosInvSummary { ClientInvoiceID = 42, Total = 502m });
            }

            // The register figures agree: 400.30 + 50 − 78 = 372.30, and 100 at start plus 372.30
            // gives the 472.30 at end. Turnover 402.10 + 120 = 522.10 also equals the payment
            // split 380.30 + 141.80.
            return printer.PrintDayReport(
                new BillDiary
                {
                    RegisterAtStart = 100m, RegisterAtEnd = 472.30m,
                    Bills =
                    {
                        new BillDiaryLine { BillType = 1, Quantity = 12, Total = 400.30m },
                        new BillDiaryLine { BillType = 2, Quantity = 1, Total = 50m },
                        new BillDiaryLine { BillType = 3, Quantity = 1, Total = -78m }
                    }
                },
                new TurnOverForDay
                {
                    Date = Day,
                    Turnover = { new TurnOverLine { Quantity = 31, Sum = 402.10m }, new TurnOverLine { IsService = true, Quantity = 4, Sum = 120m } }
                },
                new BillDiary { Bills = { new BillDiaryLine { Name = "Gotovina", Quantity = 12, Total = 380.30m }, new BillDiaryLine { Name = "Kartica", Quantity = 5, Total = 141.80m } } },
                invoices,
                new TaxSummary { DDV1 = 22, Base1 = 300m, Ddv1Sum = 66m, DDV2 = 9.5m, Base2 = 142.10m, Ddv2Sum = 13.50m },
                "Ana Novak");
        }

        /// <summary>
        /// Only the bill type varies between calls; the number, cash amount and staff name stay
        /// fixed.
        /// </summary>
        internal static PrintBill Bill(int billTypeId)
        {
            return new PrintBill { Number = "B-0007", DateBill = Day, BillTypeID = billTypeId, Cash = 250m, StaffName = "Ana Novak" };
        }

        internal static TaxesMonthSummray MonthTaxes()
        {
            return new TaxesMonthSummray { Month = 11, Year = 2026, DDV1 = 22, Base1 = 3000m, Ddv1Sum = 660m, DDV2 = 9.5m, Base2 = 1421m, Ddv2Sum = 135m };
        }
    }
}
