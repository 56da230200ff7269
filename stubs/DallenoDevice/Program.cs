// Stand-in for a Daleno instrument on the network, for trying MsUdpScanner and DallenoDevicePicker
// where no instrument is at hand. It answers each search datagram that arrives at the loopback port
// given on its command line with the name and serial number given there, one a line.
//   mono DallenoDevice.exe PORT NAME SERIAL
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DallenoDevice
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: DallenoDevice PORT NAME SERIAL");
                Environment.Exit(2);
            }

            using (UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0]))))
            {
                byte[] answer = Encoding.UTF8.GetBytes(args[1] + "\n" + args[2]);
                Console.WriteLine($"{args[1]} ({args[2]}) answers searches on {udp.Client.LocalEndPoint}");
                while (true)
                {
                    IPEndPoint from = null;
                    if (Encoding.ASCII.GetString(udp.Receive(ref from)) == "DALENO SEARCH")
                    {
                        udp.Send(answer, answer.Length, from);
                    }
                }
            }
        }
    }
}
