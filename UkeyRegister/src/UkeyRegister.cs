/*
 * Registers a USB key with a licence server over SOAP, and unregisters it. Login stores the admin
 * credentials, and later Register and Unregister calls reuse them. Register reads the key's serial
 * numbers, certificate and stored product list, and builds one or two registry XML strings. It
 * sends them to the server, then writes the returned secrets, the XML and an optional stamp image
 * back to the key. The most recent licence result is cached for QueryLicenceInformation.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using RegisterInformationV2;
using UkeyRegister.com.valrelor99;
using UKeyInfo;
using Gallera.Licence;

namespace UkeyRegister
{
    /// <summary>
    /// Holds no open key between calls, since each operation opens a new Ukey and disposes it.
    /// </summary>
    public class UkeyRegister : IUkeyRegister
    {
        /// <summary>
        /// Last licence result from Login, Register or Unregister. It is null until one of them
        /// sets it.
        /// </summary>
        private UserLicenceInformation _userLicenceInformation;
        /// <summary>
        /// Kept by Login and sent again by Register and Unregister. Before any Login these are
        /// null.
        /// </summary>
        private string _username;
        private string _password;
        private string _serverAddress;
        private int _serverPort;

        public string ServerAddress
        {
            get { return _serverAddress; }
            set { _serverAddress = value; }
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }

        /// <summary>
        /// Port 80 is used when the caller sets only ServerAddress.
        /// </summary>
        public UkeyRegister()
        {
            ServerPort = 80;
        }

        /// <summary>
        /// Returns the cached result without contacting the server.
        /// </summary>
        public UserLicenceInformation QueryLicenceInformation()
        {
            return _userLicenceInformation;
        }

        public UserLicenceInformation Login(string username, string password)
        {
            _username = username;
            _password = password;
            // The field is replaced even if the server returns null.
            _userLicenceInformation = CreateService().Login(username, password);
            return _userLicenceInformation;
        }

        /// <summary>
        /// Returns null on any failure. Failures include opening the key, reading serials and the
        /// server call. If the failure happens after the server responds, the cached licence
        /// already holds the new response.
        /// </summary>
        public UserLicenceInformation Register(RegisterInformationV2.RegisterInformationV2 registerInformation, byte[] stampData)
        {
            try
            {
                using (Ukey ukey = new Ukey(true))
                {
                    RegisterInformation information = new RegisterInformation();
                    information.SerialNumber = ukey.ReadSerialId();
                    information.UserId = registerInformation.UserID;
                    information.UserName = registerInformation.UserName;
                    information.Company = registerInformation.Company;
                    information.Position = registerInformation.Position;
                    information.Direction = registerInformation.Direction;
                    information.ExtraInfo = registerInformation.ExtraInfo;
                    try
                    {
                        // A key without a readable certificate still registers, and sends a null
                        // certificate.
                        information.Certificate = ukey.ReadCertificate().RawData;
                    }
                    catch (Exception)
                    {
                        information.Certificate = null;
                    }

                    try
                    {
                        // Products already stored on the key are added to the caller's
                        // RegisteredProducts list. For example, a key holding A and B plus a
                        // request for B and C gives B, C, A. Unreadable or missing XML is ignored,
                        // so only the requested products are used.
                        RegisterInformationV2.RegisterInformationV2 existing = RegisterInformationV2.RegisterInformationV2.FromXml(ukey.ReadRegisterInformationXml());
                        foreach (string product in existing.RegisteredProducts)
                        {
                            if (!registerInformation.RegisteredProducts.Contains(product))
                            {
                                registerInformation.RegisteredProducts.Add(product);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    information.SupportedProducts = registerInformation.RegisteredProducts.ToArray();
                    // Serialised while SerialNumber still holds the ReadSerialId value. The next
                    // line overwrites it.
                    string standardXml = ToString(ToXml(information));

                    information.SerialNumber = ukey.Haitai_ReadSerialId();
                    string haitaiXml = null;
                    // The second XML is built only when Haitai_ReadSerialId returns a serial.
                    // Otherwise null is sent and written for it.
                    if (information.SerialNumber != null)
                    {
                        haitaiXml = ToString(ToXml(information));
                    }

                    RegisterResponseWithTwoSecret response = CreateService().RegisterUkeyForXmlWithTwoSecret(_username, _password, standardXml, haitaiXml, information.Certificate);
                    _userLicenceInformation = response.LicenceInformation;
                    // The server is called before anything is written, so a rejected registration
                    // leaves the key unchanged.
                    ukey.WriteSecret(response.StandardKey, response.KeyForHaitai);
                    ukey.WriteRegisterInformationXml(standardXml, haitaiXml);
                    // A null or empty stamp leaves any bitmap already on the key untouched.
                    if (stampData != null && stampData.Length > 0)
                    {
                        ukey.WriteBitmap(stampData);
                    }
                    return _userLicenceInformation;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ToString(XmlDocument document)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte-order mark, so the returned string has no
                // leading BOM character.
                using (XmlTextWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false)))
                {
                    // Disposing the writer flushes it, which must happen before the stream is
                    // read.
                    document.WriteTo(writer);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Produces registry/ukey/serialNumber, registry/user with id, name, company, position,
        /// direction and extra. It also produces registry/products, holding one product element per
        /// name, each with a name attribute and an all child set to allow.
        /// </summary>
        private static XmlDocument ToXml(RegisterInformation registerInformation)
        {
            XmlDocument document = new XmlDocument();
            XmlElement registry = document.CreateElement("registry");
            document.AppendChild(registry);

            XmlElement ukey = document.CreateElement("ukey");
            registry.AppendChild(ukey);
            AppendText(ukey, "serialNumber", registerInformation.SerialNumber);

            XmlElement user = document.CreateElement("user");
            registry.AppendChild(user);
            AppendText(user, "id", registerInformation.UserId);
            AppendText(user, "name", registerInformation.UserName);
            AppendText(user, "company", registerInformation.Company);
            AppendText(user, "position", registerInformation.Position);
            AppendText(user, "direction", registerInformation.Direction);
            AppendText(user, "extra", registerInformation.ExtraInfo);

            XmlElement products = document.CreateElement("products");
            registry.AppendChild(products);
            foreach (string productName in registerInformation.SupportedProducts)
            {
                XmlElement product = document.CreateElement("product");
                products.AppendChild(product);
                product.SetAttribute("name", productName);
                AppendText(product, "all", "allow");
            }
            return document;
        }

        private static void AppendText(XmlNode node, string name, string value)
        {
            // OwnerDocument is null only for an XmlDocument node itself. Every caller here passes
            // an element, so the append always happens.
            if (node.OwnerDocument == null)
            {
                return;
            }
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.AppendChild(node.OwnerDocument.CreateTextNode(value));
            node.AppendChild(element);
        }

        /// <summary>
        /// Exceptions propagate here, with no catch. The server call comes first, so if it throws,
        /// nothing is deleted from the key.
        /// </summary>
        public UserLicenceInformation Unregister()
        {
            using (Ukey ukey = new Ukey(true))
            {
                // Uses the ReadSerialId serial only, not the Haitai_ReadSerialId one.
                _userLicenceInformation = CreateService().UnregisterUkey(_username, _password, ukey.ReadSerialId());
                ukey.DeleteSecret();
                ukey.DeleteUserInfo();
                ukey.DeleteRegisterInformationXml();
                ukey.DeleteBitmap();
                return _userLicenceInformation;
            }
        }

        private RegisterUkeyService CreateService()
        {
            RegisterUkeyService service = new RegisterUkeyService();
            if (ServerAddress != null)
            {
                service.Url = string.Format("http://{0}:{1}/Services/RegisterUkeyService.asmx", ServerAddress, ServerPort);
            }
            return service;
        }

        public UkeyInformation LoadUkey()
        {
            using (Ukey ukey = new Ukey(false))
            {
                try
                {
                    RegisterInformationV2.RegisterInformationV2 registerInformation = RegisterInformationV2.RegisterInformationV2.FromXml(ukey.ReadRegisterInformationXml());
                    byte[] stampBytes = null;
                    // Closed before Name is read. The using block disposes the key again
                    // afterward.
                    ukey.Close();
                    UkeyInformation information = new UkeyInformation();
                    information.Name = ukey.Name;
                    information.RegisterInformation = registerInformation;
                    // stampBytes is always null here, so no bitmap is ever returned.
                    information.StampBytes = stampBytes;
                    return information;
                }
                catch (Ukey.ReadError)
                {
                    ukey.Close();
                    UkeyInformation information = new UkeyInformation();
                    information.Name = ukey.Name;
                    return information;
                }
            }
        }
    }

    /// <summary>
    /// U盾应用程序接口
    /// </summary>
    public interface IUkeyRegister
    {
        string ServerAddress { get; set; }
        int ServerPort { get; set; }

        /// <summary>
        /// 查询用户授权信息。
        /// </summary>
        UserLicenceInformation QueryLicenceInformation();

        /// <summary>
        /// 登陆。
        /// </summary>
        /// <param name="username">管理员帐户</param>
        /// <param name="password">管理员密码</param>
        UserLicenceInformation Login(string username, string password);
        /// <summary>
        /// 将 UKey 注册到授权服务器上。
        /// </summary>
        UserLicenceInformation Register(RegisterInformationV2.RegisterInformationV2 registerInformation, byte[] stampData);

        /// <summary>
        /// 解除 UKey 的绑定。
        /// </summary>
        UserLicenceInformation Unregister();

        /// <summary>
        /// Reads the key's stored registration locally without contacting the server.
        /// </summary>
        UkeyInformation LoadUkey();
    }
}
