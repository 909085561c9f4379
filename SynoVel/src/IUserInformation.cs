using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace SynoVel
{
    /// <summary>
    ///     签名中的用户信息
    /// </summary>
    [ComVisible(true)]
    [Guid("04C7F485-3A30-441D-A4C8-D0DF6D3E7004")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUserInformation
    {
        /// <summary>
        ///     用户名
        /// </summary>
        string UserName { get; }

        /// <summary>
        ///     部门
        /// </summary>
        string Department { get; }

        /// <summary>
        ///     角色
        /// </summary>
        string Role { get; }

        /// <summary>
        ///     CA认证机构
        /// </summary>
        string Ca { get; }

        /// <summary>
        ///     附加信息
        /// </summary>
        string Detail { get; }

        /// <summary>
        ///     用户名中包含的证书信息
        /// </summary>
        [ComVisible(false)]
        X509Certificate2 Certificate { get; }
    }
}
