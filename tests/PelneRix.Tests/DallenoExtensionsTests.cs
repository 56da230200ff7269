/*
 * Tests the string extensions that read numbers from text and that join fields into one CSV line.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Xunit;

namespace PelneRix.Tests
{
    public class DallenoExtensionsTests
    {
        [Fact]
        public void AtofAndAtoiReadPlainNumbersAndNumbersWithAUnit()
        {
            Assert.Equal(12.5, "12.5".atof());
            // Text after the number is dropped, and text with no number gives 0.
            Assert.Equal(-0.25, "-0.25 kV".atof());
            Assert.Equal(0.0, "none".atof());
            Assert.Equal(42, "42".atoi());
            Assert.Equal(60, "60Hz".atoi());
            Assert.Equal(0, "".atoi());
            Assert.Equal(123456.789, "123456.789".atof());

            // A COMTRADE .cfg holds decimal points whatever the culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // Still read with a decimal point, although de-DE writes a comma.
                Assert.Equal(0.0594011, "0.0594011".atof());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ToCsvStringQuotesFieldsThatHoldTheSeparatorOrAQuote()
        {
            var fields = new List<string> { "Relay 1", "5,5", "say \"trip\"", "ok" };

            // A field holding the separator or a quote is wrapped in quotes, with its inner quotes
            // doubled; with ';' as separator, 5,5 needs no quoting, and empty fields stay empty.
            Assert.Equal("Relay 1,\"5,5\",\"say \"\"trip\"\"\",ok", fields.ToCsvString());
            Assert.Equal("Relay 1;5,5;\"say \"\"trip\"\"\";ok", fields.ToCsvString(";"));
            Assert.Equal("a,,", new List<string> { "a", "", "" }.ToCsvString());
        }
    }
}
