/*
 * Timestamp-authority record visible to COM. Load reads raw timestamp bytes and Verify checks them
 * against a file. The string properties report the serial number, signature, time, hash algorithm,
 * hash and certificate.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace SynoVel.Tsa
{
    [ComVisible(true)]
    [Guid("A66EBB05-2A4E-4325-A89D-018FB57234D8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITsa : IEnableError
    {
        Error Load(byte[] bytes);
        Error Verify(string filename);

        string SerialNumber { get; }
        string Signature { get; }
        string SignDateTime { get; }
        string HashAlgorithm { get; }
        string Hash { get; }
        string CertificateBase64 { get; }
        X509Certificate2 Certificate { get; }

        string GetCertInfo(long infoType, string oid);
    }
}
