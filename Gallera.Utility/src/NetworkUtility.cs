/*
 * Opens an IPv4 TCP connection to address and port and closes it; failure surfaces as a
 * SocketException from Connect.
 */
using System.Net.Sockets;

namespace Gallera.Utility
{
    public class NetworkUtility
    {
        public static void TestTcpPort(string address, int port)
        {
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                socket.Connect(address, port);
            }
        }
    }
}
