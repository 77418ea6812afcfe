/*
 * Routes each print request to one of two renderers: a graphic document printed through
 * GraphicPrinter, or a line-by-line text printer from the Line namespace. Every public method
 * first requires both POS and serial settings from the shared SettingsManager. The graphic path is
 * taken only when line printing was not requested at construction, PrintToSerial is off, and the
 * printer name does not contain both "Generic" and "Text". Otherwise the line class for that
 * document prints it. The constructor sets the calling thread's culture to sl-SI, which date and
 * number formatting and the resource lookups below use when their culture is left null.
 */
using DordaRia.Graphic;
using DordaRia.Line;
using DordaRia.Settings;
using QuabenixPrinterDTO;
using System;
using System.Collections.Generic;
using System.Threading;
using QuabenixPrinterDTO.Settings;
using NLog;

namespace DordaRia
{
    public class FentetorPrinter
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// When true, every request goes to the line printer classes regardless of settings. The
        /// exception is invoice returns, which then print nothing and return false.
        /// </summary>
        private readonly bool _printByLines;


        /// <summary>
        /// Passed to every document and line printer created here. Either of its two settings
        /// objects stays null if its file was missing or failed to load.
        /// </summary>
        public readonly SettingsManager SettingsMng;




        /// <summary>
        /// Loads both settings files immediately. A missing or unreadable file does not throw here;
        /// it leaves that settings property null, so later print calls fail with false.
        /// </summary>
        public FentetorPrinter(string posPrinterSettingsPath, string serialPrinterSettingsPath, bool printByLines = false)
        {
            _printByLines = printByLines;
            SettingsMng = new SettingsManager(posPrinterSettingsPath, serialPrinterSettingsPath);


            // Only the constructing thread gets this culture. Prints called from other threads
            // format dates and numbers, and look up resource strings, with that thread's own
            // culture.
            var cultureInfo = System.Globalization.CultureInfo.GetCultureInfo("sl-SI");
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        /// <summary>
        /// Returns whatever the chosen printer's Print reports, or false when settings are missing.
        /// </summary>
        public bool PrintInvoice(PrintInvoice inv)
        {
            // Both settings are required even on the graphic path, which reads only the POS
            // settings. The same guard opens every print method below.
            if (SettingsMng.PosPrinterSettings == null || SettingsMng.SerialPrinterSettings == null)
            {
                Log.Error("Error PrintInvoice - FentetorPrinter PosPrinterSettings or SerialPrinterSettings is null ");
                return false;
            }
            

            // The graphic path needs both flags to be false. For example, PrintToSerial set to
            // true sends the invoice to LinePosPrinter.
            if (!_printByLines && !SettingsMng.PosPrinterSettings.PrintToSerial)
            {
                // The graphic branch is skipped only when the name contains both words. "Generic /
                // Text Only" goes to the line printer, while "Generic Printer" or "Text Printer"
                // stays graphic.
                if (!SettingsMng.PosPrinterSettings.PrinterName.Contains("Generic") ||
                    !SettingsMng.PosPrinterSettings.PrinterName.Contains("Text"))
                {
                    // The document is disposed when the block ends, after GraphicPrinter.Print has
                    // returned its result.
                    using (var document = new PosInvoice(SettingsMng, inv))
                    {
                        var graphicPrinter = new GraphicPrinter(SettingsMng.PosPrinterSettings, document);
                       return graphicPrinter.Print();
                    }
                }
            }

            // Reached for line printing, serial output, or a printer name containing both
            // "Generic" and "Text".
            LinePosPrinter linePosPrinter = new LinePosPrinter(SettingsMng,inv);
            return linePosPrinter.Print();
        }

        /// <summary>
        /// Same routing as PrintInvoice. The graphic report receives only the report data, while
        /// the line version also gets the settings manager for width and printer options.
        /// </summary>
        public bool PrintDayReport(BillDiary billDiary, TurnOverForDay turnOver, BillDiary byPayments, List<PosInvSummary> invoices, TaxSummary taxSummary, string staffName)
        {
            if (SettingsMng.PosPrinterSettings == null || SettingsMng.SerialPrinterSettings == null)
            {
                Log.Error("Error PrintInvoice - FentetorPrinter PosPrinterSettings or SerialPrinterSettings is null ");
                return false;
            }

            if (!_printByLines && !SettingsMng.PosPrinterSettings.PrintToSerial)
            {
                if (!SettingsMng.PosPrinterSettings.PrinterName.Contains("Generic") ||
                    !SettingsMng.PosPrinterSettings.PrinterName.Contains("Text"))
                {

                    using (var document = new EndOfDayReport(billDiary, turnOver, byPayments, invoices, taxSummary,  staffName))
                    {
                        var graphicPrinter = new GraphicPrinter(SettingsMng.PosPrinterSettings, document);
                        return graphicPrinter.Print();
                    }
                }
            }

            LineEndOfDayReport lineDayReport = new LineEndOfDayReport(SettingsMng, billDiary, turnOver, byPayments, invoices, taxSummary, staffName);
            return lineDayReport.Print();
        }

        /// <summary>
        /// Prints a single PrintBill with the same routing; LineBill is the line fallback.
        /// </summary>
        public bool CashRegisterPrint(PrintBill bill)
        {
            if (SettingsMng.PosPrinterSettings == null || SettingsMng.SerialPrinterSettings == null)
            {
                Log.Error("Error PrintInvoice - FentetorPrinter PosPrinterSettings or SerialPrinterSettings is null ");
                return false;
            }

            if (!_printByLines && !SettingsMng.PosPrinterSettings.PrintToSerial)
            {
                if (!SettingsMng.PosPrinterSettings.PrinterName.Contains("Generic") ||
                    !SettingsMng.PosPrinterSettings.PrinterName.Contains("Text"))
                {

                    using (var document = new BillPrinter(bill))
                    {
                        var graphicPrinter = new GraphicPrinter(SettingsMng.PosPrinterSettings, document);
                       return graphicPrinter.Print();
                    }
                }
            }

            LineBill lineBill = new LineBill(SettingsMng, bill);
            return lineBill.Print();
        }

        /// <summary>
        /// Prints the monthly tax summary with the same routing; LineMonthTaxes is the line
        /// fallback.
        /// </summary>
        public bool PrintMonthTaxes(TaxesMonthSummray taxesMonth)
        {
            if (SettingsMng.PosPrinterSettings == null || SettingsMng.SerialPrinterSettings == null)
            {
                Log.Error("Error PrintInvoice - FentetorPrinter PosPrinterSettings or SerialPrinterSettings is null ");
                return false;
            }
            if (!_printByLines && !SettingsMng.PosPrinterSettings.PrintToSerial)
            {
                if (!SettingsMng.PosPrinterSettings.PrinterName.Contains("Generic") ||
                    !SettingsMng.PosPrinterSettings.PrinterName.Contains("Text"))
                {

                    using (var document = new MonthTaxes(taxesMonth))
                    {
                        var graphicPrinter = new GraphicPrinter(SettingsMng.PosPrinterSettings, document);
                       return graphicPrinter.Print();
                    }
                }
            }

            LineMonthTaxes lineMonthTaxes = new LineMonthTaxes(SettingsMng, taxesMonth);
            return lineMonthTaxes.Print();
        }

        /// <summary>
        /// Unlike the other print methods, this one has no line fallback. Whenever the graphic
        /// branch is not taken, nothing is printed and false is returned.
        /// </summary>
        public bool PrintInvoiceReturn(PrintInvoiceReturn inv)
        {
            if (SettingsMng.PosPrinterSettings == null || SettingsMng.SerialPrinterSettings == null)
            {
                Log.Error("Error PrintInvoice - FentetorPrinter PosPrinterSettings or SerialPrinterSettings is null ");
                return false;
            }

            if (!_printByLines && !SettingsMng.PosPrinterSettings.PrintToSerial)
            {
                if (!SettingsMng.PosPrinterSettings.PrinterName.Contains("Generic") ||
                    !SettingsMng.PosPrinterSettings.PrinterName.Contains("Text"))
                {
                    
                    using (var document = new InvoiceReturn(SettingsMng, inv))
                    {
                        var graphicPrinter = new GraphicPrinter(SettingsMng.PosPrinterSettings, document);
                        return graphicPrinter.Print();
                    }
                    

                }
            }

            return false;
        }

    }

