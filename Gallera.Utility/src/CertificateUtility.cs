/*
 * Reads certificates from the current user's personal store, exports them as PEM text, shows them
 * in the system dialog, turns subject and issuer names into a short display string, and builds
 * self-signed RSA certificates with BouncyCastle. Name formatting goes through
 * ParseCertificateName, which picks attributes in a fixed order and passes each value through
 * Translate, backed by lookup tables that the static constructor fills before any member of the
 * class is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Gallera.Utility
{
    public static class CertificateUtility
    {
        /// <summary>
        /// Code-to-display-name tables read by Translate, one per attribute; only the country,
        /// province and city tables get entries.
        /// </summary>
        private static readonly Dictionary<string, string> CountryDict = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> ProvinceDict = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> CityDict = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> CompanyDict = new Dictionary<string, string>();

        private static readonly Dictionary<string, string> DepartmentDict = new Dictionary<string, string>();

        /// <summary>
        /// Attribute keys as they appear at the start of each line of
        /// X500DistinguishedName.Format(true).
        /// </summary>
        private const string PersonalNameKey = "CN";

        private const string CountryKey = "C";

        private const string ProvinceKey = "S";

        private const string CityKey = "L";

        private const string CompanyKey = "O";

        private const string DepartmentKey = "OU";

        /// <summary>
        /// With only a StoreName the store is the current user's; the certificates are copied into
        /// a list before the store is closed.
        /// </summary>
        public static IEnumerable<X509Certificate2> FetchAllCertificates()
        {
            X509Store store = new X509Store(StoreName.My);
            store.Open(OpenFlags.ReadOnly);

            List<X509Certificate2> certs = new List<X509Certificate2>();

            foreach (X509Certificate2 cert in store.Certificates)
            {
                certs.Add(cert);
            }

            store.Close();

            return certs;
        }

        /// <summary>
        /// Exports the DER encoding without any private key and wraps its Base64, broken into
        /// 76-character lines, between PEM header and footer lines.
        /// </summary>
        public static string ToBase64String(X509Certificate2 certificate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"-----BEGIN CERTIFICATE-----");
            sb.AppendLine(Convert.ToBase64String(certificate.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
            sb.AppendLine(@"-----END CERTIFICATE-----");

            return sb.ToString();
        }

        /// <summary>
        /// Same PEM text as ToBase64String, returned as ASCII bytes.
        /// </summary>
        public static byte[] ToBase64Bytes(X509Certificate2 certificate)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"-----BEGIN CERTIFICATE-----");
            sb.AppendLine(Convert.ToBase64String(certificate.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
            sb.AppendLine(@"-----END CERTIFICATE-----");

            return Encoding.ASCII.GetBytes(sb.ToString());
        }

        public static void ShowCertificateDialog(X509Certificate2 certificate)
        {
            X509Certificate2UI.DisplayCertificate(certificate);
        }

        /// <summary>
        /// Null on either side gives false, so two nulls are not equal; otherwise
        /// X509Certificate.Equals compares issuer and serial number.
        /// </summary>
        public static bool IsSameCertificate(X509Certificate2 certificate1, X509Certificate2 certificate2)
        {
            if (certificate1 == null || certificate2 == null) return false;

            return certificate2.Equals(certificate1);
        }

        /// <summary>
        /// Returns its argument unchanged; no store is searched.
        /// </summary>
        public static X509Certificate2 FindCertificate(X509Certificate2 certificateWithoutPrivate)
        {
            return certificateWithoutPrivate;
        }

        public static string ParseCa(X509Certificate2 certificate)
        {
            return ParseCertificateName(certificate.IssuerName);
        }

        public static string ParseDn(X509Certificate2 certificate)
        {
            return ParseCertificateName(certificate.SubjectName);
        }

        /// <summary>
        /// Format(true) puts each attribute on its own line, and only lines of exactly one
        /// "name=value" are kept. A repeated attribute keeps its last value.
        /// </summary>
        public static string ParseCertificateName(X500DistinguishedName name)
        {
            string[] segments = name.Format(true).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> segDict = new Dictionary<string, string>();

            foreach (string segment in segments)
            {
                string[] nameValue = segment.Split('=');
                if (nameValue.Length == 2)
                {
                    segDict[nameValue[0]] = nameValue[1];
                }
            }

            // Output order is CN, then O and OU, then C, S and L; each empty entry adds one space
            // once anything was written, so CN=Test, O=Lab, C=CN, S=HN, L=ZZ gives "Test Lab "
            // followed by the three translated place names with no spaces between them.
            string[] partNames = {PersonalNameKey, "", CompanyKey, DepartmentKey, "", CountryKey, ProvinceKey, CityKey};

            StringBuilder sbParts = new StringBuilder();
            foreach (string partKey in partNames)
            {
                // A leading separator is skipped but a trailing one is not: a name with only
                // CN=Test gives "Test" plus two spaces.
                if (string.IsNullOrEmpty(partKey))
                {
                    if (sbParts.Length > 0)
                    {
                        sbParts.Append(" ");
                    }
                    continue;
                }

                if (segDict.ContainsKey(partKey))
                {
                    sbParts.Append(Translate(partKey, segDict[partKey]));
                }
            }

            return sbParts.ToString();
        }

        /// <summary>
        /// Looks the value up in the table for its attribute; CN, other attributes and values with
        /// no entry come back unchanged.
        /// </summary>
        private static string Translate(string name, string value)
        {
            if (name == CountryKey)
            {
                if (CountryDict.ContainsKey(value))
                {
                    return CountryDict[value];
                }
            }
            else if (name == ProvinceKey)
            {
                if (ProvinceDict.ContainsKey(value))
                {
                    return ProvinceDict[value];
                }
            }
            else if (name == CityKey)
            {
                if (CityDict.ContainsKey(value))
                {
                    return CityDict[value];
                }
            }
            else if (name == CompanyKey)
            {
                if (CompanyDict.ContainsKey(value))
                {
                    return CompanyDict[value];
                }
            }
            else if (name == DepartmentKey)
            {
                if (DepartmentDict.ContainsKey(value))
                {
                    return DepartmentDict[value];
                }
            }

            return value;
        }

        /// <summary>
        /// Runs once before first use of the class, after the empty tables are created; the company
        /// and department tables stay empty, so those values always pass through.
        /// </summary>
        static CertificateUtility()
        {
            CountryDict["CN"] = @"中国";
            ProvinceDict["HN"] = @"河南";
            CityDict["ZZ"] = @"郑州";
        }

        /// <summary>
        /// Builds a self-signed certificate: subject and issuer are both CN=subjectName, and it is
        /// signed with the new key pair's own private key.
        /// </summary>
        public static System.Security.Cryptography.X509Certificates.X509Certificate GenerateCertificate(string subjectName)
        {
            RsaKeyPairGenerator kpg = new RsaKeyPairGenerator();
            // 2048-bit RSA key pair seeded from the Windows CryptoAPI random generator.
            kpg.Init(new KeyGenerationParameters(new SecureRandom(new CryptoApiRandomGenerator()), 2048)); // 2K
            AsymmetricCipherKeyPair kp = kpg.GenerateKeyPair();

            X509V3CertificateGenerator gen = new X509V3CertificateGenerator();
            X509Name name = new X509Name(@"CN=" + subjectName);

            // The serial is a random 120-bit probable prime, so it is positive and nonzero.
            BigInteger sn = BigInteger.ProbablePrime(120, new SecureRandom());
            gen.SetSerialNumber(sn);
            gen.SetSubjectDN(name);
            gen.SetIssuerDN(name);
            // Valid from seven days before now until one hundred years after now.
            gen.SetNotAfter(DateTime.Now.AddYears(100));
            gen.SetNotBefore(DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0)));
            gen.SetSignatureAlgorithm(@"SHA256WithRSA");
            gen.SetPublicKey(kp.Public);

            // The authority key identifier is built from the certificate's own public key, issuer
            // name and serial, matching the self-signed issuer.
            gen.AddExtension(X509Extensions.AuthorityKeyIdentifier,
                             false,
                             new AuthorityKeyIdentifier(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(kp.Public),
                                                        new GeneralNames(new GeneralName(name)),
                                                        sn));

            // A single non-critical usage: TLS server authentication.
            gen.AddExtension(X509Extensions.ExtendedKeyUsage.Id, false, new ExtendedKeyUsage(new System.Collections.ArrayList
            {
                new Org.BouncyCastle.Asn1.DerObjectIdentifier(@"1.3.6.1.5.5.7.3.1") // serverAuth OID.
            }));

            // The private key is used only to sign; the returned .NET certificate is built from
            // the signed certificate alone and carries no private key.
            Org.BouncyCastle.X509.X509Certificate cert = gen.Generate(kp.Private);
            return DotNetUtilities.ToX509Certificate(cert);
        }
    }
}
