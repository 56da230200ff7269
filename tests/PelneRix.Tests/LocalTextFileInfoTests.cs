/*
 * Checks that LocalTextFileInfo picks the separator, tells a header line from a data line and
 * counts lines.
 */
using System;
using System.IO;
using PelneRix.CustomFileExplorer;
using Xunit;

namespace PelneRix.Tests
{
    public class LocalTextFileInfoTests
    {
        [Fact]
        public void ReadsSeparatorHeaderCountAndLineCount()
        {
            string folder = Path.Combine(Path.GetTempPath(), "PelneRix.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string withHeader = Path.Combine(folder, "header.csv");
            string dataOnly = Path.Combine(folder, "data.csv");
            File.WriteAllText(withHeader, "Time;Va;Ia\n0.001;1,5;0,2\n0.002;1,6;0,3\n");
            File.WriteAllText(dataOnly, "0.001\t1.5\n0.002\t1.6\n0.003\t1.7\n0.004\t1.8\n");

            var header = new LocalTextFileInfo(new FileInfo(withHeader));
            var data = new LocalTextFileInfo(new FileInfo(dataOnly));

            // The line has ';' and no tab, and no field is a number, so it is a header; the
            // trailing newline adds no line.
            Assert.Equal(("Time;Va;Ia", ';', 1, 3), (header.Header, header.SepIs, header.HeaderCount, header.NumberOfLines));
            // The tab is chosen, and 0.001 parses as a number, so the first line is data.
            Assert.Equal(('\t', 0, 4), (data.SepIs, data.HeaderCount, data.NumberOfLines));
        }
    }
}