    /// <summary>
    /// Typed access to the "DordaRia.Localize" string resources of this assembly. Every string
    /// property looks up its own key through one cached ResourceManager, using the Culture held
    /// here.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Localize {
        
        /// <summary>
        /// Created on first access to ResourceManager and then reused for the lifetime of the
        /// process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null unless Culture is assigned. While it is null, ResourceManager lookups use the
        /// current thread's UI culture, which FentetorPrinter's constructor sets to sl-SI.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localize() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Builds the manager on first use; later calls return the same instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DordaRia.Localize", typeof(Localize).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Assigning a value here overrides the thread UI culture for every lookup below.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// LineBill prints this above the bill number. Like every property here, it returns null if
        /// its key is absent from the resources in the culture fallback chain.
        /// </summary>
        internal static string BillHeading {
            get {
                return ResourceManager.GetString("BillHeading", resourceCulture);
            }
        }
        
        internal static string BillNumber {
            get {
                return ResourceManager.GetString("BillNumber", resourceCulture);
            }
        }

        internal static string ByPaymentType {
            get {
                return ResourceManager.GetString("ByPaymentType", resourceCulture);
            }
        }

        internal static string ByTurnoverType {
            get {
                return ResourceManager.GetString("ByTurnoverType", resourceCulture);
            }
        }
        
