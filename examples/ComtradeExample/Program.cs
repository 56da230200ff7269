// Writes a COMTRADE file set from generated samples and prints its .cfg, then searches for Daleno
// devices at the address and port given and prints each one that answers.
//   mono ComtradeExample.exe FOLDER ADDRESS PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PelneRix;

namespace ComtradeExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: ComtradeExample FOLDER ADDRESS PORT");
                Environment.Exit(2);
            }

            // One cycle of 60 Hz at 10 kHz: a voltage, a current and a breaker contact that opens half way.
            List<WaveformSample>[] voltage = { new List<WaveformSample>() };
            List<WaveformSample>[] current = { new List<WaveformSample>() };
            List<WaveformSample>[] digital = { new List<WaveformSample>() };
            for (int i = 0; i < 167; i++)
            {
                double t = i / 10000.0;
                voltage[0].Add(new WaveformSample(t, 120.0 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 60 * t)));
                current[0].Add(new WaveformSample(t, 5.0 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 60 * t - 0.5)));
                digital[0].Add(new WaveformSample(t, i < 83 ? 1 : 0));
            }

            Directory.CreateDirectory(args[0]);
            string fileName = Path.Combine(args[0], "example.cfg");
            DateTime start = DateTime.Now;
            Comtrade.WriteCOMTRADE(fileName, start, start.AddSeconds(voltage[0].Last().Time), 60.0, 10000,
                voltage, current, digital, new[] { "VA", "IA" });
            Console.WriteLine(File.ReadAllText(fileName));

            MsUdpScanner scanner = new MsUdpScanner(new IPEndPoint(IPAddress.Parse(args[1]), int.Parse(args[2])));
            scanner.DeviceFound += device => Console.WriteLine("Found: " + device.DisplayString);
            scanner.SendOutSearch();
            Console.WriteLine("Search done.");
        }
    }
}
