using System.Collections.Generic;

namespace QuabenixPrinterDTO.Settings
{
    /// <summary>
    /// Settings of the receipt printer, read and written by SettingsManager as JSON
    /// </summary>
    public class PosPrinterSettings
    {
        public string PrinterName { get; set; }
        public bool PrintToSerial { get; set; }
        public int PrintWidth { get; set; }
        public bool SlovenianCharSupport { get; set; }
        public PrintTextBlock Header { get; set; }
        public PrintTextBlock Footer { get; set; }
        public bool StaffPrint { get; set; }
        /// <summary>1 top, -1 bottom</summary>
        public int StaffPrintLoc { get; set; }
        public string StaffPrefix { get; set; }
        public int StaffPrintAlign { get; set; }
        public bool PrintProductNumbers { get; set; }
        public bool PrintClient { get; set; }
        public bool TwoLineNoTaxStatment { get; set; }
        public bool TwoLinePrdName { get; set; }
        public string FontName { get; set; }
        public float FontSize { get; set; }
    }

    /// <summary>
    /// Header or footer lines of a receipt, Alingment is a DordaRia.PrintAlign value
    /// </summary>
    public class PrintTextBlock
    {
        public List<string> Lines { get; set; }
        public int Alingment { get; set; }
    }

    /// <summary>
    /// Settings of the serial line printer
    /// </summary>
    public class SerialPrinterSettings
    {
        public string PortName { get; set; }
        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public int StopBits { get; set; }
        public int CodePage { get; set; }
        public int Width { get; set; }
        public int LinePrintWait { get; set; }
        public int EndLines { get; set; }
        public PrinterCutCodes SelectedCutCode { get; set; }
        public byte[] CustomCutCode { get; set; }
    }

    public enum PrinterCutCodes
    {
        None,
        Custom,
        EPSON,
        STAR1,
        STAR2
    }
}