        internal static string CardNumber {
            get {
                return ResourceManager.GetString("CardNumber", resourceCulture);
            }
        }
        
        internal static string CashAtEnd {
            get {
                return ResourceManager.GetString("CashAtEnd", resourceCulture);
            }
        }

        internal static string CashAtStart {
            get {
                return ResourceManager.GetString("CashAtStart", resourceCulture);
            }
        }

        /// <summary>
        /// This and the other properties ending in Enum serve as the labels in LineBill's table for
        /// bill type IDs 1 to 6.
        /// </summary>
        internal static string CashDepositEnum {
            get {
                return ResourceManager.GetString("CashDepositEnum", resourceCulture);
            }
        }
        
        internal static string CashFromInvoicesEnum {
            get {
                return ResourceManager.GetString("CashFromInvoicesEnum", resourceCulture);
            }
        }

        internal static string CashPerUnit {
            get {
                return ResourceManager.GetString("CashPerUnit", resourceCulture);
            }
        }
        
        internal static string CashReport {
            get {
                return ResourceManager.GetString("CashReport", resourceCulture);
            }
        }
        
        internal static string CashReturnEnum {
            get {
                return ResourceManager.GetString("CashReturnEnum", resourceCulture);
            }
        }
        
        internal static string CashWithdrawalEnum {
            get {
                return ResourceManager.GetString("CashWithdrawalEnum", resourceCulture);
            }
        }
        
        internal static string CreditAfter {
            get {
                return ResourceManager.GetString("CreditAfter", resourceCulture);
            }
        }
        
        internal static string CreditBefore {
            get {
                return ResourceManager.GetString("CreditBefore", resourceCulture);
            }
        }
        
        /// <summary>
        /// LineBill prints this before the formatted amount, separated by one space.
        /// </summary>
        internal static string CurrencySymbol {
            get {
                return ResourceManager.GetString("CurrencySymbol", resourceCulture);
            }
        }

        internal static string DayReport {
            get {
                return ResourceManager.GetString("DayReport", resourceCulture);
            }
        }
        
