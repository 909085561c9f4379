/*
 * Checks the Gallera.Utility helpers: hex and byte-array conversion, self-signed certificate
 * generation with PEM export and DN summaries, and the personal store listing. It also covers a
 * TCP reachability probe, the debug log window, and the dotted feature tree with its registry
 * loader. Tests that change the CurrentUser certificate store or registry undo those changes in
 * finally blocks. The logger test runs the window on the test thread and calls its closing handler
 * through reflection to simulate an application exit.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Gallera.Utility;
using Gallera.Utility.Debug;
using Gallera.Utility.Features;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ArrayConversionsAndComparison()
        {
            Assert.Equal("0AFF", new byte[] { 0x0A, 0xFF }.ToHex());
            // ToHexForKeyId and ToHexCompatible return ASCII input unchanged as text, unlike ToHex
            // above, which gives two hex digits per byte.
            Assert.Equal("K01", Encoding.ASCII.GetBytes("K01").ToHexForKeyId());
            Assert.Equal("0AF", ArrayUtility.ToHexCompatible(Encoding.ASCII.GetBytes("0AF")));
            // "AB" yields the ASCII codes 0x41 and 0x42, not the single byte 0xAB, so the input is
            // taken as characters rather than parsed as hex.
            Assert.Equal(new byte[] { 0x41, 0x42 }, ArrayUtility.ByteArrayFromHexString("AB"));
            Assert.True(ArrayUtility.IsEqual(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
            Assert.False(ArrayUtility.IsEqual(new byte[] { 1, 2 }, new byte[] { 1, 3 }));
            // Arrays of different lengths compare unequal even when the shorter one is a prefix of
            // the longer.
            Assert.False(ArrayUtility.IsEqual(new byte[] { 1 }, new byte[] { 1, 2 }));
        }

        [Fact]
        public void GeneratedCertificateIsSelfSignedAndExportsAsPem()
        {
            var cert = new X509Certificate2(CertificateUtility.GenerateCertificate("Tester"));
            Assert.Equal("CN=Tester", cert.Subject);
            Assert.Equal(cert.Subject, cert.Issuer);
            // The generator must sign with SHA-256 and RSA over a 2048-bit key, and the
            // certificate must be issued to itself, so Subject equals Issuer.
            Assert.Equal("sha256RSA", cert.SignatureAlgorithm.FriendlyName);
            Assert.Equal(2048, cert.PublicKey.Key.KeySize);

            var pem = CertificateUtility.ToBase64String(cert);
            Assert.StartsWith("-----BEGIN CERTIFICATE-----", pem);
            // The PEM text must decode back to the same DER bytes, and ToBase64Bytes must equal
            // its ASCII encoding.
            Assert.Equal(cert.RawData, new X509Certificate2(Encoding.ASCII.GetBytes(pem)).RawData);
            Assert.Equal(Encoding.ASCII.GetBytes(pem), CertificateUtility.ToBase64Bytes(cert));

            Assert.True(CertificateUtility.IsSameCertificate(cert, new X509Certificate2(cert.RawData)));
            // Two certificates generated for the same name still differ, so IsSameCertificate
            // compares more than the subject; a null argument gives false instead of throwing.
            Assert.False(CertificateUtility.IsSameCertificate(cert, new X509Certificate2(CertificateUtility.GenerateCertificate("Tester"))));
            Assert.False(CertificateUtility.IsSameCertificate(cert, null));
        }

        [Fact]
        public void NamesAreSummarisedAndTranslated()
        {
            var cert = new X509Certificate2(CertificateUtility.GenerateCertificate("Li, O=Acme, OU=IT, C=CN, ST=HN, L=ZZ"));
            // Given the extra O, OU, C, ST and L parts, ParseDn puts the common name first, then O
            // and OU joined with no space, then the country, province and city codes as Chinese
            // place names with no separators.
            Assert.Equal("Li AcmeIT 中国河南郑州", CertificateUtility.ParseDn(cert));
            Assert.Equal(CertificateUtility.ParseDn(cert), CertificateUtility.ParseCa(cert));
        }

        [Fact]
        public void FetchAllCertificatesListsThePersonalStore()
        {
            // A GUID keeps this subject distinct in the user's store, and the finally block
            // removes the certificate even when the assertion fails.
            var cert = new X509Certificate2(CertificateUtility.GenerateCertificate("Store test " + Guid.NewGuid()));
            using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);
                try
                {
                    Assert.Contains(CertificateUtility.FetchAllCertificates(), c => c.Thumbprint == cert.Thumbprint);
                }
                finally
                {
                    store.Remove(cert);
                }
            }
        }

        [Fact]
        public void TestTcpPortConnectsOrThrows()
        {
            // Port 0 lets the system pick a free port; once the listener stops, that port refuses
            // connections, so TestTcpPort must throw SocketException.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            NetworkUtility.TestTcpPort("127.0.0.1", port);
            listener.Stop();
            Assert.Throws<SocketException>(() => NetworkUtility.TestTcpPort("127.0.0.1", port));
        }

        [Fact]
        public void DebugLoggerShowsTheDialogAndAppendsMessages()
        {
            var logger = DebugLogger.GetLogger();
            logger.Init();
            logger.Log("hello");
            // The logger is itself a Form, and Init followed by Log must leave it visible with the
            // message appended.
            var form = (Form)logger;
            Assert.True(form.Visible);
            var text = form.Controls.OfType<TextBox>().Single().Text;
            // The pattern accepts any bracketed text after the level tag and is anchored at the
            // end, so hello with its CRLF must be the last line.
            Assert.Matches(@"\[Debug\] \[[^\]]+\] - hello\r\n$", text);

            // An ordinary close only hides the window and leaves it undisposed for later logging.
            form.Close();
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);
            var exit = new FormClosingEventArgs(CloseReason.ApplicationExitCall, false);
            // OnFormClosing is protected, so it is invoked through reflection; with the
            // application-exit reason the close must not be cancelled.
            typeof(Form).GetMethod("OnFormClosing", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { exit });
            Assert.False(exit.Cancel);
        }

        [Fact]
        public void FeatureNamesBuildATree()
        {
            var features = new FeatureCollection();
            // Adding a dotted name creates every level, so pdf.sign becomes a queryable node named
            // sign, while the sibling pdf.verify stays absent.
            features.AddFeature("pdf.sign.cross");
            Assert.Equal("sign", features.QueryFeature("pdf.sign").Name);
            Assert.True(features.ContainsFeature("pdf.sign.cross"));
            Assert.False(features.ContainsFeature("pdf.verify"));
            Assert.Null(features.QueryFeature("pdf.verify"));

            // With HasAllFeatures set, every name counts as present and queries return a node even
            // for names never added.
            features.HasAllFeatures = true;
            Assert.True(features.ContainsFeature("tsa"));
            Assert.Equal("verify", features.QueryFeature("pdf.verify").Name);
        }

        [Fact]
        public void FeaturesLoadFromTheRegistry()
        {
            const string path = @"Software\SynoVel\Features";
            using (var key = Registry.CurrentUser.CreateSubKey(path))
            {
                // Both an empty string and an integer value count as present features.
                key.SetValue("pdf.sign", "");
                key.SetValue("tsa", 1);
            }
            var features = new FeatureCollection();
            try
            {
                Assert.True(features.LoadFromRegistry());
                Assert.True(features.ContainsFeature("pdf.sign"));
                Assert.True(features.ContainsFeature("tsa"));
            }
            finally
            {
                // Deleting the subkey tree leaves no registry data, so the last LoadFromRegistry
                // call returns false.
                Registry.CurrentUser.DeleteSubKeyTree(path);
            }
            Assert.False(new FeatureCollection().LoadFromRegistry());
        }
    }
}
