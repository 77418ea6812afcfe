namespace DordaRia
{
    /// <summary>
    /// Alignment of a printed text, on a graphic and on a line printer
    /// </summary>
    public enum PrintAlign
    {
        Left,
        Center,
        Right
    }
}
