/*
 * Two PDF signing modes: a normal signature or a counter-signature.
 */
namespace SynoVel
{
    public enum PdfSignMode
    {
        NormalPdfSignMode,
        CounterSignPdfSignMode
    }
}
