using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace SynoVel
{
    /// <summary>
    /// 从签章秘钥中解析的证书和印章信息
    /// </summary>
    [ComVisible(false)]
    [Guid("0C2FFF16-F62D-4430-BEF7-8086BC8E8F3E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUkeyInformation
    {
        /// <summary>
        /// Fill all needed properties
        /// </summary>
        Error LoadAll();

        /// <summary>
        /// 证书的二进制数据
        /// </summary>
        byte[] CertificateBytes { get; }

        /// <summary>
        /// 印章的二进制数据
        /// </summary>
        byte[] BitmapBytes { get; }

        /// <summary>
        /// 证书
        /// </summary>
        X509Certificate2 Certificate { get; }

        /// <summary>
        /// 印章图片
        /// </summary>
        Bitmap Bitmap { get; }

        /// <summary>
        /// 用户信息
        /// </summary>
        IUserInformation UserInformation { get; }

        /// <summary>
        /// 最后一次操作的错误编码
        /// </summary>
        Error LastError { get; }

        /// <summary>
        /// 最后一次操作的详细错误信息
        /// </summary>
        string LastErrorDetail { get; }
    }
}
