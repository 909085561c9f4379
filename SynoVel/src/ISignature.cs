using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using SynoVel.Providers;
using SynoVel.Tsa;

namespace SynoVel
{
    /// <summary>
    ///     表示一个完整的PDF数字签名
    /// </summary>
    [ComVisible(true)]
    [Guid("790AA7CC-4C70-4C04-8874-9AC7CD9755A2")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ISignature
    {
        /// <summary>
        ///     签名编号
        /// </summary>
        int Number { get; }

        /// <summary>
        ///     当前签名的验证状态
        /// </summary>
        SignatureState Validation { get; }

        /// <summary>
        ///     父签名的验证状态
        /// </summary>
        SignatureState ValidationByParent { get; }

        /// <summary>
        ///     使用GetRawCertDataString获取的编码后的证书数据
        /// </summary>
        byte[] CertificateRawBytes { get; }

        /// <summary>
        ///     获取编码前的证书二进制数据
        /// </summary>
        byte[] ConstructCertificateBase64Bytes();

        /// <summary>
        ///     获取编码前的证书base64编码数据
        /// </summary>
        string ConstructCertificateBase64String();

        /// <summary>
        ///     签名时间
        /// </summary>
        DateTime SignDateTime { get; }

        /// <summary>
        ///     签名中的用户信息的拷贝
        ///     为了不允许修改签名中的信息，在这里传入签名内部信息的拷贝。
        /// </summary>
        IUserInformation UserInformation { get; }

        /// <summary>
        ///     印章
        /// </summary>
        IStamp Stamp { get; }

        /// <summary>
        ///     证书
        /// </summary>
        X509Certificate2 Certificate { get; }

        /// <summary>
        ///     获取证书的指定属性
        /// </summary>
        /// <param name="infoType">参见X509型常量</param>
        /// <param name="oid"><a href="http://www.alvestrand.no/objectid/">object identifiers</a></param>
        ///  <returns>证书信息</returns>
        string GetCertInfo(long infoType, string oid);

        /// <summary>
        ///     获取证书扩展域
        /// </summary>
        /// <param name="oid"><a href="http://www.alvestrand.no/objectid/">object identifiers</a></param>
        byte[] GetCertExtension(string oid);


        /// <summary>
        ///     签名提供者的信息，签名尝试中的bitmap和证书信息的来源将不同于启动签名流程时使用的ISignatureProvider中的信息
        /// </summary>
        IHostInformation HostInformation { get; }

        /// <summary>
        /// Number of the signature this one depends on; Parent exposes the same relation as an
        /// object.
        /// </summary>
        int ParentSignatureNumber { get; }
        /// <summary>
        /// Reports failure through the returned Error rather than by throwing, like the other Load
        /// methods here.
        /// </summary>
        Error Load(byte[] bytes);
        byte[] Save();
        /// <summary>
        /// Checks the signature against the given stream; the result is read back through
        /// Validation and ValidationByParent.
        /// </summary>
        void VerifyStream(System.IO.Stream s);

        /// <summary>
        /// Tells callers whether this signature may be removed from the document.
        /// </summary>
        bool CanDelete { get; }

        /// <summary>
        /// Local means the signing time came from this machine; GxTsa means it came from a
        /// timestamp authority.
        /// </summary>
        DateTimeType DateTimeType { get; }

        /// <summary>
        /// Timestamp token as stored in the signature; Tsa gives the parsed view of it.
        /// </summary>
        byte[] RawTimestamp { get; }

        ITsa Tsa { get; }

        /// <summary>
        /// Distinguishes a normal signature from an exported one.
        /// </summary>
        SignatureType Type { get; }
        ISignature Parent { get; }

        /// <summary>
        /// True once the stamp for this signature has been drawn on the page.
        /// </summary>
        bool IsDrawed { get; }
    }
}
