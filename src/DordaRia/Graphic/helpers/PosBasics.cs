/*
 * Shared receipt pieces: a header whose first two lines use the larger total font, and a VAT
 * table. PrintTaxes lays out up to two rate rows in four columns: rate at the left, then base, tax
 * and total, each ending at a column edge. It sets XPos before each right-to-left print and resets
 * it to 0 afterwards, so later left-aligned text starts at the margin.
 */
using System.Drawing.Printing;
using QuabenixPrinterDTO.Settings;

namespace DordaRia.Graphic.helpers
{
    static class PosBasics
    {
        internal static void PrintHeader(PosPrinterSettings printerSet, ref PrintParams pParams, bool line = false)
        {
            int n = 0;
            foreach (string s in printerSet.Header.Lines)
            {
                if (n < 2)
                {
                    n++;
                    pParams.UseTotalFont();
                    PosPrinterHelpers.PrintTextAlign(ref pParams, s,
                        (PrintAlign)printerSet.Header.Alingment);
                }
                else
                {
                    // n++ == 2 is true only once, so the gap is added only before the third line.
                    if (n++ == 2) pParams.YPos += 2;
                    pParams.UseNormalFont();
                    PosPrinterHelpers.PrintTextAlign(ref pParams, s,
                        (PrintAlign)printerSet.Header.Alingment);
                }
            }

            pParams.UseNormalFont();
            if (line)
                PosPrinterHelpers.DrawLine(ref pParams);
        }

        internal static void PrintTaxes(ref PrintParams pParams, QuabenixPrinterDTO.Taxes taxes)
        {
            // A null taxes object prints nothing; the table heading prints only when at least one
            // rate sum is nonzero.
            if (taxes == null) return;
            if (taxes.Ddv1Sum != 0 || taxes.Ddv2Sum != 0)
            {
                pParams.GoToNextLine();
                pParams.UseInvoiceNumFont();
                PosPrinterHelpers.PrintTextLine(ref pParams, Localize.PosDDvStopnja);

                // Column edges sit at half, three quarters and the full width: for Width 280 they
                // are 140, 210 and 280.
                pParams.XPos = pParams.Width / 4 * 2;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, Localize.PosOsnova);

                pParams.XPos = pParams.Width / 4 * 3;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, Localize.PosDDV);

                pParams.XPos = pParams.Width;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, Localize.Total, true);

                pParams.XPos = 0;
                pParams.YPos += 3;
                PosPrinterHelpers.DrawLine(ref pParams);
                pParams.UseNormalFont();
            }

            // A row is printed for each rate whose sum is nonzero; the last column is base plus
            // tax, so base 100.00 and tax 22.00 give 122.00.
            if (taxes.Ddv1Sum != 0)
            {
                PosPrinterHelpers.PrintTextLine(ref pParams, taxes.DDV1.ToString("N2") + "%");
                pParams.XPos = pParams.Width / 4 * 2;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, taxes.Base1.ToString("N2"));

                pParams.XPos = pParams.Width / 4 * 3;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams,
                        string.Format(Localize.PercentFormat, taxes.Ddv1Sum));

                pParams.XPos = pParams.Width;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, (taxes.Base1 + taxes.Ddv1Sum).ToString("N2"), true);

                pParams.XPos = 0;
            }

            if (taxes.Ddv2Sum != 0)
            {
                PosPrinterHelpers.PrintTextLine(ref pParams, taxes.DDV2.ToString("N2") + "%");
                pParams.XPos = pParams.Width / 4 * 2;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, taxes.Base2.ToString("N2"));

                pParams.XPos = pParams.Width / 4 * 3;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams,
                    string.Format(Localize.PercentFormat, taxes.Ddv2Sum));

                pParams.XPos = pParams.Width;
                PosPrinterHelpers.PrintTextLineRightToLeft(ref pParams, (taxes.Base2 + taxes.Ddv2Sum).ToString("N2"), true);

                pParams.XPos = 0;
            }

        }
    }
}
