/*
 * Exercises Ukey against temporary key folders. Each test creates one or more KeyFolder instances
 * and opens a Ukey over whatever folders are plugged in. It then checks identity reads, the
 * user-info fallback, file round trips and the PIN dialog flow. The nested using blocks open the
 * Ukey after its KeyFolder and dispose it before that folder. The PIN tests drive the modal
 * dialogs through User.Answers, then read back static PIN state on Ukey and the folder's retries
 * file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Gallera.Licence;
using UKeyInfo;
using Xunit;

namespace Security.Tests
{
    public class UkeyTests
    {
        /// <summary>
        /// Builds the bytes of a 4 by 3 PNG so the stamp test can compare both the raw bytes and
        /// the decoded size.
        /// </summary>
        internal static byte[] Png()
        {
            using (var bitmap = new Bitmap(4, 3))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // ToArray copies the whole stream whatever its position, so no rewind is needed
                // after Save.
                return stream.ToArray();
            }
        }

        [Fact]
        public void OpenNeedsExactlyOneKey()
        {
            using (var key = new KeyFolder())
            using (var other = new KeyFolder())
            {
                // With PlugIn(null) the constructor must fail with the not-detected message.
                KeyFolder.PlugIn(null);
                Assert.Equal("未检测到UKEY", Assert.Throws<Ukey.ReadError>(() => new Ukey(false)).Message);
                // Two folder paths joined with a colon present two keys at once, which must fail
                // with the message asking for the extra key to be removed.
                KeyFolder.PlugIn(key.Dir + ":" + other.Dir);
                Assert.Equal("检测到多个UKEY，请拔去多余的UKEY", Assert.Throws<Ukey.ReadError>(() => new Ukey(false)).Message);
            }
        }

        [Fact]
        public void OpenKeyReadsItsIdentity()
        {
            using (var key = new KeyFolder())
            using (var ukey = new Ukey(false))
            {
                // Name, serial id and container name are all expected to come from the folder's
                // serial, and the certificate must match the folder's cert.der byte for byte.
                Assert.Equal("UKEY " + key.Serial, ukey.Name);
                Assert.Equal(key.Serial, ukey.ReadSerialId());
                Assert.Equal(key.Serial, ukey.ReadKeyContainerName());
                Assert.Equal(File.ReadAllBytes(key.PathOf("cert.der")), ukey.ReadCertificate().RawData);
            }
        }

        [Fact]
        public void UserInfoComesFromTheXmlRecordElseTheBinaryFile()
        {
            // With --register the folder holds a register XML record, which ReadUserInfo prefers
            // and returns as a RegisterInformationV2.
            using (var key = new KeyFolder("--register"))
            using (var ukey = new Ukey(false))
            {
                var fromXml = Assert.IsType<RegisterInformationV2.RegisterInformationV2>(ukey.ReadUserInfo());
                Assert.Equal("测试用户", fromXml.UserName);

                // With the XML gone and no binary user-info file yet, ReadUserInfo throws instead
                // of returning null; once a UserInfo is written, it falls back to that file.
                ukey.DeleteRegisterInformationXml();
                Assert.Throws<Ukey.ReadError>(() => ukey.ReadUserInfo());

                ukey.WriteUserInfo(new UserInfo { UserName = "王五" });
                var fromFile = ukey.ReadUserInfo();
                Assert.IsType<UserInfo>(fromFile);
                Assert.Equal("王五", fromFile.UserName);
            }
        }

        [Fact]
        public void FilesAreWrittenReadAndDeleted()
        {
            using (var key = new KeyFolder())
            using (var ukey = new Ukey(false))
            {
                ukey.WriteRegisterInformationXml(RegisterInformationTests.Xml, null);
                Assert.Equal(RegisterInformationTests.Xml, ukey.ReadRegisterInformationXml());
                var png = Png();
                ukey.WriteBitmap(png);
                Assert.Equal(png, ukey.ReadStampBytes());
                Assert.Equal(new Size(4, 3), ukey.ReadBitmap().Size);
                ukey.WriteSecret(new byte[] { 9, 8, 7 }, null);
                Assert.Equal(new byte[] { 9, 8, 7 }, ukey.ReadSecret());
                // UserInfo is written with defaults only so that DeleteUserInfo has a file to
                // remove.
                ukey.WriteUserInfo(new UserInfo());

                ukey.DeleteRegisterInformationXml();
                ukey.DeleteBitmap();
                ukey.DeleteSecret();
                ukey.DeleteUserInfo();
                // Reads of deleted files throw ReadError, but TryReadFile returns null for the
                // user-info file, and a second delete throws WriteError naming the missing file.
                Assert.Throws<Ukey.ReadError>(() => ukey.ReadRegisterInformationXml());
                Assert.Throws<Ukey.ReadError>(() => ukey.ReadBitmap());
                Assert.Throws<Ukey.ReadError>(() => ukey.ReadSecret());
                Assert.Null(ukey.TryReadFile(Ukey.UserInfoFileId));
                Assert.Contains("no such file", Assert.Throws<Ukey.WriteError>(() => ukey.DeleteSecret()).Message);
            }
        }

        [Fact]
        public void ValidateRefusesTheKey()
        {
            using (var key = new KeyFolder("--register"))
            using (var ukey = new Ukey(false))
            {
                ukey.WriteSecret(new byte[128], null);
                Assert.ThrowsAny<Exception>(() => ukey.Validate());
            }
        }

        [Fact]
        public void TriggerPasswordAsksForThePin()
        {
            using (var key = new KeyFolder())
            {
                // Disposing the timer at the end of the using block stops it from typing into
                // dialogs opened later.
                using (User.Answers(User.Types(KeyFolder.Pin)))
                {
                    Assert.True(Ukey.TriggerPassword(null));
                }
                // The verified PIN and its flag are static on Ukey, so they outlive the dialog and
                // this test.
                Assert.Equal(KeyFolder.Pin, Ukey.lastUserPinCode);
                Assert.True(Ukey.hasVerifyPinCode);
            }
        }

        [Fact]
        public void WrongPinOffersARetryAndCancelGivesFalse()
        {
            using (var key = new KeyFolder())
            {
                // The wrong PIN goes into the first dialog and Cancel into the retry prompt that
                // follows, so the call returns false.
                using (User.Answers(User.Types("000000"), User.Presses(DialogResult.Cancel)))
                {
                    Assert.False(Ukey.TriggerPassword(null));
                }
                Assert.False(Ukey.hasVerifyPinCode);
                // The retries file must read 5 after this wrong attempt and 6 after the next one.
                Assert.Equal("5", File.ReadAllText(key.PathOf("retries")));

                // OK on the retry prompt opens a fresh PIN dialog, which receives the correct PIN,
                // so the call returns true.
                using (User.Answers(User.Types("000000"), User.Presses(DialogResult.OK), User.Types(KeyFolder.Pin)))
                {
                    Assert.True(Ukey.TriggerPassword(null));
                }
                Assert.Equal("6", File.ReadAllText(key.PathOf("retries")));
            }
        }
    }
}
