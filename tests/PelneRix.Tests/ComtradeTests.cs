/*
 * Checks COMTRADE writing against fixed text, and the time and scaling arithmetic of the config
 * types. The first test writes two voltage channels, one current channel and one digital channel,
 * two samples each, under a decimal-comma culture. It then compares chosen .cfg lines and the
 * whole .dat file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace PelneRix.Tests
{
    // ReadCOMTRADE and LoadAllSamples need the ComtradeMap window, which Mono can't make.
    public class ComtradeTests
    {
        [Fact]
        public void WriteComtradeWritesTheCfgAndDatPair()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PelneRix.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The names go in channel order, voltages then currents, so VA and VB label these
            // lists and IA the current.
            List<WaveformSample>[] voltage =
            {
                new List<WaveformSample> { new WaveformSample(0.0, 1.0), new WaveformSample(0.0002, 2.5) },
                new List<WaveformSample> { new WaveformSample(0.0, -1.0), new WaveformSample(0.0002, -2.5) },
            };
            List<WaveformSample>[] current = { new List<WaveformSample> { new WaveformSample(0.0, 0.125), new WaveformSample(0.0002, 0.25) } };
            List<WaveformSample>[] digital = { new List<WaveformSample> { new WaveformSample(0.0, 1), new WaveformSample(0.0002, 0) } };
            DateTime start = new DateTime(2026, 1, 2, 3, 4, 5);

            // A culture with a decimal comma must not change the files.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Comtrade.WriteCOMTRADE(Path.Combine(folder, "rec.cfg"), start, start.AddMilliseconds(1), 59.5, 5000,
                    voltage, current, digital, new[] { "VA", "VB", "IA" });
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            string[] cfg = File.ReadAllLines(Path.Combine(folder, "rec.cfg"));
            // Four channels in all: three analog (two voltages plus one current) and one digital.
            Assert.Equal("4, 3A, 1D", cfg[1]);
            Assert.Equal("1, VA,1,,V,1,,,0,0,1,1,P", cfg[2]);
            Assert.Equal("2, VB,1,,V,1,,,0,0,1,1,P", cfg[3]);
            Assert.Equal("3, IA,1,,A,1,,,0,0,1,1,P", cfg[4]);
            Assert.Equal("1, D1,0,,,", cfg[5]);
            Assert.Equal(new[] { "59.5", "1", "5000, 2" }, new[] { cfg[6], cfg[7], cfg[8] });
            // The start, 2 January 2026, is written day first, with microseconds.
            Assert.Equal("02/01/2026,03:04:05.000000", cfg[9]);
            Assert.Equal("ASCII", cfg[11]);
            // Each .dat row holds the sample number, its time in microseconds (0.0002 s gives
            // 200), the analog values to three decimals, then the digital state.
            Assert.Equal(new[] { "1, 0,1.000,-1.000,0.125,1", "2, 200,2.500,-2.500,0.250,0" },
                File.ReadAllLines(Path.Combine(folder, "rec.dat")));
        }

        [Fact]
        public void GetTimeAddsUpEachSampleRateAndScaleAppliesAAndB()
        {
            var config = new ComtradeConfig();
            config.sampleRates.Add(new SampleRates { m_Rate = 1000, m_NumPoints = 10 });
            config.sampleRates.Add(new SampleRates { m_Rate = 100, m_NumPoints = 5 });

            // The first 10 points are 1 ms apart, so point 4 is at 4 ms; point 12 adds the 10 ms
            // of the first rate and two 10 ms steps of the second, 0.010 + 0.020 = 0.030.
            Assert.Equal(0.004, config.GetTime(4), 9);
            Assert.Equal(0.030, config.GetTime(12), 9);
            // A times the raw value plus B: 2 × 3 + 1 = 7.
            Assert.Equal(7.0, new ComtradeChannelConfig { A = 2.0, B = 1.0 }.Scale(3.0));
        }
    }
}
