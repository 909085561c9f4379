/*
 * Checks GxLicence and RegisterInformationParser against registration records in two kinds of
 * encoding. The shared XML sample from RegisterInformationTests is read as V3Xml, and
 * BinaryFormatter payloads of UserInfo or RegisterInformationV2 objects are read as V1UserInfo.
 * Each licence is built straight from bytes, with no key plugged in. The tests then assert the
 * owner fields and which product ids are supported.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using Gallera.Licence;
using UKeyInfo;
using Xunit;

namespace Security.Tests
{
    public class LicenceTests
    {
        /// <summary>
        /// Produces the BinaryFormatter bytes that the binary formats are read from. ToArray copies
        /// the buffer out before the stream is disposed.
        /// </summary>
        internal static byte[] Serialize(object o)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, o);
                return stream.ToArray();
            }
        }

        [Fact]
        public void XmlRecordGivesOwnerAndProducts()
        {
            var licence = new GxLicence(null, null, Encoding.UTF8.GetBytes(RegisterInformationTests.Xml), RegisterInformationFormat.V3Xml);
            Assert.True(licence.IsValid);
            Assert.Equal("张三", licence.Owner.UserName);
            Assert.Equal("Acme", licence.Owner.Company);
            Assert.Equal("more", licence.UserInfo.ExtraInfo);
            Assert.True(licence.SupportProduct(GxProducts.PdfProductId));
            Assert.True(licence.SupportProduct(GxProducts.TsaProductId));
            Assert.False(licence.SupportProduct("office"));
        }

        [Fact]
        public void BinaryRecordsGiveOwnerAndProducts()
        {
            var userInfo = new UserInfo { UserName = "王五", Company = "Acme" };
            // A bare UserInfo record carries no product list, yet the test expects PDF to be
            // supported and TSA not.
            var v1 = new GxLicence(null, null, Serialize(userInfo), RegisterInformationFormat.V1UserInfo);
            Assert.Equal("王五", v1.Owner.UserName);
            Assert.True(v1.SupportProduct(GxProducts.PdfProductId));
            Assert.False(v1.SupportProduct(GxProducts.TsaProductId));

            var v2 = RegisterInformationV2.RegisterInformationV2.FromXml(RegisterInformationTests.Xml.Replace("\"pdf\"", "\"office\""));
            // A serialized RegisterInformationV2 passed under the V1UserInfo format is read with
            // its own product list. Because "pdf" was renamed to "office" in the XML, office
            // passes and PDF does not.
            var licence = new GxLicence(null, null, Serialize(v2), RegisterInformationFormat.V1UserInfo);
            Assert.Equal("张三", licence.Owner.UserName);
            Assert.True(licence.SupportProduct("office"));
            Assert.False(licence.SupportProduct(GxProducts.PdfProductId));

            // The same bytes under the V2RegisterInformation format are expected to throw the
            // parse exception.
            Assert.Throws<RegisterInformationParseException>(() => new GxLicence(null, null, Serialize(v2), RegisterInformationFormat.V2RegisterInformation));
            Assert.True(new GxLicence("K0001", v1.Owner).SupportProduct(GxProducts.PdfProductId));
        }

        [Fact]
        public void ParserRefusesForeignTypesAfterTellingTheUser()
        {
            bool told = false;
            // The lambda answers whatever form is shown inside this scope by closing it with OK,
            // and records that it was shown. This proves the user was told before the exception.
            using (User.Answers(form => { told = true; form.DialogResult = DialogResult.OK; }))
            {
                // A System.Version is not a record type the parser accepts, so Parse must end in a
                // SerializationException or a subclass of it.
                Assert.ThrowsAny<System.Runtime.Serialization.SerializationException>(() => RegisterInformationParser.Parse(Serialize(new Version(1, 2))));
            }
            Assert.True(told);
        }
    }
}
