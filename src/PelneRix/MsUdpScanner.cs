using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace PelneRix
{
    /// <summary>
    /// Searches for Daleno instruments: sends one search datagram to the address and port it was made with
    /// (a broadcast address on a real network) and reports each device that answers.
    /// The search is the text SearchText; a device answers with its name and serial number, one a line.
    /// </summary>
    public class MsUdpScanner
    {
        #region Fields

        public const string SearchText = "DALENO SEARCH";
        public static readonly TimeSpan AnswerTime = TimeSpan.FromMilliseconds(200);   // well under the picker's second

        private readonly IPEndPoint m_SearchEndPoint;

        public event Action<DallenoDeviceInfo> DeviceFound;

        #endregion

        public MsUdpScanner(IPEndPoint searchEndPoint)
        {
            m_SearchEndPoint = searchEndPoint;
        }

        #region Methods

        /// <summary> Sends one search and, for AnswerTime, reports every device that answers. </summary>
        public void SendOutSearch()
        {
            using (UdpClient udp = new UdpClient(0))
            {
                udp.EnableBroadcast = true;
                byte[] search = Encoding.ASCII.GetBytes(SearchText);
                udp.Send(search, search.Length, m_SearchEndPoint);

                DateTime end = DateTime.Now + AnswerTime;
                TimeSpan left;
                while ((left = end - DateTime.Now) > TimeSpan.Zero && udp.Client.Poll((int)(left.TotalMilliseconds * 1000), SelectMode.SelectRead))
                {
                    IPEndPoint from = null;
                    try
                    {
                        string[] answer = Encoding.UTF8.GetString(udp.Receive(ref from)).Split('\n');
                        if (answer.Length == 2)
                        {
                            DeviceFound?.Invoke(new DallenoDeviceInfo(answer[0], answer[1], from));
                        }
                    }
                    catch (SocketException)
                    {
                        // "port unreachable" from an address where no device listens
                    }
                }
            }
        }

        #endregion
    }

    /// <summary> What a device's answer says, and the address it came from. </summary>
    public class DallenoDeviceInfo
    {
        public string Name { get; }
        public string SerialNumber { get; }
        public IPEndPoint Address { get; }

        public string DisplayString
        {
            get { return $"{Name}   SN {SerialNumber}   {Address.Address}"; }
        }

        public DallenoDeviceInfo(string name, string serialNumber, IPEndPoint address)
        {
            Name = name;
            SerialNumber = serialNumber;
            Address = address;
        }
    }
}
