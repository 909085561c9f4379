/*
 * Presents a signer's details and certificate to COM callers as read-only strings. Each value is
 * read through Owner, except Ca, which is parsed from Certificate. Signature.UserInformation sets
 * both when it builds this object, and a null Owner makes those reads throw.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using RegisterInformationV2;
using Gallera.Licence;
using UKeyInfo;
using Gallera.Utility;

namespace SynoVel
{
    [Guid("1856B268-2446-4BCB-824D-4FA8C510AB89")]
    [ComVisible(true)]
    public class UserInformation : IUserInformation
    {
        #region IUserInformation 成员

        /// <summary>
        /// 手写签章机构信息。
        /// </summary>
        [ComVisible(false)]
        public OwnerInformation Owner { get; set; }

        /// <summary>
        /// 用户信息。
        /// </summary>
        [ComVisible(false)]
        public UserInfo UserInfo
        {
            // Converted afresh from Owner on each read.
            get { return Owner.ToUserInfo(); }
        }

        /// <summary>
        /// 签章证书。
        /// </summary>
        [ComVisible(false)]
        public X509Certificate2 Certificate { get; internal set; }

        /// <summary>
        /// 签章人姓名。
        /// </summary>
        public string UserName
        {
            get { return Owner.UserName; }
        }

        /// <summary>
        /// 签章人部门。
        /// </summary>
        public string Department
        {
            // Department comes from Owner's Company field, and Role below comes from Position.
            get { return Owner.Company; }
        }
        /// <summary>
        /// 签章人角色。
        /// </summary>
        public string Role
        {
            get { return Owner.Position; }
        }
        /// <summary>
        /// 签发证书的CA。
        /// </summary>
        public string Ca
        {
            get { return CertificateUtility.ParseCa(Certificate); }
        }

        /// <summary>
        /// 签章人额外信息。
        /// </summary>
        public string Detail
        {
            get { return Owner.ExtraInfo; }
        }

        #endregion
    }
}
