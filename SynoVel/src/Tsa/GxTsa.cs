/*
 * Parses a timestamp token in Load and keeps the signer's certificate taken from the token's own
 * certificates; the properties then read fields of the parsed TimeStampInfo. Verify checks a file
 * against the token. Load and Verify report failure by value through Result instead of throwing,
 * while the property getters can throw.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Gallera.Utility;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;

namespace SynoVel.Tsa
{
    /// <summary>
    /// An RFC 3161 timestamp token (DER CMS SignedData), read with BouncyCastle. Load must succeed
    /// before the other members are read.
    /// </summary>
    [Guid("6E1D9B34-7A2C-4F85-B0D6-3C8E5A19F742")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class GxTsa : ITsa
    {
        private TimeStampToken _token;
        /// <summary>
        /// Null when none of the token's certificates match its SignerID; CertificateBase64 then
        /// returns null.
        /// </summary>
        private X509Certificate2 _certificate;

        public Error LastError { get; private set; }

        public string LastErrorDetail { get; private set; }

        public Error Load(byte[] bytes)
        {
            try
            {
                _token = new TimeStampToken(new CmsSignedData(bytes));
                // Keeps the first certificate that matches the signer's ID, converted to an
                // X509Certificate2 through its DER encoding.
                var certificates = _token.GetCertificates("Collection").GetMatches(_token.SignerID);
                _certificate = certificates.Cast<Org.BouncyCastle.X509.X509Certificate>()
                    .Select(c => new X509Certificate2(c.GetEncoded())).FirstOrDefault();
                return Result(Error.Ok, null);
            }
            catch (Exception ex)
            {
                return Result(Error.Unknown, ex.Message);
            }
        }

        /// <summary>
        /// Digests the file with the imprint's algorithm, compares it with the imprint, then checks
        /// the token's signature with the authority's certificate.
        /// </summary>
        public Error Verify(string filename)
        {
            try
            {
                // The digest algorithm comes from the token's imprint, so the file is hashed as
                // the authority hashed it. An unknown OID throws and ends as Error.Unknown.
                var digest = DigestUtilities.GetDigest(_token.TimeStampInfo.MessageImprintAlgOid);
                using (var stream = File.OpenRead(filename))
                {
                    var buffer = new byte[81920];
                    int read;
                    // The file is read in 80 KiB chunks, so it is never held in memory whole.
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        digest.BlockUpdate(buffer, 0, read);
                    }
                }
                var hash = DigestUtilities.DoFinal(digest);
                // The imprint is compared first, so a file mismatch gets its own detail message
                // before any signature check runs.
                if (!ArrayUtility.IsEqual(hash, _token.TimeStampInfo.GetMessageImprintDigest()))
                {
                    return Result(Error.Unknown, "文件摘要与时间戳不符");
                }
                // Validate checks the token's signature against the certificate and throws on
                // failure; the catch turns that failure into Error.Unknown with the exception's
                // message.
                _token.Validate(DotNetUtilities.FromX509Certificate(_certificate));
                return Result(Error.Ok, null);
            }
            catch (Exception ex)
            {
                return Result(Error.Unknown, ex.Message);
            }
        }

        public string SerialNumber
        {
            get { return _token.TimeStampInfo.SerialNumber.ToString(); }
        }

        public string Signature
        {
            get
            {
                // Takes the first signer, since a timestamp token has a single signer. Its raw
                // signature bytes are returned as Base64.
                var signer = _token.ToCmsSignedData().GetSignerInfos().GetSigners().Cast<SignerInformation>().First();
                return Convert.ToBase64String(signer.GetSignature());
            }
        }

        public string SignDateTime
        {
            // GenTime is formatted with no time-zone conversion, on a 24-hour clock, to the
            // second.
            get { return _token.TimeStampInfo.GenTime.ToString("yyyy-MM-dd HH:mm:ss"); }
        }

        public string HashAlgorithm
        {
            // Maps the imprint OID back to BouncyCastle's name for the algorithm.
            get { return DigestUtilities.GetAlgorithmName(new Org.BouncyCastle.Asn1.DerObjectIdentifier(_token.TimeStampInfo.MessageImprintAlgOid)); }
        }

        public string Hash
        {
            // Hex text of the same imprint bytes that Verify compares the file hash against.
            get { return _token.TimeStampInfo.GetMessageImprintDigest().ToHex(); }
        }

        public string CertificateBase64
        {
            get { return _certificate != null ? Convert.ToBase64String(_certificate.RawData) : null; }
        }

        public X509Certificate2 Certificate
        {
            get { return _certificate; }
        }

        public string GetCertInfo(long infoType, string oid)
        {
            // Uses the same certificate query as Signature, passing infoType and oid through
            // unchanged.
            return SynoVel.Signature.GetCertInfo(Certificate, infoType, oid);
        }

        /// <summary>
        /// Every Load and Verify outcome passes through here, so both properties describe the
        /// latest of those calls. The detail is null on success.
        /// </summary>
        private Error Result(Error error, string detail)
        {
            LastError = error;
            LastErrorDetail = detail;
            return error;
        }
    }
}
