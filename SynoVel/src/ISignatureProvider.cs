using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using SynoVel.Providers;

namespace SynoVel
{
    /// <summary>
    ///     Signature provider interface.
    /// </summary>
    [Guid("3B9A1DAC-91DD-440A-AC12-34DB98C57770")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignatureProvider
    {
        /// <summary>
        ///     Load all information necessary to supplies for signature bitmap and certificate
        /// </summary>
        Error LoadAll();

        /// <summary>
        ///     Load all information necessary to supplies for signature bitmap and certificate
        /// </summary>
        Error LoadCertificateAndUserInformation();

        /// <summary>
        /// Reflects whether one of the Load methods above has succeeded.
        /// </summary>
        bool IsLoaded { get; }


        /// <summary>
        /// Hidden from COM because StampImage is not a COM type; COM callers use FetchBitmapBytes
        /// instead.
        /// </summary>
        [ComVisible(false)]
        StampImage StampImage { get; }

        /// <summary>
        /// 获取印章图片的二进制数据
        /// </summary>
        /// <returns>印章图片的二进制数据</returns>
        byte[] FetchBitmapBytes();

        /// <summary>
        /// Get the certificate
        /// </summary>
        /// <returns>the certificate</returns>
        X509Certificate2 Certificate { get; }

        /// <summary>
        /// User details read together with the certificate.
        /// </summary>
        IUserInformation UserInformation { get; }

        /// <summary>
        /// Not marked ComVisible(false), so COM clients see the licence type as well.
        /// </summary>
        Gallera.Licence.GxLicence Licence { get; }

        /// <summary>
        /// Error and detail describe the most recent failed call and are read after it returns.
        /// </summary>
        Error LastError { get; }
        string LastErrorDetail { get; }

        /// <summary>
        /// Forwards to the certificate source's own validation.
        /// </summary>
        Error TriggerValidation();
    }
}
