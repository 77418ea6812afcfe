/*
 * Builds a two-item invoice, prints it with a FentetorPrinter configured from the JSON files in
 * the Settings folder beside the executable, and reports the result on the console and in the exit
 * code.
 */
using System;
using System.IO;
using DordaRia;
using QuabenixPrinterDTO;

// Prints one invoice with the settings shipped beside the library (Settings/*.json)
var settings = Path.Combine(AppContext.BaseDirectory, "Settings");
var printer = new FentetorPrinter(Path.Combine(settings, "PosPrinterSettings.json"),
    Path.Combine(settings, "SerialPrinterSettings.json"));

var invoice = new PrintInvoice
{
    Number = "2026-000123",
    InvDate = DateTime.Now,
    Taxed = true,
    Items =
    {
        new PrintInvoiceItem { ProductName = "Kava z mlekom", Quantity = 2, PriceSum = 3.20m, Ddv = 22 },
        new PrintInvoiceItem { ProductName = "Rogljiček", Quantity = 1, PriceSum = 1.50m, Ddv = 9.5m }
    },
    Taxes = new Taxes { DDV1 = 22, Base1 = 3.20m, Ddv1Sum = 0.70m, DDV2 = 9.5m, Base2 = 1.50m, Ddv2Sum = 0.14m },
    Total = 5.54m,
    PaymentTypeName = "Gotovina",
    StaffName = "Ana Novak"
};

var printed = printer.PrintInvoice(invoice);
Console.WriteLine(printed ? "Invoice " + invoice.Number + " printed" : "Invoice " + invoice.Number + " was not printed");
return printed ? 0 : 1;
