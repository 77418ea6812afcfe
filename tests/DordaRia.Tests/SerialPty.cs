using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace DordaRia.Tests
{
    /// <summary>
    /// A serial port made by socat: a pseudo-terminal whose received bytes socat writes to a file
    /// </summary>
    internal sealed class SerialPty : IDisposable
    {
        private readonly Process _socat;
        private readonly string _received;

        internal SerialPty()
        {
            var folder = Directory.CreateTempSubdirectory("dordaria-pty").FullName;
            PortName = Path.Combine(folder, "ttyPRN");
            _received = Path.Combine(folder, "received.bin");
            // With -u, data flows one way only, from the pseudo-terminal into the file. Raw mode
            // with echo off keeps the bytes unchanged.
            _socat = Process.Start("socat", "-u PTY,link=" + PortName + ",raw,echo=0 CREATE:" + _received);
            // Waits at most 5 s (100 polls of 50 ms) for socat to create the link. After that the
            // constructor returns even if the link is missing.
            for (var waited = 0; !File.Exists(PortName) && waited < 5000; waited += 50)
                Thread.Sleep(50);
        }

        internal string PortName { get; }

        /// <summary>
        /// Ends socat and returns all the bytes the printer got
        /// </summary>
        internal byte[] Received()
        {
            // Gives socat time to write the last bytes before it is killed.
            Thread.Sleep(300);
            Dispose();
            return File.ReadAllBytes(_received);
        }

        internal string ReceivedText()
        {
            // On .NET Core, code page 852 is available only after this provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(852).GetString(Received());
        }

        public void Dispose()
        {
            // Received already disposes, so the later using-Dispose must do nothing.
            if (_socat.HasExited)
                return;
            _socat.Kill();
            _socat.WaitForExit();
        }
    }
}
