/*
 * Tests the UDP device search on loopback. A free port is picked, a device program may be started
 * on it in a background thread, and the scanner's answers are collected through its DeviceFound
 * event during one search that runs to its end before the list is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace PelneRix.Tests
{
    // Loopback only: a unicast search on 127.0.0.1 reaches one device, so one stand-in device answers here.
    public class MsUdpScannerTests
    {
        private static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port; disposing the client releases
            // it so the device or the scanner can use that number.
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            }
        }

        private static List<DallenoDeviceInfo> Search(int port)
        {
            var found = new List<DallenoDeviceInfo>();
            var scanner = new MsUdpScanner(new IPEndPoint(IPAddress.Loopback, port));
            scanner.DeviceFound += found.Add;
            scanner.SendOutSearch();
            return found;
        }

        [Fact]
        public void AStandInDeviceAnswersTheSearch()
        {
            int port = FreePort();
            new Thread(() => DallenoDevice.Program.Main(new[] { port.ToString(), "Daleno Relay Tester", "DT-0042" })) { IsBackground = true }.Start();
            // Gives the device thread time to bind its port before the search goes out; without it
            // the search could end before anyone listens.
            Thread.Sleep(300);

            List<DallenoDeviceInfo> found = Search(port);

            DallenoDeviceInfo device = Assert.Single(found);
            Assert.Equal("Daleno Relay Tester   SN DT-0042   127.0.0.1", device.DisplayString);
        }

        [Fact]
        public void WithNoDeviceTheSearchEndsInItsTimeAndFindsNothing()
        {
            int port = FreePort();
            Assert.Empty(Search(port));         // the first search also loads the socket code
            var watch = Stopwatch.StartNew();

            Assert.Empty(Search(port));
            // The timed search may take at most the scanner's AnswerTime plus half a second of
            // slack.
            Assert.InRange(watch.Elapsed, TimeSpan.Zero, MsUdpScanner.AnswerTime + TimeSpan.FromMilliseconds(500));
        }
    }
}
