/*
 * Test helper that makes a fresh key through KeyFolder, registered by default, and reads its
 * certificate and user info once. It then signs PDF hashes through PdfSignature.NewInstance. Its
 * static members build a two-page PDF, a single stamp and a local time value shared by the
 * signature tests. Dispose unplugs the key and deletes its folder.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Gallera.Licence;
using PdfSharp.Pdf;
using SynoVel;
using SynoVel.Providers;
using UKeyInfo;

namespace Security.Tests
{
    /// <summary>
    /// Seals documents on a fresh key of the UKey stand-in, its PIN given as the code takes it
    /// (Ukey.lastUserPinCode).
    /// </summary>
    internal sealed class Sealer : IDisposable
    {
        public Sealer(string options = "--register")
        {
            // Done before the certificate is read, so that reading the signature algorithm of an
            // SM2 certificate does not throw.
            RegisterSm2Oid();
            Key = new KeyFolder(options);
            // The Ukey is disposed right after reading; signing later goes through the code's own
            // key access with the PIN set below.
            using (var ukey = new Ukey(false))
            {
                Certificate = ukey.ReadCertificate();
                UserInfo = ukey.ReadUserInfo();
            }
            // Set only after reading, so signing finds the PIN without asking. Tests overwrite it
            // with a wrong PIN to make signing fail.
            Ukey.lastUserPinCode = KeyFolder.Pin;
        }

        public KeyFolder Key { get; }
        public X509Certificate2 Certificate { get; }
        public UserInfo UserInfo { get; }

        public static DateTimeValue Local() => new DateTimeValue { DateTime = DateTime.Now, Type = DateTimeType.Local };

        /// <summary>
        /// A 50 by 40 box at (100, 100) on the given page, whose image is the 4 by 3 PNG from
        /// UkeyTests.
        /// </summary>
        public static PdfStamp Single(int page = 1) => new PdfStamp { Type = StampType.Single, PageNumber = page, Left = 100, Bottom = 100, Width = 50, Height = 40, StampImage = new StampImage(UkeyTests.Png()) };

        /// <summary>
        /// Two blank pages let tests put stamps on pages 1 and 2 and let PdfReader count 2 pages
        /// after a round trip.
        /// </summary>
        public static byte[] Pdf()
        {
            var document = new PdfDocument();
            document.AddPage();
            document.AddPage();
            using (var stream = new MemoryStream())
            {
                document.Save(stream, false);
                return stream.ToArray();
            }
        }

        public PdfSignature Seal(int number, byte[] document, PdfStamp stamp, PdfSignature parent = null)
        {
            // The hash covers the whole document byte array. A parent makes the new seal its
            // child. Tests expect null here when the PIN is wrong.
            return PdfSignature.NewInstance(number, Certificate, PdfSignature.ComputeHash(document), stamp, UserInfo, Local(), parent);
        }

        public void Dispose() => Key.Dispose();

        /// <summary>
        /// Mono's X509Certificate2.SignatureAlgorithm throws for an OID that its own table lacks,
        /// where .NET Framework returns it: SM2-with-SM3's is added to that table.
        /// </summary>
        private static void RegisterSm2Oid()
        {
            var lookup = typeof(System.Security.Cryptography.Oid).Assembly.GetType("Internal.Cryptography.OidLookup");
            var names = (System.Collections.Concurrent.ConcurrentDictionary<string, string>)lookup
                .GetField("s_lateBoundOidToFriendlyName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            // TryAdd leaves an existing entry untouched, so creating a Sealer in every test does
            // not fail on the second run.
            names.TryAdd("1.2.156.10197.1.501", "SM2-with-SM3");
        }
    }
}
