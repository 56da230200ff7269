using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace PelneRix.WebServer
{
    public class CustomHttpListener
    {
        /// <summary> This machine's IPv4 address on its network, where the web transfer is reached. </summary>
        public static string IpAddress
        {
            get
            {
                return Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString();
            }
        }
    }
}
