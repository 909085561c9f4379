/*
 * Runs one pass of the signing flow. Key data is read inside a using block that releases the Ukey
 * before the PIN is asked. The document's hash is then sealed with a single stamp on page 1, and
 * the saved record is read back through Signature and checked against the same file. Returns 2 for
 * bad arguments, 1 when the PIN or signing fails, and 0 otherwise, even when verification or login
 * fails.
 */
using System;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using Gallera.Licence;
using SynoVel;
using SynoVel.Providers;

namespace Example
{
    /// <summary>
    /// The caller's part: open the key named by UKEY_DIR, show its licence, ask its PIN, seal a
    /// document, read the seal back and verify it; given a server, log in to the licence server.
    ///     Example.exe DOCUMENT [SERVER PORT USER PASSWORD]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // Accepts either the document alone or the document plus server, port, user and
            // password; any other count returns 2.
            if (args.Length != 1 && args.Length != 5)
            {
                Console.Error.WriteLine("usage: Example.exe DOCUMENT [SERVER PORT USER PASSWORD]");
                return 2;
            }
            string document = args[0];

            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;
            UKeyInfo.UserInfo userInfo;
            byte[] stampBytes;
            // Everything used after the key is closed is copied into locals inside this block.
            using (var ukey = new Ukey(false))
            {
                Console.WriteLine("key:      {0}, serial {1}", ukey.Name, ukey.ReadSerialId());
                certificate = ukey.ReadCertificate();
                Console.WriteLine("subject:  {0}", certificate.Subject);
                // The registration XML text is turned into UTF-8 bytes and parsed as V3Xml.
                var licence = new GxLicence(null, null, Encoding.UTF8.GetBytes(ukey.ReadRegisterInformationXml()), RegisterInformationFormat.V3Xml);
                Console.WriteLine("owner:    {0}, {1}, {2}", licence.Owner.UserName, licence.Owner.Company, licence.Owner.Position);
                Console.WriteLine("products: pdf {0}, tsa {1}", licence.SupportProduct(GxProducts.PdfProductId), licence.SupportProduct(GxProducts.TsaProductId));
                userInfo = ukey.ReadUserInfo();
                // The code below handles a null result by leaving the stamp without an image.
                stampBytes = ukey.TryReadFile(Ukey.StampPictureFileId);
            }

            // The PIN is checked against the certificate after the key object is disposed. A false
            // result returns 1 before any signing.
            if (!Ukey.TriggerPassword(certificate))
            {
                Console.Error.WriteLine("the PIN was not verified");
                return 1;
            }

            byte[] hash;
            using (var stream = File.OpenRead(document))
            {
                // The whole file is hashed once, and the stream is closed before signing starts.
                hash = PdfSignature.ComputeHash(stream);
            }
            // Lower-left corner at (400, 100), 120 by 120, so the stamp spans x 400 to 520 and y
            // 100 to 220 on page 1.
            var stamp = new PdfStamp { Type = StampType.Single, PageNumber = 1, Left = 400, Bottom = 100, Width = 120, Height = 120, StampImage = stampBytes != null ? new StampImage(stampBytes) : null };
            var value = new DateTimeValue { DateTime = DateTime.Now, Type = DateTimeType.Local };
            var seal = PdfSignature.NewInstance(1, certificate, hash, stamp, userInfo, value);
            // A null result is treated as a signing failure and returns 1.
            if (seal == null)
            {
                Console.Error.WriteLine("the key did not sign");
                return 1;
            }
            // The record goes next to the document: report.pdf gives report.pdf.seal.
            // WriteAllBytes overwrites any file already there.
            string record = document + ".seal";
            File.WriteAllBytes(record, seal.Sig.Save());
            Console.WriteLine("sealed:   {0}", record);

            var signature = new Signature();
            signature.Load(File.ReadAllBytes(record));
            using (var stream = File.OpenRead(document))
            {
                // Reads the same document again. The result is only printed through Validation and
                // never changes the exit code.
                signature.VerifyStream(stream);
            }
            Console.WriteLine("verified: {0}", signature.Validation);
            Console.WriteLine("signer:   {0}", signature.UserInformation.UserName);
            Console.WriteLine("CA:       {0}", signature.UserInformation.Ca);
            Console.WriteLine("time:     {0:yyyy-MM-dd HH:mm:ss}", signature.SignDateTime);

            if (args.Length == 5)
            {
                // int.Parse throws FormatException on a non-numeric port, and only SoapException
                // from Login is caught below.
                var register = new UkeyRegister.UkeyRegister { ServerAddress = args[1], ServerPort = int.Parse(args[2]) };
                try
                {
                    register.Login(args[3], args[4]);
                    Console.WriteLine("login:    granted");
                }
                catch (SoapException ex)
                {
                    Console.WriteLine("login:    {0}", ex.Message);
                }
            }
            return 0;
        }
    }
}
