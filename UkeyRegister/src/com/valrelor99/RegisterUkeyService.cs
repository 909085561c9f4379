namespace UkeyRegister.com.valrelor99 {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void LoginCompletedEventHandler(object sender, LoginCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void RegisterUkeyCompletedEventHandler(object sender, RegisterUkeyCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void RegisterUkeyForXmlCompletedEventHandler(object sender, RegisterUkeyForXmlCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void RegisterUkeyForXmlWithTwoSecretCompletedEventHandler(object sender, RegisterUkeyForXmlWithTwoSecretCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    public delegate void UnregisterUkeyCompletedEventHandler(object sender, UnregisterUkeyCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RegisterUkeyServiceSoap", Namespace="http://tempuri.org/")]
    public partial class RegisterUkeyService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public RegisterUkeyService() {
            this.Url = "http://localhost/Services/RegisterUkeyService.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Login", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserLicenceInformation Login(string username, string password) {
            object[] results = this.Invoke("Login", new object[] {
                        username,
                        password});
            return ((UserLicenceInformation)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/RegisterUkeyForXmlWithTwoSecret", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RegisterResponseWithTwoSecret RegisterUkeyForXmlWithTwoSecret(string username, string password, string standardXml, string haitaiXml, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] certificate) {
            object[] results = this.Invoke("RegisterUkeyForXmlWithTwoSecret", new object[] {
                        username,
                        password,
                        standardXml,
                        haitaiXml,
                        certificate});
            return ((RegisterResponseWithTwoSecret)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UnregisterUkey", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UserLicenceInformation UnregisterUkey(string username, string password, string serialNumber) {
            object[] results = this.Invoke("UnregisterUkey", new object[] {
                        username,
                        password,
                        serialNumber});
            return ((UserLicenceInformation)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class UserLicenceInformation {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class RegisterResponseWithTwoSecret {
        
        /// <remarks/>
        public UserLicenceInformation LicenceInformation { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] StandardKey { get; set; }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] KeyForHaitai { get; set; }
    }
    
    /// <remarks/>
    public class LoginCompletedEventArgs : System.EventArgs {
    }
    
    /// <remarks/>
    public class RegisterUkeyCompletedEventArgs : System.EventArgs {
    }
    
    /// <remarks/>
    public class RegisterUkeyForXmlCompletedEventArgs : System.EventArgs {
    }
    
    /// <remarks/>
    public class RegisterUkeyForXmlWithTwoSecretCompletedEventArgs : System.EventArgs {
    }
    
    /// <remarks/>
    public class UnregisterUkeyCompletedEventArgs : System.EventArgs {
    }
}
