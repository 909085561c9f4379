/*
 * Certificate source that exposes the loaded certificate and licence. Load and TriggerValidation
 * are separate steps, and each returns an Error.
 */
using System.Security.Cryptography.X509Certificates;
using Gallera.Licence;

namespace SynoVel.Providers
{
    public interface ICertificateProvider: IEnableError
    {
        /// <summary>
        ///     在这里，ICertificateProvider只加载证书和用户信息
        /// </summary>
        Error Load();

        X509Certificate2 Certificate { get; }
        GxLicence Licence { get; }

        Error TriggerValidation();
    }
}
