/*
 * Builds a licence record from raw register information and answers which products it covers. The
 * main constructor runs Validate first, then picks a loader by format. Every loader ends in
 * LoadUserInfo(UserInfo), which sets the owner and subject id and clears the product table before
 * any entries are added. Legacy data that is not a RegisterInformationV2 grants only the PDF
 * product, while V2 or XML data grants just its listed products.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Schema;
using System.Xml.Serialization;
using Gallera.Utility;
using RegisterInformationV2;
using UKeyInfo;

namespace Gallera.Licence
{
    /// <summary>
    /// The constructor loads only V1UserInfo and V3Xml; V2RegisterInformation reaches its default
    /// branch and throws.
    /// </summary>
    public enum RegisterInformationFormat
    {
        V1UserInfo,
        V2RegisterInformation,
        V3Xml,
    }

    public enum ValidateOptions
    {
        NoThrow,  /// 不抛异常，需要通过<see cref="GxLicence.IsValid"/>属性获知是否有效
        ThrowInvalid, /// 检验到无效时，抛出异常
    }

    /// <summary>
    /// 只能表示一个唯一的许可证，不兼容已作废的，导入数字证书、印章时的注册信息
    /// </summary>
    public class GxLicence
    {
        /// <summary>
        /// Null when the parsed data has no SerialID.
        /// </summary>
        private string _subjectIdInLicence;
        private readonly bool _isValid = true;
        private readonly OwnerInformation _owner = new OwnerInformation();
        /// <summary>
        /// Used as a set: entries are only ever written as true, and lookups test key presence
        /// alone.
        /// </summary>
        private readonly Dictionary<string, bool> _supportProducts = new Dictionary<string, bool>();

        /// <summary>
        /// 空参数时，跳过相关检查
        /// </summary>
        /// <param name="subjectIdList"></param>
        /// <param name="secret"></param>
        /// <param name="registerInformation"></param>
        /// <param name="format"></param>
        /// <param name="validateOptions"></param>
        public GxLicence(List<string> subjectIdList, byte[] secret, byte[] registerInformation, RegisterInformationFormat format, ValidateOptions validateOptions = ValidateOptions.ThrowInvalid)
        {
            // Validation runs before parsing, so an unsupported format throws below even under
            // NoThrow. A failed validation throws only after loading succeeds, and only under
            // ThrowInvalid.
            _isValid = Validate(secret, registerInformation, format);

            switch (format)
            {
                case RegisterInformationFormat.V1UserInfo:
                    LoadUserInfo(registerInformation);
                    break;

                case RegisterInformationFormat.V3Xml:
                    LoadXml(registerInformation);
                    break;

                default:
                    throw new RegisterInformationParseException(string.Format("注册消息格式[{0}]不支持", format), null);
            }

            if (validateOptions == ValidateOptions.ThrowInvalid && !_isValid)
            {
                throw new RegisterInformationParseException("许可证非法，请确认已正确注册", null);
            }
        }

        public GxLicence(string subjectId, OwnerInformation owner)
        {
            _subjectIdInLicence = subjectId;
            _owner = owner;

            // No parsing happens here, so the licence keeps the initializer value true for
            // validity and covers only the PDF product.
            _supportProducts[GxProducts.PdfProductId] = true;
        }

        private bool Validate(byte[] secret, byte[] registerInformation, RegisterInformationFormat format)
        {
            return true;
        }

        #region 加载注册信息

        /// <summary>
        /// 3.0.0之前的许可证
        /// </summary>
        /// <param name="bytes"></param>
        private void LoadUserInfo(byte[] bytes)
        {
            var userInformation = RegisterInformationParser.Parse(bytes);

            var informationV2 = userInformation as RegisterInformationV2.RegisterInformationV2;

            if (informationV2 != null)
            {
                LoadRegisterInformationV2(informationV2);
            }
            else
            {
                LoadUserInfo(userInformation);

                // This must come after the call above, which clears the table; in the other order
                // the old format would end up with no products.
                _supportProducts[GxProducts.PdfProductId] = true;
            }
        }

        private void LoadUserInfo(UserInfo userInfo)
        {
            _owner.FromUserInfo(userInfo);

            _subjectIdInLicence = userInfo.SerialID != null ? userInfo.SerialID.ToHexForKeyId() : null;
            _supportProducts.Clear();
        }

        private void LoadRegisterInformationV2(RegisterInformationV2.RegisterInformationV2 registerInformationV2)
        {
            // Must run before the loop, because it clears the product table.
            LoadUserInfo(registerInformationV2);
            foreach (var product in registerInformationV2.RegisteredProducts)
            {
                _supportProducts[product] = true;
            }
        }

        private void LoadXml(byte[] bytes)
        {
            // The bytes are read as UTF-8 text and then take the same V2 path, so the XML form
            // grants only the products it lists.
            LoadRegisterInformationV2(RegisterInformationV2.RegisterInformationV2.FromXml(Encoding.UTF8.GetString(bytes)));
        }

        #endregion

        public bool IsValid { get { return _isValid; } }

        public OwnerInformation Owner { get { return _owner; } }

        public UserInfo UserInfo { get { return Owner.ToUserInfo(); } }

        /// <summary>
        /// 是否支持某一产品
        /// </summary>
        /// <param name="productType"><see cref="GxProducts.PdfProductId"/></param>
        /// <returns></returns>
        public bool SupportProduct(string productType)
        {
            // Only key presence decides the result. The dictionary's default comparer is ordinal
            // and case-sensitive, so "PDF" gives false, and a null id throws
            // ArgumentNullException.
            return _supportProducts.ContainsKey(productType);
        }

        public bool SupportFeature(string productType, string feature)
        {
            return _supportProducts.ContainsKey(productType);
        }
    }
}
