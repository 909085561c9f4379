/*
 * Reads a fixed XML registration record with RegisterInformationV2.FromXml, then checks its
 * fields, the error messages for broken records, and the checksum. The Xml constant is also the
 * sample used by LicenceTests and UkeyRegisterTests.
 */
using System;
using Xunit;

namespace Security.Tests
{
    public class RegisterInformationTests
    {
        /// <summary>
        /// The tsa product element is empty, yet it still appears in RegisteredProducts, so a
        /// product is listed by its name attribute alone.
        /// </summary>
        internal const string Xml =
            "<registry><ukey><serialNumber>K0001</serialNumber></ukey>" +
            "<user><id>u1</id><name>张三</name><company>Acme</company><position>Clerk</position>" +
            "<direction>North</direction><extra>more</extra></user>" +
            "<products><product name=\"pdf\"><all>allow</all></product><product name=\"tsa\"/></products></registry>";

        [Fact]
        public void FromXmlReadsProductsSerialAndUserFields()
        {
            var info = RegisterInformationV2.RegisterInformationV2.FromXml(Xml);
            Assert.Equal(new[] { "pdf", "tsa" }, info.RegisteredProducts);
            // SerialID is bytes, compared here through ToHexForKeyId, so K0001 must come back
            // unchanged from that conversion.
            Assert.Equal("K0001", Gallera.Utility.ArrayUtility.ToHexForKeyId(info.SerialID));
            Assert.Equal(new[] { "u1", "张三", "Acme", "Clerk", "North", "more" },
                new[] { info.UserID, info.UserName, info.Company, info.Position, info.Direction, info.ExtraInfo });
        }

        [Fact]
        public void FromXmlRejectsRecordsWithoutKeyUserOrField()
        {
            // Replacing "ukey>" or "user>" renames both tags of that element and gives the generic
            // message. A missing company element gives a message that names the field.
            Assert.Equal("注册信息文件非法", Assert.Throws<Exception>(() => RegisterInformationV2.RegisterInformationV2.FromXml(Xml.Replace("ukey>", "key>"))).Message);
            Assert.Equal("注册信息文件非法", Assert.Throws<Exception>(() => RegisterInformationV2.RegisterInformationV2.FromXml(Xml.Replace("user>", "usr>"))).Message);
            Assert.Equal("读取'company'失败", Assert.Throws<Exception>(() => RegisterInformationV2.RegisterInformationV2.FromXml(Xml.Replace("company>", "org>"))).Message);
        }

        [Fact]
        public void CheckSumHoldsUntilAFieldChanges()
        {
            var info = RegisterInformationV2.RegisterInformationV2.FromXml(Xml);
            // Cert is filled in before GenerateCheckSum. The checksum then holds until a field
            // such as UserName is changed afterwards.
            info.Cert = new byte[] { 1, 2, 3 };
            info.GenerateCheckSum("CALLER_SECRET_PLACEHOLDER");
            Assert.True(info.IsValidate());
            info.UserName = "李四";
            Assert.False(info.IsValidate());
        }
    }
}
