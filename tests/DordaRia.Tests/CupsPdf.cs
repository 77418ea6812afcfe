using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordaRia.Tests
{
    /// <summary>
    /// Reads what cups-pdf made of a print job: the text of the new PDF in ~/PDF
    /// </summary>
    internal static class CupsPdf
    {
        /// <summary>
        /// cups-pdf writes its PDFs here. Pdfs returns an empty array while the folder does not
        /// exist.
        /// </summary>
        private static readonly string Folder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

        internal static string PrintedText(Func<bool> print)
        {
            // "-layout" keeps the columns on one text line, and "-" sends the text to standard
            // output.
            return Run("pdftotext", "-layout " + PrintedPdf(print) + " -");
        }

        internal static string PrintedPdf(Func<bool> print)
        {
            // by time, not name: cups-pdf names a file after its job and may write over an old one
            var started = DateTime.UtcNow;
            // print must report success before any waiting starts.
            Assert.True(print());
            // Polls every 200 ms and gives up after 30 seconds.
            for (var waited = 0; waited < 30000; waited += 200)
            {
                var added = Pdfs().FirstOrDefault(pdf => File.GetLastWriteTimeUtc(pdf) >= started);
                // An empty "lpstat -o" means no job is queued. A PDF is only taken once the queue
                // is empty.
                if (added != null && Run("lpstat", "-o").Trim().Length == 0)
                    return added;
                Thread.Sleep(200);
            }

            throw new TimeoutException("cups-pdf wrote no PDF");
        }

        private static string[] Pdfs()
        {
            return Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.pdf") : new string[0];
        }

        internal static string Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true }))
            {
                // Standard output is read to its end before WaitForExit, so a full pipe cannot
                // block the child process.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
