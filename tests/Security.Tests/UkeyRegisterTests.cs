/*
 * Drives UkeyRegister against a Python licence server started on a free local port. xUnit builds a
 * new instance for each test, so every test starts its own server process and Dispose kills it.
 * The server refuses login, register and unregister; the tests check the errors and that the key
 * folder is left as it was. LoadUkey reads the key's name and record, and with no key plugged in
 * it throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web.Services.Protocols;
using Gallera.Licence;
using Xunit;

namespace Security.Tests
{
    public class UkeyRegisterTests : IDisposable
    {
        private readonly Process _server;
        private readonly UkeyRegister.UkeyRegister _register = new UkeyRegister.UkeyRegister { ServerAddress = "127.0.0.1" };

        /// <summary>Starts the licence server's stand-in on a free port of this machine.</summary>
        public UkeyRegisterTests()
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _register.ServerPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            _server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(KeyFolder.Root, "stubs", "LicenceServer", "licence_server.py")}\" {_register.ServerPort}") { UseShellExecute = false });
            // Polls every 100 ms. The filter stops catching once i reaches 100, so a server that
            // never opens fails the constructor with that SocketException.
            for (int i = 0; ; i++)
            {
                try
                {
                    Gallera.Utility.NetworkUtility.TestTcpPort("127.0.0.1", _register.ServerPort);
                    break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // Kill and wait, so the next test's server does not overlap this one.
            _server.Kill();
            _server.WaitForExit();
        }

        private static Dictionary<string, string> Files(KeyFolder key)
        {
            // Maps each file name to its Base64 contents, so comparing two snapshots checks both
            // which files exist and what they hold.
            return Directory.GetFiles(key.Dir).ToDictionary(Path.GetFileName, f => Convert.ToBase64String(File.ReadAllBytes(f)));
        }

        [Fact]
        public void LoginIsRefused()
        {
            var e = Assert.ThrowsAny<SoapException>(() => _register.Login("admin", "secret"));
            Assert.Contains("Licence refused", e.Message);
            // After a refused login, QueryLicenceInformation gives null.
            Assert.Null(_register.QueryLicenceInformation());
        }

        [Fact]
        public void RegisterIsRefusedAndLeavesTheKeyAsItWas()
        {
            using (var key = new KeyFolder())
            {
                var before = Files(key);
                var information = RegisterInformationV2.RegisterInformationV2.FromXml(RegisterInformationTests.Xml);
                // A refused register returns null, and the key folder must match its earlier
                // snapshot exactly.
                Assert.Null(_register.Register(information, UkeyTests.Png()));
                Assert.Equal(before, Files(key));
            }
        }

        [Fact]
        public void UnregisterIsRefusedAndKeepsTheRecord()
        {
            using (var key = new KeyFolder("--register"))
            {
                Assert.Contains("Licence refused", Assert.ThrowsAny<SoapException>(() => _register.Unregister()).Message);
                // The XML record file, named by Ukey.RegisterInformationXmlFileId, must still be
                // on the key.
                Assert.True(File.Exists(key.PathOf(Ukey.RegisterInformationXmlFileId)));
            }
        }

        [Fact]
        public void LoadUkeyReadsNameAndRecord()
        {
            using (var key = new KeyFolder("--register"))
            {
                var information = _register.LoadUkey();
                // The name is "UKEY " followed by the serial from the key folder's serial file.
                Assert.Equal("UKEY " + key.Serial, information.Name);
                Assert.Equal("测试用户", information.RegisterInformation.UserName);
                Assert.Equal(new[] { "pdf", "tsa" }, information.RegisterInformation.RegisteredProducts);
            }
            using (var key = new KeyFolder())
            {
                var information = _register.LoadUkey();
                Assert.Equal("UKEY " + key.Serial, information.Name);
                // An unregistered key still yields a name, but no record.
                Assert.Null(information.RegisterInformation);
            }
            // Disposing the KeyFolder cleared UKEY_DIR, so no key is plugged in and LoadUkey
            // throws ReadError.
            Assert.Throws<Ukey.ReadError>(() => _register.LoadUkey());
        }
    }
}
