/*
 * Checks LinePrintHelper's text layout in isolation by handing it a RecordingPort. The port keeps
 * every written text as one list entry and counts cuts, so results compare exactly without a
 * device.
 */
using System.Collections.Generic;
using DordaRia.Line;
using QuabenixPrinterDTO.Settings;
using Xunit;

namespace DordaRia.Tests
{
    public class LinePrintHelperTests
    {
        /// <summary>
        /// Keeps the lines written to it
        /// </summary>
        private class RecordingPort : IPrintLines
        {
            /// <summary>
            /// Write and WriteLine both add one entry, so a line written in pieces shows up as
            /// several entries.
            /// </summary>
            internal readonly List<string> Lines = new List<string>();
            /// <summary>
            /// Sets what CanCutPaper returns, while Cuts counts CutPaper calls.
            /// </summary>
            internal bool CanCut;
            internal int Cuts;

            public void Open() { }
            public void Close() { }
            public void Write(string text) => Lines.Add(text);
            public void WriteLine(string text) => Lines.Add(text);
            public void WaitPerLine() { }
            public bool CanCutPaper() => CanCut;
            public void CutPaper() => Cuts++;
            public void Dispose() { }
        }

        /// <summary>
        /// For abc on width 10, center gets (10 - 3) / 2 = 3 leading spaces with the half space
        /// dropped, and right gets 7.
        /// </summary>
        [Theory]
        [InlineData(PrintAlign.Left, "abc")]
        [InlineData(PrintAlign.Center, "   abc")]
        [InlineData(PrintAlign.Right, "       abc")]
        public void PrintLineAligned_AlignsOnTheWidth(PrintAlign align, string line)
        {
            var port = new RecordingPort();

            LinePrintHelper.PrintLineAligned(port, "abc", 10, false, align);

            Assert.Equal(new[] { line }, port.Lines);
        }

        [Fact]
        public void PrintLeftAndRight_FillsTheWidthAndReplacesSlovenianChars()
        {
            var port = new RecordingPort();

            // Čaj and Žito take 7 of 12 columns, leaving 5 spaces between them; the last argument,
            // true, replaces Č and Ž.
            LinePrintHelper.PrintLeftAndRight(port, "Čaj", "Žito", 12, true);

            Assert.Equal(new[] { "Caj     Zito" }, port.Lines);
        }

        [Fact]
        public void PrintTab_SplitsTheWidthIntoColumns()
        {
            var port = new RecordingPort();

            // 42 split four ways gives 10 each, with the remaining 2 added to the last column; the
            // first column is left-aligned and the rest right-aligned.
            LinePrintHelper.PrintTab(port, "a", "b", "c", "d", 42, false);
            // 43 split three ways gives 14, 14 and 15. The centered b is expected after (14 - 1) /
            // 2 = 6 spaces, and c is then right-aligned in 15.
            LinePrintHelper.PrintTab(port, "a", "b", "c", 43, false, PrintAlign.Left, PrintAlign.Center, PrintAlign.Right);

            Assert.Equal("a".PadRight(10) + "b".PadLeft(10) + "c".PadLeft(10) + "d".PadLeft(12), port.Lines[0]);
            Assert.Equal("a".PadRight(14) + "b".PadLeft(7) + "c".PadLeft(15), port.Lines[1]);
        }

        [Fact]
        public void PrintLineAlignedMulti_WrapsWordsUnderTheWidth()
        {
            var port = new RecordingPort();

            // Each output line starts with one space. Empty text writes nothing, and a word wider
            // than 12 stands alone on its line, uncut.
            LinePrintHelper.PrintLineAlignedMulti(port, "ena dva tri stiri pet", 12, false);
            LinePrintHelper.PrintLineAlignedMulti(port, "", 12, false);
            LinePrintHelper.PrintLineAlignedMulti(port, "ena neprekinjenabeseda dva", 12, false);

            Assert.Equal(new[] { " ena dva", " tri stiri", " pet", " ena", " neprekinjenabeseda", " dva" }, port.Lines);
        }

        [Theory]
        [InlineData("abcdefghi", "abcde...")]
        [InlineData("abcdefgh", "abcdefgh")]
        public void TruncateText_CutsToTheWidthWithDots(string text, string truncated)
        {
            // A 9-character text on width 8 keeps 5 characters plus three dots; a text of exactly
            // 8 characters stays unchanged.
            Assert.Equal(truncated, LinePrintHelper.TruncateText(text, 8));
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void CutPaper_CutsOnlyWhenThePortCan(bool canCut, int cuts)
        {
            var port = new RecordingPort { CanCut = canCut };

            // The cut is counted only when the port reports that it can cut.
            LinePrintHelper.CutPaper(port, PrinterCutCodes.EPSON);

            Assert.Equal(cuts, port.Cuts);
        }
    }
}