        internal static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }

        internal static string Discounts {
            get {
                return ResourceManager.GetString("Discounts", resourceCulture);
            }
        }

        internal static string DoneBy {
            get {
                return ResourceManager.GetString("DoneBy", resourceCulture);
            }
        }
        
        internal static string ForClient {
            get {
                return ResourceManager.GetString("ForClient", resourceCulture);
            }
        }
        
        internal static string ForDay {
            get {
                return ResourceManager.GetString("ForDay", resourceCulture);
            }
        }

        internal static string ForDayReport {
            get {
                return ResourceManager.GetString("ForDayReport", resourceCulture);
            }
        }
        
        internal static string InvoiceNum {
            get {
                return ResourceManager.GetString("InvoiceNum", resourceCulture);
            }
        }
        
        internal static string InvoiceReversalEnum {
            get {
                return ResourceManager.GetString("InvoiceReversalEnum", resourceCulture);
            }
        }
        
        internal static string InvoicesIncuded {
            get {
                return ResourceManager.GetString("InvoicesIncuded", resourceCulture);
            }
        }
        
        internal static string QuabenixColdMeal {
            get {
                return ResourceManager.GetString("QuabenixColdMeal", resourceCulture);
            }
        }
        
        internal static string QuabenixMeal {
            get {
                return ResourceManager.GetString("QuabenixMeal", resourceCulture);
            }
        }
        
        internal static string QuabenixNewReservation {
            get {
                return ResourceManager.GetString("QuabenixNewReservation", resourceCulture);
            }
        }
        
        internal static string QuabenixReservationClosed {
            get {
                return ResourceManager.GetString("QuabenixReservationClosed", resourceCulture);
            }
        }
        
        internal static string QuabenixShift {
            get {
                return ResourceManager.GetString("QuabenixShift", resourceCulture);
            }
        }
        
        internal static string QuabenixWorker {
            get {
                return ResourceManager.GetString("QuabenixWorker", resourceCulture);
            }
        }
        
        internal static string MealByPrice {
            get {
                return ResourceManager.GetString("MealByPrice", resourceCulture);
            }
        }
        
        internal static string MealByQuantity {
            get {
                return ResourceManager.GetString("MealByQuantity", resourceCulture);
            }
        }
        
        internal static string DaltatiaMember {
            get {
                return ResourceManager.GetString("DaltatiaMember", resourceCulture);
            }
        }
        
        /// <summary>
        /// Passed to string.Format as the format with the amount as argument 0. The amount appears
        /// only if the resource contains a {0} placeholder.
        /// </summary>
        internal static string MoneyFormat {
            get {
                return ResourceManager.GetString("MoneyFormat", resourceCulture);
            }
        }
        
        internal static string NoDDVStatment {
            get {
                return ResourceManager.GetString("NoDDVStatment", resourceCulture);
            }
        }
        
        internal static string NoDDVStatmentPart1 {
            get {
                return ResourceManager.GetString("NoDDVStatmentPart1", resourceCulture);
            }
        }
        
        internal static string NoDDVStatmentPart2 {
            get {
                return ResourceManager.GetString("NoDDVStatmentPart2", resourceCulture);
            }
        }
        
        internal static string NoDDVStatmentPart3 {
            get {
                return ResourceManager.GetString("NoDDVStatmentPart3", resourceCulture);
            }
        }
        
        internal static string PaymentType {
            get {
                return ResourceManager.GetString("PaymentType", resourceCulture);
            }
        }
        
        /// <summary>
        /// LineMonthTaxes formats its tax amounts through this string rather than with N2.
        /// </summary>
        internal static string PercentFormat {
            get {
                return ResourceManager.GetString("PercentFormat", resourceCulture);
            }
        }
        
        internal static string PointsAfter {
            get {
                return ResourceManager.GetString("PointsAfter", resourceCulture);
            }
        }
        
        internal static string PointsBefore {
            get {
                return ResourceManager.GetString("PointsBefore", resourceCulture);
            }
        }
        
        internal static string PosDDV {
            get {
                return ResourceManager.GetString("PosDDV", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key, PosOsnova, PosDDV and Sum head the four columns of the LineMonthTaxes tax
        /// table.
        /// </summary>
        internal static string PosDDvStopnja {
            get {
                return ResourceManager.GetString("PosDDvStopnja", resourceCulture);
            }
        }
        
        internal static string PosDiscountInvoice {
            get {
                return ResourceManager.GetString("PosDiscountInvoice", resourceCulture);
            }
        }
        
        internal static string PosDiscountProduct {
            get {
                return ResourceManager.GetString("PosDiscountProduct", resourceCulture);
            }
        }
        
        /// <summary>
        /// PosInvoiceDate and PosInvoiceTime are prefixes joined directly to the short date and
        /// time. Any separator therefore has to be part of the resource string.
        /// </summary>
        internal static string PosInvoiceDate {
            get {
                return ResourceManager.GetString("PosInvoiceDate", resourceCulture);
            }
        }
        
        internal static string PosInvoiceNumber {
            get {
                return ResourceManager.GetString("PosInvoiceNumber", resourceCulture);
            }
        }

        internal static string PosInvoiceReturnNumber {
            get {
                return ResourceManager.GetString("PosInvoiceReturnNumber", resourceCulture);
            }
        }

        internal static string PosInvoiceReturnSourceNumber {
            get {
                return ResourceManager.GetString("PosInvoiceReturnSourceNumber", resourceCulture);
            }
        }

        internal static string PosInvoiceTime {
            get {
                return ResourceManager.GetString("PosInvoiceTime", resourceCulture);
            }
        }
        
        internal static string PosOsnova {
            get {
                return ResourceManager.GetString("PosOsnova", resourceCulture);
            }
        }
        
        internal static string PosQuantity {
            get {
                return ResourceManager.GetString("PosQuantity", resourceCulture);
            }
        }
        
        internal static string PosSkupaj {
            get {
                return ResourceManager.GetString("PosSkupaj", resourceCulture);
            }
        }

        internal static string PosTotalReturned {
            get {
                return ResourceManager.GetString("PosTotalReturned", resourceCulture);
            }
        }

        /// <summary>
        /// LineBill labels the bill's cash amount with this key.
        /// </summary>
        internal static string PosTotalToPay {
            get {
                return ResourceManager.GetString("PosTotalToPay", resourceCulture);
            }
        }


        internal static string PresonalWithdrawalEnum {
            get {
                return ResourceManager.GetString("PresonalWithdrawalEnum", resourceCulture);
            }
        }
        
        internal static string Products {
            get {
                return ResourceManager.GetString("Products", resourceCulture);
            }
        }
        
        internal static string Services {
            get {
                return ResourceManager.GetString("Services", resourceCulture);
            }
        }
        
        internal static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
        
        internal static string TaxIdNumber {
            get {
                return ResourceManager.GetString("TaxIdNumber", resourceCulture);
            }
        }
        
        internal static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }
        
        internal static string Total {
            get {
                return ResourceManager.GetString("Total", resourceCulture);
            }
        }
    }
}
