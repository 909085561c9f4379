using System.Runtime.InteropServices;

namespace SynoVel
{
    /// <summary>
    /// This factory supplies signature provider, the main interface to sign pdf.
    /// </summary>
    [ComVisible(true)]
    [Guid("0DA37874-25FD-4DD5-8E48-B087571059AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignatureProviderFactory
    {
        /// <summary>
        ///Create a signature privider with certain name;
        /// </summary>
        /// <param name="type">名字必须为ukey,bitmap,softkey中的一个</param>
        /// <returns>a new created provider</returns>
        ISignatureProvider CreateProvider(string type);

        /// <summary>
        /// Create a signature provider contains bitmap source of type bitmap and certificate source of type certificate
        /// </summary>
        /// <param name="bitmapSourceType">参见 BitmapSourceType 常量</param>
        /// <param name="certificateSourceType">参见 CertificateSourceType 常量</param>
        ISignatureProvider CreateProvider(string bitmapSourceType, string certificateSourceType);

        /// <summary>
        ///设置控件激活码
        /// </summary>
        void SetProductKey(string productKey);
    }
}
