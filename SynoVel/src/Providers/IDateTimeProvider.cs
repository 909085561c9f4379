/*
 * Time provider: Load receives the signer, and the Verify overloads check timestamp bytes against
 * a file or a stream. Callers set Value, Configuration and Licence.
 */
using System.IO;
using System.Runtime.InteropServices;
using Gallera.Licence;
using SynoVel.Configuration;

namespace SynoVel.Providers
{
    [ComVisible(false)]
    public interface IDateTimeProvider : IEnableError
    {
        Error Load(ISigner pdfSigner);
        Error Verify(string filename, byte[] timestamp);
        Error Verify(Stream ms, byte[] timestamp);
        DateTimeType Type { get; }
        DateTimeValue Value { get; set; }

        IConfiguration Configuration { get; set; }
        GxLicence Licence { get; set; }
    }
}
