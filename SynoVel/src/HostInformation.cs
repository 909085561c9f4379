/*
 * Records the machine and account names when LoadFromSystem is called, and hands itself out as its
 * own COM interface. Both names stay null until that call.
 */
using System;
using System.Runtime.InteropServices;

namespace SynoVel
{
    /// <summary>
    /// The machine a seal was made on.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("9D3E6A51-0C7F-4B28-A4E2-6F15B8C03D97")]
    [ClassInterface(ClassInterfaceType.None)]
    public class HostInformation : IHostInformation
    {
        public string ComputerName { get; private set; }

        public string UserName { get; private set; }

        public void LoadFromSystem()
        {
            // Both values are read from Environment at call time. A later call overwrites them.
            ComputerName = Environment.MachineName;
            UserName = Environment.UserName;
        }

        public IHostInformation ToComObject()
        {
            // Returns this very instance, so COM callers see what later LoadFromSystem calls set.
            return this;
        }
    }

    /// <summary>
    ///     签章主机信息
    /// </summary>
    [ComVisible(true)]
    [Guid("3A8F0C62-D5B1-4E7A-9C04-81E2F6B7A135")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IHostInformation
    {
        string ComputerName { get; }
        string UserName { get; }
    }
}
