/*
 * Writes and reads COMTRADE recordings: a text .cfg describing channels, rates and timing, plus a
 * .dat of samples in ASCII or binary form. Writing emits one .cfg line per channel and one .dat
 * row per sample from per-channel sample lists. Reading parses the .cfg into a ComtradeConfig and
 * proposes a voltage/current channel map. It shows that map in a modal ComtradeMap window, then
 * fills caller-supplied lists through LoadAllSamples or LoadAllSamplesBinary. Analog readings are
 * converted with each channel's linear scale, and sample times end up in seconds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PelneRix
{
    public class Comtrade
    {
        /// <summary>
        /// Write a COMTRADE 99 file set (.cfg + .dat)
        /// </summary>
        public static void WriteCOMTRADE(
      string fileName,
      DateTime StartTime,
      DateTime EndTime,
      double Frequency,
      int SampleRate,
      List<WaveformSample>[] voltageData,
      List<WaveformSample>[] currentData,
      List<WaveformSample>[] digitalData,
      string[] channelLabels)
        {
            // Every voltage, current and digital list must hold at least nSamples entries, since
            // each .dat row indexes every channel by sample. nSamples comes from the first current
            // channel if there is one, otherwise from the first voltage channel. It stays 0,
            // giving an empty .dat, when both groups are empty.
            int analogCount = voltageData.Length + currentData.Length;
            int digitalCount = digitalData.Length;
            int totalChannels = analogCount + digitalCount;
            int nSamples = 0;
            if (voltageData.Length > 0 && voltageData[0].Count > 0)
            { nSamples = voltageData[0].Count; }
            if (currentData.Length > 0 && currentData[0].Count > 0)
            { nSamples = currentData[0].Count; }

            // Any extension on fileName is replaced, so "rec.txt" produces rec.cfg and rec.dat in
            // the same folder.
            string sdir = Path.GetDirectoryName(fileName);
            fileName = Path.GetFileNameWithoutExtension(fileName);
            string cfgFile = Path.Combine(sdir, fileName + ".cfg");
            string datFile = Path.Combine(sdir, fileName + ".dat");

            // Write .cfg file
            using (StreamWriter cfg = new StreamWriter(cfgFile))
            {
                // First line: station_name, rec_dev_id, rev_year
                cfg.WriteLine("Station1, Device1, 2013");

                // Second line: TT,##A,##D
                cfg.WriteLine($"{totalChannels}, {analogCount}A, {digitalCount}D");

                // Write analog channel definitions
                int channelNumber = 1;
                // These values fill every analog line identically, so all analog channels share
                // the same number, unit field, range and ratios. Only the index, label and V/A
                // type differ.
                double MinValue = 0.0;
                double MaxValue = 0.0;
                double PrimaryScale = 1.0;
                double SecondaryScale = 1.0;
                string channelType = "V";           // V or A
                string channelUnits = "1";
                string skewTime = "";
                string counterSummer = "";
                string outofRange = "";
                for (int i = 0; i < voltageData.Length; ++i)
                {
                    // Labels are taken by position from channelLabels, voltages first. A missing
                    // or one-character label gets a type prefix, so "1" becomes "V1" and the
                    // default "V" becomes "VV".
                    string chanLbl = (channelLabels != null && channelLabels.Length > i) ? channelLabels[i] : "V";
                    if (chanLbl.Length < 2)
                        chanLbl = "V" + chanLbl;

                    // When ReadCOMTRADE reads this line back, the fifth field (V or A) lands in
                    // Units, which drives its voltage/current mapping. The sixth field ("1")
                    // becomes the gain A.
                    cfg.WriteLine($"{i + 1}, {chanLbl},{channelNumber},{outofRange},{channelType},{channelUnits},{skewTime},{counterSummer},{MinValue},{MaxValue},{PrimaryScale},{SecondaryScale},P");
                }
                channelType = "A";
                for (int i = 0; i < currentData.Length; ++i)
                {
                    int index = i + voltageData.Length;
                    string chanLbl = (channelLabels != null && channelLabels.Length > index) ? channelLabels[index] : "I";
                    if (chanLbl.Length < 2)
                        chanLbl = "I" + chanLbl;

                    cfg.WriteLine($"{i + 1 + voltageData.Length}, {chanLbl},{channelNumber},{outofRange},{channelType},{channelUnits},{skewTime},{counterSummer},{MinValue},{MaxValue},{PrimaryScale},{SecondaryScale},P");
                }
                //Write digital channel definitions
                for (int i = 0; i < digitalCount; ++i)
                {
                    //# <ChannelNumber>, <ChannelLabel>, <Flag/External ON>
                    //1, D1, 0
                    cfg.WriteLine($"{(i+1)}, D{(i+1)},0,,,");
                }

                // Invariant culture keeps '.' as the decimal separator whatever the locale; 50.0
                // is written as "50".
                cfg.WriteLine(Frequency.ToString(CultureInfo.InvariantCulture));
                // ReadCOMTRADE uses this count of sample-rate lines to know how many lines to
                // consume next.
                cfg.WriteLine("1");
                cfg.WriteLine($"{SampleRate}, {nSamples}");
                // ReadCOMTRADE skips both timestamp lines.
                cfg.WriteLine(StartTime.ToString("dd/MM/yyyy,HH:mm:ss.ffffff", CultureInfo.InvariantCulture));
                cfg.WriteLine(EndTime.ToString("dd/MM/yyyy,HH:mm:ss.ffffff", CultureInfo.InvariantCulture));
                // This file type makes ReadCOMTRADE use the text loader, LoadAllSamples.
                cfg.WriteLine("ASCII");
            }

            // Write .dat file
            using (StreamWriter dat = new StreamWriter(datFile))
            {
                for(int sample = 0; sample < nSamples; ++sample )
                {
                    // Example: at SampleRate 1000, loop index 3 is written as 3000. LoadAllSamples
                    // later divides by one million to get 0.003 s.
                    long time = (long)Math.Round(sample * 1000000.0 / SampleRate);     // microseconds from the first sample
                    string sDat = $"{sample+1}, {time}";

                    // Voltage data
                    string sv = "";
                    string sc = "";
                    string sd = "";
                    if (voltageData.Length > 0)
                    { sv = string.Join(",", voltageData.Select(ch => ch[sample].Value.ToString("F3", CultureInfo.InvariantCulture))); }
                    if (currentData.Length > 0)
                    { sc = string.Join(",", currentData.Select(ch => ch[sample].Value.ToString("F3", CultureInfo.InvariantCulture))); }
                    if (digitalData.Length > 0)
                    { sd = string.Join(",", digitalData.Select(dg => dg[sample].Value)); }   // digital only '0' or '1' is allowed.

                    // Empty groups are skipped so no empty column appears. Column order is
                    // voltages, currents, digitals, matching the .cfg channel order.
                    if(sv != "")
                        sDat += ',' + sv;
                    if(sc != "")
                        sDat += ',' + sc;
                    if(sd != "")
                        sDat += ',' + sd;
                    dat.WriteLine(sDat);
                }
            }
        }

        /// <summary>
        /// fileName must be the .cfg path, and the call needs a running WPF Application because it
        /// shows a window. Errors while parsing the .cfg propagate to the caller.
        /// </summary>
        public static void ReadCOMTRADE(string fileName, 
            List<WaveformSample>[] voltageData, List<WaveformSample>[] currentData, List<WaveformSample>[] digitalData, 
            out double Frequency)
        {
            ComtradeConfig config = new ComtradeConfig();

            string[] lines = File.ReadAllLines(fileName);

            // Parse first line (optional)
            string[] tokens = lines[0].Split(',');
            config.StationName = tokens[0];
            config.DeviceId = tokens[1];

            // PARSE TOTAL NUMBER OF CHANNELS AND SEPARATE COUNT OF ANALOG & DIGITAL
            string[] ct = lines[1].Split(',');
            // A second line such as "5, 3A, 2D" has its trailing A and D trimmed. int.Parse
            // accepts the leading spaces, giving 3 analog and 2 digital channels.
            int analogCount = int.Parse(ct[1].TrimEnd('A'));
            int digitalCount = int.Parse(ct[2].TrimEnd('D'));

            // ANALOG CHANNEL DEFINITIONS
            // 1, 20X_Curr, Current,,A,0.0594011,0,0.0,679.4,-679.4,P
            int row;
            // Analog definitions occupy rows 2 to analogCount+1. A row with fewer than ten fields
            // is skipped, so AnalogChannels can hold fewer entries than analogCount while later
            // row positions still count it.
            for (row = 2; row < (2 + analogCount); row++)
            {
                string[] sp = lines[row].Split(',');
                if (sp.Length >= 10)
                {
                    ComtradeChannelConfig ch = new ComtradeChannelConfig
                    {
                        Index = sp[0].atoi(),
                        Name = sp[1],
                        Phase = sp[2],
                        Ccbm = sp[3],
                        Units = sp[4].Trim(),
                        A = sp[5].atof(),
                        B = sp[6].atof(),
                        Skew = sp[7].atof(),
                        Min = sp[8].atof(),
                        Max = sp[9].atof()
                    };
                    // bPrimary is set only when a thirteenth field exists; otherwise it keeps its
                    // default of false.
                    if (sp.Length >= 13)
                    {
                        if ((sp[12].ToUpper().Trim()) == "P")
                            ch.bPrimary = true;
                        else
                            ch.bPrimary = false;
                    }
                    config.AnalogChannels.Add(ch);
                }
            }

            // LINE FREQUENCY (AFTER THE DIGITAL CHANNEL DEFINITIONS)
            row = analogCount + digitalCount + 2;
            // The rows after the digital definitions are read in order, each step advancing row:
            // frequency, rate count, rate lines, two timestamps, file type, then an optional time
            // multiplier.
            config.Frequency = lines[row++].atof();
            //1
            int numRates = lines[row++].atoi();         // Parse number of sample rates
            // A count of zero is treated as one, so one rate line is still consumed.
            if (numRates == 0)
                numRates = 1;
            config.sampleRates.Clear();
            for (int i = 0; i < numRates; i++)
            {
                // A rate line without exactly two fields still advances row but adds no entry, so
                // sampleRates can end up shorter than numRates.
                string[] parts = lines[row++].Split(',');
                //208,    2500
                if (parts.Length == 2)
                    config.sampleRates.Add(new SampleRates() { m_Rate = parts[0].atof(), m_NumPoints = parts[1].atoi() });
            }
            // FIRST TIMESTAMP (SKIPPED)
            row++;
            // TRIGGER TIMESTAMP (SKIPPED)
            row++;
            // ASCII / BINARY
            config.bIsBinary = lines[row++].ToLower().Contains("binary");
            // TIME MULTIPLIER
            if (lines.Count() > row)
            {
                config.TimeMultiplier = lines[row++].atof();
            }
            // A missing line, zero or a negative value all leave the multiplier at 1.0.
            if (config.TimeMultiplier <= 0)
                config.TimeMultiplier = 1.0;

            Frequency = config.Frequency;

            // PARSE MAP TO DESIRED CHANNELS
            // DIGITAL CHANNELS
            List<string> SrcDigLabels = new List<string>();
            // Digital definitions sit between the analog rows and the frequency line. Rows with
            // fewer than five fields are skipped.
            row = analogCount + 2;
            for (int i = 0; i < digitalCount; i++)
            {
                string[] parts = lines[row + i].Split(',');
                if (parts.Length >= 5)
                {
                    // "1,20X_52a,BREAKER,CC01,0"
                    var dc = new ComtradeDigitalChannelConfig
                    {
                        Index = parts[0].atoi(),
                        Name = parts[1],
                        Phase = parts[2],
                        Ccbm = parts[3],
                        InitialState = parts[4].atoi()
                    };
                    config.DigitalChannels.Add(dc);
                    SrcDigLabels.Add(dc.Name);
                }
            }

            // CHANNEL MAP DIALOG
            ComtradeMap cmap = new ComtradeMap();
            int iCurrentIndex = 0;
            int iVoltageIndex = 0;
            List<string> SrcChannelLbls = new List<string>();
            for (int ii = 0; ii < config.AnalogChannels.Count; ii++)
            {
                ComtradeChannelConfig ch = config.AnalogChannels[ii];
                SrcChannelLbls.Add(ch.Name);
                if (ch.Units.Contains("V") && iVoltageIndex < 4)
                {
                    cmap.m_Channels[iVoltageIndex++].m_Vindex = ii;
                }
                else if (ch.Units.Contains("A") && iCurrentIndex < 4)
                {
                    cmap.m_Channels[iCurrentIndex++].m_Iindex = ii;
                }
                else if (ch.Name.Contains("V") && iVoltageIndex < 4)
                {
                    cmap.m_Channels[iVoltageIndex++].m_Vindex = ii;
                }
                else if (ch.Name.Contains("I") && iCurrentIndex < 4)
                {
                    cmap.m_Channels[iCurrentIndex++].m_Iindex = ii;
                }
            }
            cmap.m_SrcChannelLbls = SrcChannelLbls;
            cmap.m_SrcDigitalLbls = SrcDigLabels;

            // The map window is owned by the active window, if any, so it stays in front of it.
            // ShowDialog blocks until it closes, and the indices in cmap afterwards decide which
            // columns are loaded.
            var activeWin = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w.IsActive);
            if (activeWin != null)
            {
                cmap.Owner = activeWin;
            }

            cmap.ShowDialog();

            // Lists are emptied first, so loaded samples replace earlier data rather than extend
            // it. The loop needs at least four voltage and current lists and two digital lists.
            for (int k = 0; k < 4; k++)
            {
                voltageData[k].Clear(); 
                currentData[k].Clear();
                if (k < 2)
                { 
                    digitalData[k].Clear();
                }
            }

            // READ DATA INTO WAVEFORMS
            string datFile = fileName.ToLower().Replace(".cfg", ".dat");
            // The .dat path is built by lowercasing the whole .cfg path and swapping the
            // extension, so "Rec\A.CFG" becomes "rec\a.dat". Loader exceptions are caught here:
            // the caller sees none and keeps any samples added before the failure.
            try
            {
                if (config.bIsBinary)
                {
                    LoadAllSamplesBinary(datFile, cmap, config, voltageData, currentData, digitalData);
                }
                else
                {
                    LoadAllSamples(datFile, cmap, config, voltageData, currentData, digitalData);
                }
            }
            catch (Exception e)
            {
                mg.Message(e.Message, true);
            }
        }

        /// <summary>
        /// Reads the ASCII .dat. Each row holds a sample number, a time, then one column per analog
        /// channel and one per digital channel. A row with fewer than 2 + channel-count cells is
        /// skipped, and a row whose time cell is empty ends reading.
        /// </summary>
        public static void LoadAllSamples(
            string dataFileName,
            ComtradeMap map,
            ComtradeConfig config,
            List<WaveformSample>[] voltageData,
            List<WaveformSample>[] currentData,
            List<WaveformSample>[] digitalData)
        {
            string[] lines = File.ReadAllLines(dataFileName);
            int nRows = lines.Length;
            int analogCount = config.AnalogChannels.Count;
            int digitalCount = config.DigitalChannels.Count;
            int totalChannels = analogCount + digitalCount;

            double time = 0.0;
            double prevTime = 0.0;
            double deltaTime = 0.0;
            for (int row = 0; row < nRows; ++row)
            {
                string[] cells = lines[row].Split(',').Select(t => t.Trim()).ToArray();
                if (cells.Length >= (2 + totalChannels))
                {
                    int cellIndex = 1;                              // LINE/SAMPLE NUMBER (IGNORED)
                    if (cells[cellIndex].Trim() == "")
                    {
                        break;
                    }

                    time = double.Parse(cells[cellIndex++], CultureInfo.InvariantCulture);        // TIME
                    // A zero or negative time is extrapolated from the last step, so times 0, 500,
                    // 1000, 0 become 0, 500, 1000, 1500.
                    if (time <= 0d)
                    {
                        time = prevTime + deltaTime;
                        prevTime = time;
                    }
                    else
                    {
                        deltaTime = time - prevTime;
                        prevTime = time;
                    }
                    // Example: 2500 with multiplier 1 gives 0.0025 s.
                    double Time_mult = time / 1000.0 / 1000.0 * config.TimeMultiplier;          // CONVERT TO SECONDS

                    // Map slot i fills list i. The mapped index n selects column cellIndex + n,
                    // which is column 2 + n for analog channel n.
                    for (int i = 0; i < 4; i++)
                    {
                        int index;
                        double value = 0.0;
                        index = map.m_Channels[i].m_Vindex;
                        if (index >= 0)
                        {
                            value = double.Parse(cells[cellIndex + index], CultureInfo.InvariantCulture);
                            // Analog readings become A * raw + B; the digital readings below are
                            // stored unscaled.
                            value = config.AnalogChannels[index].Scale(value);
                            voltageData[i].Add(new WaveformSample(Time_mult, value));
                        }

                        index = map.m_Channels[i].m_Iindex;
                        if ((index) >= 0)
                        {
                            value = double.Parse(cells[cellIndex + index], CultureInfo.InvariantCulture);
                            value = config.AnalogChannels[index].Scale(value);
                            currentData[i].Add(new WaveformSample(Time_mult, value));
                        }

                        // Digital columns follow all analog ones, so digital channel b is column 2
                        // + analogCount + b. Only slots 0 and 1 load digitals, and an m_Bindex
                        // below zero means the slot has none.
                        index = map.m_Channels[i].m_Bindex + analogCount;
                        if ((i < 2) && (index >= 0) && (map.m_Channels[i].m_Bindex >= 0))       //PROCESS ONLY FIRST TWO
                        {
                            value = double.Parse(cells[cellIndex + index], CultureInfo.InvariantCulture);
                            digitalData[i].Add(new WaveformSample(Time_mult, value));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reads the binary .dat record by record, little-endian as BinaryReader reads it. Each
        /// record holds a 32-bit sample number, a 32-bit timestamp, one 16-bit integer per analog
        /// channel, then ceil(digitalCount / 16) 16-bit words of digital bits. Example: 20 digital
        /// channels need two words, of which only the first 20 bits are used.
        /// </summary>
        public static void LoadAllSamplesBinary(string datFilePath, ComtradeMap map, ComtradeConfig config,
            List<WaveformSample>[] voltageData, List<WaveformSample>[] currentData, List<WaveformSample>[] digitalData)
        {
            int analogCount = config.AnalogChannels.Count;
            int digitalCount = config.DigitalChannels.Count;
            int totalChannels = analogCount + digitalCount;
            int lastIndex = 0;

            using (FileStream fs = new FileStream(datFilePath, FileMode.Open, FileAccess.Read))
            using (BinaryReader br = new BinaryReader(fs))
            {
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    try
                    {
                        int index = br.ReadInt32();
                        int timestamp = br.ReadInt32();

                        // Starting from 0, each sample number must be one or two above the
                        // previous one, so the first must be 1 or 2. Any other value stops loading
                        // and keeps the samples read so far.
                        if (index != (lastIndex + 1) && index != (lastIndex + 2))
                        {
                            mg.Message("Invalid sample Index", false);
                            return;
                        }

                        lastIndex = index;

                        double timestampSeconds = timestamp / 1000.0 / 1000.0 * config.TimeMultiplier;
                        // A negative timestamp is replaced by a time computed from the configured
                        // sample rates at zero-based position index - 1.
                        if (timestamp < 0)
                        {
                            timestampSeconds = config.GetTime(index - 1);     // sample numbers start at 1
                        }

                        double[] samples = new double[totalChannels];

                        for (int a = 0; a < analogCount; a++)
                        {
                            short raw = br.ReadInt16();
                            if ((4 == a) && (timestampSeconds > 1.2))
                            {
                                System.Console.WriteLine($"Analog raw[{a}]: {raw}");
                            }
                            ComtradeChannelConfig ch = config.AnalogChannels[a];
                            // Raw 16-bit values are scaled with the channel's A and B; A 0.5 and B
                            // 1 turn 100 into 51.
                            samples[a] = ch.Scale(raw);
                        }

                        int digiWordsToRead = (int)Math.Ceiling((double)digitalCount / 16);
                        List<bool> digiWord = new List<bool>();
                        for (int i = 0; i < digiWordsToRead; i++)
                        {
                            ushort value = br.ReadUInt16();
                            for (int bit = 0; bit < 16; bit++)
                            {
                                // Bits are unpacked least significant first. Bit 0 of the first
                                // word is digital channel 0, and bit 0 of the second word is
                                // channel 16.
                                digiWord.Add(((value >> bit) & 1) == 1);
                            }
                        }
                        for (int d = 0; d < digitalCount; d++)
                        {
                            samples[analogCount + d] = digiWord[d] ? 1 : 0;
                        }

                        // Map entry n feeds list n, so each output array needs at least as many
                        // lists as there are map entries. Voltage and current indices address
                        // analog positions in samples, while digital indices read digiWord
                        // directly.
                        int destinationChannel = 0;
                        foreach (var chan in map.m_Channels)
                        {
                            int selectedIndex = chan.m_Vindex;
                            if (selectedIndex >= 0)
                            {
                                voltageData[destinationChannel].Add(new WaveformSample(timestampSeconds, samples[selectedIndex]));
                            }
                            selectedIndex = chan.m_Iindex;
                            if (selectedIndex >= 0)
                            {
                                currentData[destinationChannel].Add(new WaveformSample(timestampSeconds, samples[selectedIndex]));
                            }
                            selectedIndex = chan.m_Bindex;
                            if (destinationChannel < 2)
                            {
                                if ((selectedIndex >= 0) && (chan.m_Bindex >= 0))
                                {
                                    digitalData[destinationChannel].Add(new WaveformSample(timestampSeconds, digiWord[selectedIndex] ? 1.0 : 0.0));
                                }
                            }
                            destinationChannel++;
                        }
                    }
                    catch (EndOfStreamException)
                    {
                        // Samples are added only after a whole record has been read, so a record
                        // cut short at the end of the file contributes nothing.
                        break; // Reached end of file
                    }
                }
            }
        }

    }   // class Comtrade

    /// <summary>
    /// One digital channel definition from the .cfg; ReadCOMTRADE passes only its Name on, as a
    /// label for the map window.
    /// </summary>
    public class ComtradeDigitalChannelConfig
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Phase { get; set; }
        public string Ccbm { get; set; }
        public int InitialState { get; set; }
    }

    /// <summary>
    /// Holds what ReadCOMTRADE parses from a .cfg and the loaders need: channel scales and counts,
    /// time multiplier, file type and sample-rate segments.
    /// </summary>
    public class ComtradeConfig
    {
        public string StationName { get; set; }
        public string DeviceId { get; set; }
        public List<ComtradeChannelConfig> AnalogChannels { get; set; } = new List<ComtradeChannelConfig>();
        public List<ComtradeDigitalChannelConfig> DigitalChannels { get; set; } = new List<ComtradeDigitalChannelConfig>();
        /// <summary>
        /// Default value, replaced by the frequency read from the .cfg.
        /// </summary>
        public double Frequency = 60.0;
        public int TotalAnalogChannels => AnalogChannels.Count;
        public double TimeMultiplier = 1.0;

        public bool bIsBinary = false;
        public List<SampleRates> sampleRates = new List<SampleRates>();

        /// <summary>
        /// Returns the time in seconds of zero-based sample ndx by walking the rate segments. Each
        /// full segment adds count / rate, and the segment containing ndx adds only its part.
        /// Example: segments (1000 per second, 100 samples) and (500, 50) give ndx 120 = 0.1 + 20 /
        /// 500 = 0.14 s. An index past every segment yields the total duration, and an empty list
        /// yields 0.
        /// </summary>
        public double GetTime(int ndx)
        {
            double time = 0.0;
            int cumulative = 0;

            foreach (var rate in sampleRates)
            {
                if ((cumulative + rate.m_NumPoints) > ndx)
                {
                    time += (ndx - cumulative) * (1.0 / rate.m_Rate);
                    break;
                }

                time += rate.m_NumPoints * (1.0 / rate.m_Rate);
                cumulative += rate.m_NumPoints;
            }

            return time;
        }

    }   //class ComtradeConfig

    /// <summary>
    /// One analog channel definition. ReadCOMTRADE fills Index through Max plus bPrimary, and Units
    /// steers the automatic voltage/current mapping.
    /// </summary>
    public class ComtradeChannelConfig
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public string Phase { get; set; }
        public string Ccbm { get; set; }
        public int UnitsMultiplier { get; set; }
        public int Polarity { get; set; }
        public double A { get; set; }
        public double B { get; set; }
        public double Primary { get; set; }
        public double Secondary { get; set; }
        public double Skew = 0.0;
        public double Min = 0.0;
        public double Max = 0.0;
        public double Scale(double rawValue)
        {
            return this.A * rawValue + this.B;
        }
        public string Units { get; set; }
        public bool bPrimary = false;
    }

    /// <summary>
    /// One sample-rate segment: m_Rate samples per second for the m_NumPoints samples that follow
    /// earlier segments, as GetTime uses it.
    /// </summary>
    public class SampleRates
    {
        public double m_Rate;
        public int m_NumPoints;
    }
}
