/*
 * Product id strings that licences use as keys for product support checks.
 */
namespace Gallera.Licence
{
    public static class GxProducts
    {
        public const string PdfProductId = "pdf";

        public const string TsaProductId = "tsa"; 
    }
}
