using System;

namespace DordaRia.Line
{
    /// <summary>
    /// A printer that takes text lines: a serial receipt printer or a Generic / Text Only driver
    /// </summary>
    public interface IPrintLines : IDisposable
    {
        void Open();
        void Close();
        void Write(string text);
        void WriteLine(string text);
        void WaitPerLine();
        bool CanCutPaper();
        void CutPaper();
    }
}
