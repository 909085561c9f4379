/*
 * Checks the Signature view over a PdfSignature. Each seal is saved and loaded back through
 * Signature.Load, verified against the original and altered documents, and its certificate, user,
 * stamp, host and timestamp fields are read. Keys, RSA or SM2, come from a Sealer. The timestamp
 * token is made locally with BouncyCastle, under an authority certificate that signs itself.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Gallera.Licence;
using Gallera.Utility;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using SynoVel;
using SynoVel.Providers;
using Xunit;

namespace Security.Tests
{
    public class SignatureTests
    {
        /// <summary>
        /// Going through Sig.Save and Load makes the checks see what a stored seal gives back, not
        /// the object in memory. A load error fails the test at once.
        /// </summary>
        private static Signature Reload(PdfSignature seal)
        {
            var signature = new Signature();
            Assert.Equal(Error.Ok, signature.Load(seal.Sig.Save()));
            return signature;
        }

        [Fact]
        public void SealVerifiesAgainstItsDocumentOnly()
        {
            using (var sealer = new Sealer())
            {
                var document = Sealer.Pdf();
                var signature = Reload(sealer.Seal(1, document, Sealer.Single()));
                signature.VerifyStream(new MemoryStream(document));
                // The same bytes the seal was made from give Valid.
                Assert.Equal(SignatureState.Valid, signature.Validation);

                var changed = (byte[])document.Clone();
                changed[changed.Length / 2] ^= 1;
                signature.VerifyStream(new MemoryStream(changed));
                // Changed content is reported as ContentModified, not as a broken signature.
                Assert.Equal(SignatureState.ContentModified, signature.Validation);

                // Editing a signed field after loading breaks the record itself. This is reported
                // as SignatureModified even against the original document.
                signature.PdfSignature.UserInformation.UserName = "冒名";
                signature.VerifyStream(new MemoryStream(document));
                Assert.Equal(SignatureState.SignatureModified, signature.Validation);

                // With a wrong PIN, signing is expected to return null rather than throw.
                Ukey.lastUserPinCode = "000000";
                Assert.Null(sealer.Seal(2, document, null));
            }
        }

        [Fact]
        public void Sm2SealVerifiesAgainstItsDocumentOnly()
        {
            // The --sm2 option gives a key whose hash is SM3, computed by CardApi over the
            // certificate and the document together rather than by PdfSignature.ComputeHash.
            using (var sealer = new Sealer("--register --sm2"))
            {
                var document = Sealer.Pdf();
                var cert = sealer.Certificate.RawData;
                var hash = new byte[32];
                // Writes the 32-byte digest into hash; the test expects a return of 1.
                Assert.Equal(1, CardApi.ComputeSM3(cert, cert.Length, document, document.Length, hash));
                var signature = Reload(PdfSignature.NewInstance(1, sealer.Certificate, hash, Sealer.Single(), sealer.UserInfo, Sealer.Local()));
                // VerifySelf checks the record's own signature. VerifyHashBytes accepts the SM3
                // digest and refuses a different 32-byte value.
                Assert.True(signature.PdfSignature.VerifySelf());
                Assert.True(signature.PdfSignature.VerifyHashBytes(hash));
                Assert.False(signature.PdfSignature.VerifyHashBytes(new byte[32]));
                signature.VerifyStream(new MemoryStream(document));
                Assert.Equal(SignatureState.Valid, signature.Validation);

                // The document is altered in place, since it is not needed again.
                document[document.Length / 2] ^= 1;
                signature.VerifyStream(new MemoryStream(document));
                Assert.Equal(SignatureState.ContentModified, signature.Validation);
            }
        }

        [Fact]
        public void SignatureViewShowsCertificateUserStampAndHost()
        {
            using (var sealer = new Sealer())
            {
                var stamp = Sealer.Single(2);
                var signature = Reload(sealer.Seal(1, Sealer.Pdf(), stamp));
                var cert = sealer.Certificate;
                // GetCertInfo picks a field by index: 0 is the subject, 1 the issuer, 2 the
                // serial, 3 gives "3" for this certificate, and 5 and 6 the validity dates as
                // yyyy-MM-dd. Index 4, and 7 with an OID the certificate lacks, give empty
                // strings.
                Assert.Equal(cert.Subject, signature.GetCertInfo(0, null));
                Assert.Equal(cert.Issuer, signature.GetCertInfo(1, null));
                Assert.Equal(cert.GetSerialNumberString(), signature.GetCertInfo(2, null));
                Assert.Equal("3", signature.GetCertInfo(3, null));
                Assert.Equal(cert.NotBefore.ToString("yyyy-MM-dd"), signature.GetCertInfo(5, null));
                Assert.Equal(cert.NotAfter.ToString("yyyy-MM-dd"), signature.GetCertInfo(6, null));
                Assert.Equal("", signature.GetCertInfo(7, "1.2.3.4"));
                Assert.Equal("", signature.GetCertInfo(4, null));
                Assert.Equal(CertificateUtility.ToBase64String(cert), signature.ConstructCertificateBase64String());

                var user = signature.UserInformation;
                // These values come from the key written by make-key.sh; Detail is empty.
                Assert.Equal(new[] { "测试用户", "测试单位", "职员", "" }, new[] { user.UserName, user.Department, user.Role, user.Detail });
                // Ca begins with the key's serial, followed by fixed text.
                Assert.Equal(sealer.Key.Serial + " Test 中国", user.Ca);

                var view = signature.Stamp;
                Assert.Equal(StampType.Single, view.Type);
                Assert.Equal(2, view.PageNumber);
                Assert.Equal(new[] { 100.0, 100, 50, 40 }, new[] { view.Left, view.Bottom, view.Width, view.Height });
                // The stamp image bytes survive the round trip unchanged and decode to the
                // 4-pixel-wide PNG.
                Assert.Equal(stamp.StampImage.Bytes, view.BitmapBytes);
                Assert.Equal(4, view.Bitmap.Width);

                // Host fields record the machine and account that signed, here the ones running
                // the test.
                Assert.Equal(Environment.MachineName, signature.HostInformation.ComputerName);
                Assert.Equal(Environment.UserName, signature.HostInformation.UserName);
                Assert.True(signature.CanDelete);
                Assert.Equal(SignatureType.NormalSignature, signature.Type);
                Assert.Equal(DateTimeType.Local, signature.DateTimeType);
                // A local time value carries no token, so Tsa is null.
                Assert.Null(signature.Tsa);
            }
        }

        /// <summary>A timestamp authority's token over the SHA-1 of the file, made with BouncyCastle.</summary>
        private static byte[] TimestampToken(string file, out X509Certificate2 authority)
        {
            var generator = new RsaKeyPairGenerator();
            // A 1024-bit RSA pair both signs the authority certificate and signs the token.
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair keys = generator.GenerateKeyPair();
            var certGenerator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=Test TSA, C=CN");
            certGenerator.SetSerialNumber(BigInteger.ValueOf(7));
            certGenerator.SetIssuerDN(name);
            // Issuer and subject share one name, and Generate below signs with the authority's own
            // private key.
            certGenerator.SetSubjectDN(name);
            certGenerator.SetNotBefore(new DateTime(2026, 1, 1));
            certGenerator.SetNotAfter(new DateTime(2036, 1, 1));
            certGenerator.SetPublicKey(keys.Public);
            certGenerator.SetSignatureAlgorithm("SHA256WithRSA");
            // BouncyCastle's token generator requires the signing certificate to carry a critical
            // time-stamping extended key usage.
            certGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.IdKPTimeStamping));
            var cert = certGenerator.Generate(keys.Private);
            authority = new X509Certificate2(cert.GetEncoded());

            var tokenGenerator = new TimeStampTokenGenerator(keys.Private, cert, TspAlgorithms.Sha1, "1.2.3.4");
            // The certificate is carried inside the token, which is how CertificateBase64 can
            // later return it.
            tokenGenerator.SetCertificates(X509StoreFactory.Create("Certificate/Collection", new X509CollectionStoreParameters(new ArrayList { cert })));
            var requestGenerator = new TimeStampRequestGenerator();
            requestGenerator.SetCertReq(true);
            // The imprint is PdfSignature.ComputeHash of the file, which the test then reads back
            // as an SHA-1 hash.
            var request = requestGenerator.Generate(TspAlgorithms.Sha1, PdfSignature.ComputeHash(File.ReadAllBytes(file)));
            // Serial 42 and a fixed UTC time, read back later as "42" and as formatted text.
            return new TimeStampResponseGenerator(tokenGenerator, TspAlgorithms.Allowed)
                .Generate(request, BigInteger.ValueOf(42), new DateTime(2026, 12, 1, 8, 30, 0, DateTimeKind.Utc)).TimeStampToken.GetEncoded();
        }

        [Fact]
        public void TsaReadsAndVerifiesTheTimestampToken()
        {
            var file = Path.GetTempFileName();
            var other = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, Sealer.Pdf());
                File.WriteAllText(other, "another file");
                using (var sealer = new Sealer())
                {
                    // The token travels in DateTimeValue.Data, with type GxTsa.
                    var value = new DateTimeValue { DateTime = DateTime.Now, Type = DateTimeType.GxTsa, Data = TimestampToken(file, out var authority) };
                    var seal = PdfSignature.NewInstance(1, sealer.Certificate, PdfSignature.ComputeHash(File.ReadAllBytes(file)), null, sealer.UserInfo, value);
                    var signature = Reload(seal);
                    Assert.Equal(DateTimeType.GxTsa, signature.DateTimeType);
                    var tsa = signature.Tsa;
                    Assert.Equal("42", tsa.SerialNumber);
                    Assert.Equal("2026-12-01 08:30:00", tsa.SignDateTime);
                    Assert.Equal("SHA-1", tsa.HashAlgorithm);
                    Assert.Equal(PdfSignature.ComputeHash(File.ReadAllBytes(file)).ToHex(), tsa.Hash);
                    Assert.NotEmpty(Convert.FromBase64String(tsa.Signature));
                    Assert.Equal(authority.RawData, Convert.FromBase64String(tsa.CertificateBase64));
                    Assert.Equal(authority.Subject, tsa.GetCertInfo(0, null));

                    // Verify hashes the given file and compares it with the token's imprint, so
                    // the other file gives Error.Unknown and a detail message.
                    Assert.Equal(Error.Ok, tsa.Verify(file));
                    Assert.Equal(Error.Unknown, tsa.Verify(other));
                    Assert.NotEmpty(tsa.LastErrorDetail);

                    // After the token is replaced, reloading shows the hash of the new file, so
                    // the token is read from the saved record each time.
                    seal.Timestamp = TimestampToken(other, out _);
                    Assert.Equal(Error.Ok, signature.Load(seal.Sig.Save()));
                    Assert.Equal(PdfSignature.ComputeHash(File.ReadAllBytes(other)).ToHex(), signature.Tsa.Hash);
                }
                var broken = new SynoVel.Tsa.GxTsa();
                // Bytes that are not a token give Error.Unknown from Load, and LastError keeps it.
                Assert.Equal(Error.Unknown, broken.Load(Encoding.ASCII.GetBytes("no token")));
                Assert.Equal(Error.Unknown, broken.LastError);
            }
            finally
            {
                // The temporary files are removed even when an assert fails.
                File.Delete(file);
                File.Delete(other);
            }
        }
    }
}
