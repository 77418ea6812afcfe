using System;
using System.Drawing;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Graphic
{
    /// <summary>
    /// A document that GraphicPrinter draws on the printer's page
    /// </summary>
    public interface IPosPrint : IDisposable
    {
        void Print(Graphics g, PosPrinterSettings printerSet);
    }
}
