using System.Runtime.InteropServices;

namespace SynoVel
{
    /// <summary>
    /// 判断Ukey是否可用
    /// </summary>
    [ComVisible(true)]
    [Guid("0E3BCFB9-FA2E-43A1-B680-8B6EFA5A4713")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUkeyChecker
    {
        /// <summary>
        /// Ukey是否可用
        /// </summary>
        /// <returns>true：可用</returns>
        bool IsUkeyAvailable();
    }
}
