/*
 * Checks how settings are loaded and saved. One test checks that every expected value is read from
 * the shipped JSON files. Another checks that saving POS and serial settings and loading them back
 * yields equivalent objects, even when a longer file already sits at the path. A third checks that
 * when the POS settings file is absent or cut short, PosPrinterSettings stays null and every print
 * method returns false.
 */
using System.Collections.Generic;
using System.IO;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using QuabenixPrinterDTO.Settings;
using Xunit;

namespace DordaRia.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The expected values mirror the shipped JSON files, so editing those files means updating
        /// these asserts.
        /// </summary>
        [Fact]
        public void ShippedSettings_LoadEveryValue()
        {
            var settings = new SettingsManager(Path.Combine(Samples.Shipped, "PosPrinterSettings.json"),
                Path.Combine(Samples.Shipped, "SerialPrinterSettings.json"));

            var pos = settings.PosPrinterSettings;
            Assert.Equal("Receipt-PDF", pos.PrinterName);
            Assert.Equal(280, pos.PrintWidth);
            Assert.Equal(new[] { "Trgovina Fentetor d.o.o.", "Glavni trg 1", "1000 Ljubljana", "ID za DDV: SI12345678" }, pos.Header.Lines);
            Assert.Equal(1, pos.Header.Alingment);
            Assert.Equal(new[] { "Hvala za nakup!" }, pos.Footer.Lines);
            Assert.Equal(-1, pos.StaffPrintLoc);
            Assert.Equal(8, pos.FontSize);
            var serial = settings.SerialPrinterSettings;
            Assert.Equal("/tmp/ttyPRN", serial.PortName);
            Assert.Equal(9600, serial.BaudRate);
            Assert.Equal(1, serial.StopBits);
            Assert.Equal(42, serial.Width);
            Assert.Equal(PrinterCutCodes.EPSON, serial.SelectedCutCode);
            Assert.Equal(new byte[] { 29, 86, 0 }, serial.CustomCutCode);
        }

        [Fact]
        public void SavedSettings_LoadBackEqual_AlsoOverALongerFile()
        {
            // All files go in a new temporary folder, leaving the shipped settings untouched.
            var folder = Directory.CreateTempSubdirectory("dordaria").FullName;
            var posPath = Path.Combine(folder, "pos.json");
            var serialPath = Path.Combine(folder, "serial.json");
            // A 50-entry header of null strings makes a saved file longer than the one written
            // next at the same path. Any tail of it left behind would make the reload fail or
            // differ.
            var longer = new PosPrinterSettings { Header = new PrintTextBlock { Lines = new List<string>(new string[50]) } };
            Assert.True(SettingsManager.SavePrinterSettings(longer, posPath));
            // Fields are set to values other than their defaults, so a member the save or load
            // drops would show up in the equivalence check.
            var pos = new PosPrinterSettings
            {
                PrinterName = "Blagajna", PrintToSerial = true, PrintWidth = 200, SlovenianCharSupport = true, StaffPrint = true, StaffPrintLoc = 1,
                StaffPrefix = "Prodajalec:", StaffPrintAlign = 2, PrintProductNumbers = true, PrintClient = true, TwoLineNoTaxStatment = true,
                TwoLinePrdName = true, FontName = "DejaVu Sans Mono", FontSize = 9.5f,
                Header = new PrintTextBlock { Lines = new List<string> { "Glava" }, Alingment = 2 },
                Footer = new PrintTextBlock { Lines = new List<string> { "Noga 1", "Noga 2" } }
            };
            var serial = new SerialPrinterSettings
            {
                PortName = "/dev/ttyS1", BaudRate = 19200, DataBits = 7, StopBits = 2, CodePage = 1250, Width = 48, LinePrintWait = 20,
                EndLines = 6, SelectedCutCode = PrinterCutCodes.Custom, CustomCutCode = new byte[] { 27, 109 }
            };

            Assert.True(SettingsManager.SavePrinterSettings(pos, posPath));
            Assert.True(SettingsManager.SaveSerialSettings(serial, serialPath));
            var loaded = new SettingsManager(posPath, serialPath);

            // With strict set, the loaded object must not have members beyond those of the saved
            // one, as well as matching every value.
            Assert.Equivalent(pos, loaded.PosPrinterSettings, strict: true);
            Assert.Equivalent(serial, loaded.SerialPrinterSettings, strict: true);
        }

        /// <summary>
        /// Null writes no file at all, and the second case is JSON cut off after the first key.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("{ \"PrinterName\": ")]
        public void MissingOrGarbledSettings_NoDocumentPrints(string posSettingsText)
        {
            var posPath = Path.Combine(Directory.CreateTempSubdirectory("dordaria").FullName, "pos.json");
            if (posSettingsText != null)
                File.WriteAllText(posPath, posSettingsText);
            // The serial settings come from the valid shipped file, so only the POS side is
            // broken.
            var printer = new FentetorPrinter(posPath, Path.Combine(Samples.Shipped, "SerialPrinterSettings.json"));

            Assert.Null(printer.SettingsMng.PosPrinterSettings);
            // Each print method is tried in turn, and each must refuse when the POS settings are
            // null.
            Assert.False(printer.PrintInvoice(Samples.Invoice(new PrintInvoice())));
            Assert.False(Samples.PrintDayReport(printer));
            Assert.False(printer.CashRegisterPrint(Samples.Bill(2)));
            Assert.False(printer.PrintMonthTaxes(Samples.MonthTaxes()));
            Assert.False(printer.PrintInvoiceReturn(new PrintInvoiceReturn()));
        }
    }
}
