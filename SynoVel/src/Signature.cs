/*
 * Exposes one stored signature record to COM callers, reading every value through the PdfSignature
 * property. Load or the setter must fill that property before any other member is used. Validation
 * combines three checks in a fixed order: the record's own integrity, then the document content,
 * then the results copied from its parent. Certificate fields are read by numeric code. A
 * timestamp authority object is built from the raw timestamp on demand and kept until the next
 * Load.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using SynoVel.Helper;
using System.IO;
using Gallera.Licence;
using Gallera.Utility;

namespace SynoVel
{
    [Guid("FFCDECA4-8CEE-4E88-9F3B-11FDFE03BF76")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Signature : ISignature
    {
        #region ISignature 成员

        /// <summary>
        /// Cache for the Tsa property; Load clears it.
        /// </summary>
        private SynoVel.Tsa.ITsa _tsa;

        /// <summary>
        /// 印章编号。
        /// </summary>
        public int Number
        {
            get { return PdfSignature.Number; }
        }

        /// <summary>
        /// 印章验证结果。
        /// </summary>
        public SignatureState Validation
        {
            // A changed record outranks changed content, and the parent-derived state is returned
            // only when both checks pass. Here any value other than Valid counts as a failure.
            get 
            {
                if (PdfSignature.SelfValidation != SignatureValidation.Valid)
                {
                    return SignatureState.SignatureModified;
                }
                if (PdfSignature.Validation != SignatureValidation.Valid)
                {
                    return SignatureState.ContentModified;
                }

                return ValidationByParent;
            }
        }

        /// <summary>
        /// 原始证书数据。
        /// </summary>
        public byte[] CertificateRawBytes
        {
            get { return PdfSignature.CertificateBytes; }
        }

        /// <summary>
        /// 构造签章人证书的Base64字节数组。
        /// </summary>
        /// <returns>证书字节数组。</returns>
        public byte[] ConstructCertificateBase64Bytes()
        {
            return CertificateUtility.ToBase64Bytes(PdfSignature.Certificate);
        }

        /// <summary>
        /// 构造签章人证书的Base64字符串。
        /// </summary>
        /// <returns>证书字符串。</returns>
        public string ConstructCertificateBase64String()
        {
            return CertificateUtility.ToBase64String(PdfSignature.Certificate);
        }

        /// <summary>
        /// 签章时间。
        /// </summary>
        public DateTime SignDateTime
        {
            get { return PdfSignature.SignTime; }
        }

        /// <summary>
        /// 签章人信息。
        /// </summary>
        public IUserInformation UserInformation
        {
            // Builds a new UserInformation on each read from the record's user data and
            // certificate.
            get { return new UserInformation() { Owner = OwnerInformation.FromUserInfoS(this.PdfSignature.UserInformation), Certificate = PdfSignature.Certificate }; }
        }

        /// <summary>
        /// 图片印章信息。
        /// </summary>
        public IStamp Stamp
        {
            get { return PdfSignature.Stamp != null ? PdfSignature.Stamp.ToComObject() : null; }
        }

        /// <summary>
        /// 签章证书。
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return PdfSignature.Certificate; }
        }

        /// <summary>
        /// 获取证书信息。
        /// </summary>
        /// <param name="infoType">信息类型。0=主题，1=颁发者，2=序列号，3=版本号，5=生效期起算日期，6=生效期截至日期，7=自定义属性。</param>
        /// <param name="oid">自定义属性oid。</param>
        /// <returns>指定信息。</returns>
        public string GetCertInfo(long infoType, string oid)
        {
            return GetCertInfo(Certificate, infoType, oid);
        }

        /// <summary>
        /// The codes of GetCertInfo, on any certificate (GxTsa reads its authority's this way).
        /// </summary>
        internal static string GetCertInfo(X509Certificate2 cert, long infoType, string oid)
        {
            // Code 4 and any unlisted code give an empty string. Dates use the yyyy-MM-dd pattern,
            // and code 7 gives an empty string when the extension is missing.
            switch (infoType)
            {
                case 0:
                    return cert.Subject;
                case 1:
                    return cert.Issuer;
                case 2:
                    return cert.GetSerialNumberString();
                case 3:
                    // Formatted with the invariant culture, so the result does not depend on the
                    // user's locale.
                    return cert.Version.ToString(CultureInfo.InvariantCulture);
                case 5:
                    return cert.NotBefore.ToString("yyyy-MM-dd");
                case 6:
                    return cert.NotAfter.ToString("yyyy-MM-dd");
                case 7:
                    byte[] bytes = GetCertExtension(cert, oid);
                    if (bytes != null)
                    {
                        return ArrayUtility.ToString(bytes);
                    }
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取证书拓展信息。
        /// </summary>
        /// <param name="oid">拓展信息oid。</param>
        /// <returns>指定信息。</returns>
        public byte[] GetCertExtension(string oid)
        {
            return GetCertExtension(Certificate, oid);
        }

        /// <summary>
        /// Looks the extension up by oid. A missing extension, or any exception thrown by the
        /// lookup, gives null.
        /// </summary>
        private static byte[] GetCertExtension(X509Certificate2 cert, string oid)
        {
            try
            {
                var ext = cert.Extensions[oid];
                if (ext != null)
                {
                    return ext.RawData;
                }
            }
            catch (Exception)
            { }
            return null;
        }

        /// <summary>
        /// 主机信息。
        /// </summary>
        public IHostInformation HostInformation
        {
            get
            {
                // Null when the record has no host information.
                if (PdfSignature.HostInformation == null) return null;
                return PdfSignature.HostInformation.ToComObject();
            }
        }

        /// <summary>
        /// 父签章编号。
        /// </summary>
        public int ParentSignatureNumber
        {
            get { return PdfSignature.ParentSignatureNumber; }
        }

        /// <summary>
        /// 序列化到字节数组。
        /// </summary>
        /// <returns>序列化后的字节数据。</returns>
        public byte[] Save()
        {
            return PdfSignature.ToBytes();
        }

        /// <summary>
        /// 结合文档字节流校验印章。
        /// </summary>
        /// <param name="s">文档字节流。</param>
        public void VerifyStream(Stream s)
        {
            // Stores both validation results on the shared PdfSignature, so Validation reflects
            // this check on its next read.
            PdfSignatureStack.VerifySignatureStream(PdfSignature, s);
        }

        [ComVisible(false)]
        public PdfSignature PdfSignature { get; set; }
        #endregion

        public bool CanDelete
        {
            get { return PdfSignature.CanDelete(); }
        }

        public Providers.DateTimeType DateTimeType
        {
            get { return PdfSignature.DateTimeType; }
        }


        public byte[] RawTimestamp
        {
            get { return PdfSignature.Timestamp; }
        }

        public SynoVel.Tsa.ITsa Tsa
        {
            get
            {
                if (RawTimestamp == null) return null;

                // Parsed on first use and cached for later reads until Load reads another record.
                // Returns null when the record has no timestamp.
                if (_tsa == null)
                {
                    _tsa = new SynoVel.Tsa.GxTsa();
                    _tsa.Load(RawTimestamp);
                }

                return _tsa;
            }
        }

        public SignatureType Type
        {
            get { return PdfSignature.Type; }
        }

        public ISignature Parent
        {
            get { return PdfSignature.Parent.ToComObject(); }
        }

        public bool IsDrawed
        {
            get { return PdfSignature.IsDrawed; }
        }

        /// <summary>
        /// If FromBytes throws, PdfSignature and the cached Tsa are left unchanged and Unknown is
        /// returned. Otherwise the new record replaces the old one and the cache is cleared so that
        /// Tsa reparses the new timestamp. A null from FromBytes is stored too and still gives Ok.
        /// </summary>
        public Error Load(byte[] bytes)
        {
            try
            {
                PdfSignature = SynoVel.PdfSignature.FromBytes(bytes);
                _tsa = null;
            }
            catch (Exception)
            {
                return Error.Unknown;
            }
            return Error.Ok;
        }

        /// <summary>
        /// 印章验证结果。
        /// </summary>
        public SignatureState ValidationByParent
        {
            // Only an explicit Invalid counts as a failure; any other stored value reads as Valid.
            // As in Validation, the signature state outranks the content state.
            get
            {
                if (PdfSignature.SelfValidationByParent == SignatureValidation.Invalid)
                {
                    return SignatureState.SignatureModified;
                }
                if (PdfSignature.ValidationByParent == SignatureValidation.Invalid)
                {
                    return SignatureState.ContentModified;
                }
                return SignatureState.Valid;
            }
        }
    }
}
