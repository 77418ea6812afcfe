/*
 * Implements IPrintLines over a serial port so text reports can be sent to a receipt printer. The
 * constructor configures the port but does not open it. Callers must call Open before Write,
 * WriteLine or CutPaper and Close afterwards, and Dispose closes and releases the port. Text is
 * encoded with the code page given in the settings.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Line
{
    /// <summary>
    /// Wrapper around serial port  for POS printer
    /// </summary>
    public class SerialPrinterWraper : IPrintLines
    {
        /// <summary>
        /// Fixed cut command sequences picked by SelectedCutCode in CutPaper. They are written as
        /// raw bytes, so the text encoding does not touch them.
        /// </summary>
        static readonly byte[] EpsonCut = { 0x1b, 0x69 };
        static readonly byte[] StarCut1 = { 0x1b, 0x64, 0 };
        static readonly byte[] StarCut2 = { 0x1b, 0x64, 0x30 };
        SerialPort _port;

        private readonly SerialPrinterSettings _settings;

        public SerialPrinterWraper(SerialPrinterSettings settings)
        {

            _settings = settings;
            // Registering the code pages provider lets Encoding.GetEncoding resolve legacy code
            // pages that .NET does not include by default. Without it the GetEncoding call below
            // can throw for such pages.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            _port = new SerialPort(_settings.PortName)
            {
                BaudRate = _settings.BaudRate,
                DataBits = _settings.DataBits,
                Encoding = Encoding.GetEncoding(_settings.CodePage),
                StopBits = (StopBits)_settings.StopBits,
            };
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Returns true if printer supports paper cut
        /// </summary>
        /// <returns></returns>
        public bool CanCutPaper()
        {
            return _settings.SelectedCutCode != PrinterCutCodes.None;
        }

        public void Write(string text)
        {
            _port.Write(text);
        }

        public void WriteLine(string text)
        {
            _port.WriteLine(text);
        }

        public void CutPaper()
        {
            byte[] cmd = null;
            // None and any unlisted value return without writing anything. Custom sends the byte
            // sequence stored in the settings.
            switch (_settings.SelectedCutCode)
            {
                case PrinterCutCodes.None:
                    return;
                case PrinterCutCodes.Custom:
                    cmd = _settings.CustomCutCode;
                    break;
                case PrinterCutCodes.EPSON:
                    cmd = EpsonCut;
                    break;
                case PrinterCutCodes.STAR1:
                    cmd = StarCut1;
                    break;
                case PrinterCutCodes.STAR2:
                    cmd = StarCut2;
                    break;
                default:
                    return;
            }
            _port.Write(cmd, 0, cmd.Length);
        }

        public void WaitPerLine()
        {
            // Blocks the calling thread for the configured LinePrintWait.
            Thread.Sleep(_settings.LinePrintWait);
        }

        public void Open()
        {
            _port.Open();
        }
        

        public void Close()
        {
            _port.Close();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _port != null)
            {
                _port.Close();
                _port.Dispose();
            }
        }
    }
}
