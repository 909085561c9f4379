/*
 * Builds providers by name. CreateSignatureProvider combines a bitmap provider and a certificate
 * provider into one ISignatureProvider, so those two must be created first.
 */
using System.Runtime.InteropServices;

namespace SynoVel.Providers
{
    [ComVisible(false)]
    public interface IProvidersFactory : IEnableError
    {
        IBitmapProvider CreateBitmapProvider(string name);
        ICertificateProvider CreateCertificateProvider(string name);
        ISignatureProvider CreateSignatureProvider(IBitmapProvider bitmapProvider, ICertificateProvider certificateProvider);
        IDateTimeProvider CreateDateTimeProvider(string name);
    }
}
