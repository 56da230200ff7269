/*
 * Keeps a catalog of curve files in a JSON file under a root folder and flattens it into picker
 * rows in m_PickList. The root-directory constructor reads CurveCatalog.json, drops null entries,
 * scans for .vb and .crv files, re-reads headers only for new or changed files, removes entries
 * not found on disk, rewrites the JSON if anything changed, and builds rows with Expand. The
 * molded-case and recloser methods use their own catalog files, skip the scan and build rows with
 * ExpandForMoldedCase. .crv files hold encrypted text: Epoch writes them and Pulsar reads them
 * back through EncodingUtility, with a key made from a fixed prefix plus two characters stored in
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using System.Xml.Linq;
using PelneRix.Utility;

namespace PelneRix
{
    //
    // This class contains the entire curve file list.
    //
    public class CurveFileList
    {
        /// <summary>
        /// Set whenever an entry is added, re-parsed or removed; the root-directory constructor
        /// rewrites the JSON only when it is true.
        /// </summary>
        protected bool m_bChanged;
        public  List<CurveFileInfo> m_Files = new List<CurveFileInfo>();
        public  List<ThreeColumnPickerRecord> m_PickList = new List<ThreeColumnPickerRecord>();
        /// <summary>
        /// Every Init, Create and constructor path sets this before ReadFromJsonFile or
        /// WriteToJsonFile runs, since both use it as the catalog path.
        /// </summary>
        protected string m_JsonFileCatalogName = "";
        public CurveFileList()
        {

        }
        
        public void InitForMoldedCase(string rootDirectory)
        {
            m_JsonFileCatalogName = Path.Combine(rootDirectory, "CurveCatalog_MoldedCase.json");
            ReadFromJsonFile();

            // ReadFromJsonFile assigns the deserialized list, which is null when the file holds
            // JSON null, hence the check.
            if (m_Files == null)
            {
                m_Files = new List<CurveFileInfo>();
            }
            else
            {
                m_Files.RemoveAll(f => f == null); // Removes any null entries
            }
            ExpandForMoldedCase();
        }
        public void CreateMoldedCaseJSON(string rootDirectory, List<CurveFileInfo> ProvidedList)
        {
            m_JsonFileCatalogName = Path.Combine(rootDirectory, "CurveCatalog_MoldedCase.json");
            // m_Files now refers to the caller's list itself, so later changes on either side are
            // shared.
            m_Files = ProvidedList;
            WriteToJsonAndExpandMoldedCase();
        }

        public void WriteToJsonAndExpandMoldedCase()
        {
            WriteToJsonFile();
            ExpandForMoldedCase();
        }
		#region Recloser
		public void InitForRecloser(string rootDirectory)
        {
            m_JsonFileCatalogName = Path.Combine(rootDirectory, "CurveCatalog_Recloser.json");
            ReadFromJsonFile();

            if (m_Files == null)
            {
                m_Files = new List<CurveFileInfo>();
            }
            else
            {
                m_Files.RemoveAll(f => f == null); 
            }
            // The recloser catalog uses the molded-case row layout as well.
            ExpandForMoldedCase();
        }

        public void CreateRecloserJSON(string rootDirectory, List<CurveFileInfo> ProvidedList)
        {
            m_JsonFileCatalogName = Path.Combine(rootDirectory, "CurveCatalog_Recloser.json");
            // The catalog is created only when missing; with an existing file this call leaves
            // m_Files and m_PickList untouched.
            if (!File.Exists(m_JsonFileCatalogName))
            {
                m_Files = ProvidedList;
                WriteToJsonAndExpandMoldedCase();
            }
        }

        public bool CheckFileExistence()
        {
            // With the default empty path File.Exists returns false, so this is meaningful only
            // after a catalog path was set.
            return (File.Exists(m_JsonFileCatalogName));
        }

		#endregion
        public CurveFileList(string rootDirectory)
        {
            m_JsonFileCatalogName = Path.Combine(rootDirectory, "CurveCatalog.json");
            ReadFromJsonFile();

            if (m_Files == null)
            {
                m_Files = new List<CurveFileInfo>();
            }
            else
            {
                m_Files.RemoveAll(f => f == null); // Removes any null entries
            }
            // Order matters: the scan sets m_bFound on every entry whose file it sees, and
            // RemoveNotFoundFiles then drops every unmarked one; m_bFound is not serialized, so
            // loaded entries start false.
            LoadVBFilesFromRootDirectory(rootDirectory);
            RemoveNotFoundFiles();

            if (m_bChanged)
            {
                WriteToJsonFile();
            }
            Expand();
        }

        protected void RemoveNotFoundFiles()
        {
            // ToList copies the matches first, so removing from m_Files does not disturb the
            // enumeration.
            foreach (CurveFileInfo c in m_Files.Where(obj => !obj.m_bFound).ToList())
            {
                m_Files.Remove(c);
                m_bChanged = true;
            }
        }

        protected void LoadVBFilesFromRootDirectory(string rootDirectory)
        {
            try
            {
                string extension = ".vb";
                // If listing the root throws, the outer catch ends the scan with no entry marked,
                // and RemoveNotFoundFiles then removes every entry.
                List<string> files = Directory.GetFiles(rootDirectory, "*" + extension, SearchOption.AllDirectories).ToList();
                
                extension = ".crv";
                files.AddRange(Directory.GetFiles(rootDirectory, "*" + extension, SearchOption.AllDirectories).ToList());
                foreach (string file in files)
                {
                    DateTime fileModTime = File.GetLastWriteTime(file);
                    
                    // Entries are matched to files by exact path string.
                    CurveFileInfo cInfo = m_Files.FirstOrDefault(f => f.m_FilePath == file);
                       
                    if (cInfo == null)
                    {
                        // A new file is added only if its header parses; on failure a message is
                        // shown and the entry is dropped.
                        cInfo = new CurveFileInfo {m_Type= "SolidState", m_FilePath = file, m_LastModTime = fileModTime};
                        try
                        {
                            UpdateFileInfo(cInfo);
                            m_Files.Add(cInfo);
                        }
                        catch
                        {
                                MessageBox.Show(PelneRix.Properties.Resources.FailedToLaodCrvFile + "'" + file);
                        }
                    }
                    else
                    {
                        // An existing entry is re-parsed only when its write time differs from the
                        // stored one; a failed re-parse skips the m_bFound mark, so the entry is
                        // removed afterwards.
                        if (cInfo.m_LastModTime != fileModTime)
                        {
                            cInfo.m_LastModTime = fileModTime;
                            try
                            {
                                UpdateFileInfo(cInfo);
                            }
                            catch
                            {
                                MessageBox.Show(PelneRix.Properties.Resources.FailedToLaodCrvFile + "'" + file);
                                continue;
                            }
                        }
                    }
                    cInfo.m_bFound = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }

        protected string ParseStringValue(string Tag, List<string> SrcLines)
        {
            string Result = "";
            // Matching uses Contains, so any line holding the tag followed by " =" qualifies and
            // the first match wins; with no match the result is an empty string.
            string L = SrcLines.FirstOrDefault(line => line.Contains(Tag + " ="));

            if (L != null)
            {
                Result = mg.ParseQuotedString(L);
            }
            return Result;
        }


        /// <summary>
        /// Emits one row per manufacturer and model pair; for example m_MfgList {A, B} and
        /// m_ModelList {X, Y, Z} give six rows, with m_Ndx counting on across all files. Rows are
        /// Blue, or Maroon when the path contains ".crv". m_Combined uses the full m_Mfg, not the
        /// single MfgName.
        /// </summary>
        protected void Expand()
        {
            m_PickList.Clear();
            int Ndx = 0;
            foreach (CurveFileInfo C in m_Files)
            {
                if (C.m_MfgList == null)
                {
                    // The fallback list is stored on the entry, so it persists on the next catalog
                    // write.
                    C.m_MfgList = new List<string> { C.m_Mfg };
                }
                foreach (string MfgName in C.m_MfgList)
                {
                    string fgColor = "Blue";
                    if (C.m_FilePath.ToLower().Contains(".crv"))
                    {
                        fgColor = "Maroon";
                    }
                    foreach (string m in C.m_ModelList)
                    {
                        ThreeColumnPickerRecord R = new ThreeColumnPickerRecord();
                        R.m_Obj = C;
                        R.m_Col1 = MfgName;
                        R.m_Col2 = C.m_Family;
                        R.m_Col3 = m;
                        R.m_Extra = C.m_Type;
                        R.m_FgColor = fgColor;
                        R.m_Combined = (C.m_Mfg + C.m_Family + m).ToLower();
                        R.m_Ndx = Ndx++;
                        m_PickList.Add(R);
                    }
                }
            }
        }
        /// <summary>
        /// Same pairing as Expand, but the columns are manufacturer, model and curve name; m_Family
        /// appears only in m_Combined.
        /// </summary>
        protected void ExpandForMoldedCase()
        {
            m_PickList.Clear();
            int Ndx = 0;
            foreach (CurveFileInfo C in m_Files)
            {
                if (C.m_MfgList == null)
                {
                    C.m_MfgList = new List<string> { C.m_Mfg }; 
                }
                foreach (string MfgName in C.m_MfgList)
                {
                    string fgColor = "Blue";
                    if (C.m_FilePath.ToLower().Contains(".crv"))
                    {
                        fgColor = "Maroon";
                    }
                    foreach (string m in C.m_ModelList)
                    {
                        ThreeColumnPickerRecord R = new ThreeColumnPickerRecord();
                        R.m_Obj = C;
                        R.m_Col1 = MfgName;
                        R.m_Col2 = m;
                        R.m_Col3 = C.m_CurveName;
                        R.m_Extra = C.m_Type;
                        R.m_FgColor = fgColor;
                        R.m_Combined = (C.m_Mfg + C.m_Family + m + C.m_CurveName).ToLower();
                        R.m_Ndx = Ndx++;
                        m_PickList.Add(R);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively copies every .vb file under SrcDir into DestDir at the same relative path as
        /// an encrypted .crv file. Trailing separators are added so that removing SrcDir from each
        /// path leaves a clean relative part. The first exception ends the whole run silently.
        /// </summary>
        public static void EncryptDirectory(string SrcDir, string DestDir)
        {
            if (DestDir.Last() != Path.DirectorySeparatorChar)
                DestDir += Path.DirectorySeparatorChar;
            if (SrcDir.Last() != Path.DirectorySeparatorChar)
                SrcDir += Path.DirectorySeparatorChar;
            string extension = ".vb";
            try
            {
                List<string> files = Directory.GetFiles(SrcDir, "*" + extension, SearchOption.AllDirectories).ToList();
                foreach (string file in files)
                {
                    string destFilePath = DestDir + file.Replace(SrcDir, "");
                    destFilePath = destFilePath.Replace(".vb", ".crv");
                    mg.CreateDirectories(destFilePath);
                    Epoch(File.ReadAllText(file), destFilePath, "SR51A");
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Appends two random characters from 'a' to 't' to the key (Next excludes 117) and writes
        /// them shifted up by 5 as a two-character header before the ciphertext; for example 100
        /// ('d') is written as 'i'. Pulsar subtracts 5 to rebuild the same key.
        /// </summary>
        public static void Epoch(string str, string loc, string p)
        {
            Random random = new Random();
            int random1 = random.Next(97, 117);
            int random2 = random.Next(97, 117);
            p += ((char)random1).ToString();
            p += ((char)random2).ToString();
            random1 += 5;
            random2 += 5;
            string t = ((char)random1).ToString() + ((char)random2).ToString();
            string f= EncodingUtility.EncryptString(str, p);
            try
            {
                mg.CreateDirectories(loc);
                File.WriteAllText(loc, t + f);
            }
            catch { }
        }

        public static List<string> ReadSrcLines(string path)
        {
            List<string> SrcLines = null;
            // The choice rests on ".crv" appearing anywhere in the path. Decrypted text is split
            // on '\n' alone, so lines can keep a trailing '\r', while plain files go through
            // ReadAllLines.
            if (path.Contains(".crv"))
            {
                string pulsar = Pulsar(File.ReadAllText(path), "SR51A");
                SrcLines = pulsar.Split('\n').ToList();
            }
            else
            {
                SrcLines = File.ReadAllLines(path).ToList();
            }
            return SrcLines;
        }

        /// <summary>
        /// Fills type, manufacturer, family and model lists from the file's header lines. Type
        /// defaults to "SolidState" when blank. Splits on commas do not trim, so "A, B" yields "A"
        /// and " B", and an empty model value yields a list with one empty string.
        /// </summary>
        protected void UpdateFileInfo(CurveFileInfo cInfo)
        {
            List<string> SrcLines = ReadSrcLines(cInfo.m_FilePath);
            cInfo.m_Type = ParseStringValue("Type",SrcLines);
            if (string.IsNullOrWhiteSpace(cInfo.m_Type))
            {
                cInfo.m_Type = "SolidState";
            }
            cInfo.m_Mfg = ParseStringValue("p.Manufacturer", SrcLines);
            cInfo.m_Family = ParseStringValue("p.Family", SrcLines);

            cInfo.m_ModelList = ParseStringValue("p.Model", SrcLines).Split(',').ToList();
            cInfo.m_MfgList = cInfo.m_Mfg.Split(',').ToList();
            m_bChanged = true;

        }

        private void WriteToJsonFile()
        {
            string jsonString = JsonConvert.SerializeObject(m_Files, Formatting.Indented);
            try
            {
                File.WriteAllText(m_JsonFileCatalogName, jsonString);
            }
            catch (Exception) 
            {
                // A failed write only shows a message; m_bChanged is left as it was.
                MessageBox.Show("Your installation may be invalid. Try installing the app again before retrying.");
            }
        }

        private void ReadFromJsonFile()
        {
            // This empties whatever list m_Files refers to, which after CreateMoldedCaseJSON is
            // the caller's list; when no catalog file exists, m_Files stays that emptied list.
            m_Files.Clear();
            if (File.Exists(m_JsonFileCatalogName))
            {
                string json = File.ReadAllText(m_JsonFileCatalogName);
                m_Files = JsonConvert.DeserializeObject<List<CurveFileInfo>>(json);
            }
        }

        public static string Pulsar(string str, string p)
        {
            // Reverses Epoch's header: the first two characters minus 5 give the key suffix and
            // the rest is ciphertext, so the input needs at least two characters.
            char ch = (char)(str[0] - 5);
            char ch2 = (char)(str[1] - 5);
            p += ch.ToString();
            string toDecrypt = str.Substring(2);
            p += ch2.ToString();
            string f = EncodingUtility.DecryptString(toDecrypt, p);
            return f;
        }
    }

    //
    // One curve file of the catalog, as CurveCatalog.json keeps it.
    //
    public class CurveFileInfo
    {
        public string m_Type;
        public string m_FilePath;
        public DateTime m_LastModTime;
        [JsonIgnore]
        public bool m_bFound;           // found by this scan
        public string m_Mfg;
        public List<string> m_MfgList;
        public string m_Family;
        public List<string> m_ModelList;
        public string m_CurveName;
    }

    /// <summary>
    /// Holds trip-setting values. SetSettings assigns every field except LtSlope, and I2TOpt goes
    /// into both I2T and GndI2T.
    /// </summary>
    public class PowerDBCurveInfo
    {
        public double LT_PU = 1.0;
        public double ST_PU = 1.0;
        public double INST_PU = 1.0;
        public int I2T=0;
        public int GndI2T=0;
        public double SensorRating = 1.0;
        public double GroundSensorRating = 1.0;
        public double PlugRating = 1.0;
        public double FrameSize = 1.0;
        public string LTBand = "";
        public string STBand = "";
        public string INSTBand = "";
        public string GND_PU = "";
        public string GNDBand = "";
        public double LtSlope = -2.0;
        public PowerDBCurveInfo() { }
        public PowerDBCurveInfo(double LT_PU, string LTBand, double ST_PU, string STBand, double INST_PU, string INSTBand, string GND_PU, string GNDBand,double SensorRating, double GroundSensorRating, double dPlugRating,double dFrameSize, int I2TOpt)
        {
            SetSettings(LT_PU, LTBand, ST_PU, STBand, INST_PU, INSTBand, GND_PU, GNDBand, SensorRating,GroundSensorRating, dPlugRating, dFrameSize, I2TOpt);
        }
        public void SetSettings(double LT_PU, string LTBand , double ST_PU, string STBand, double INST_PU, string INSTBand, string GND_PU, string GNDBand, double SensorRating, double  GroundSensorRating, double dPlugRating, double dFrameSize, int I2TOpt)
        {
            this.LT_PU = LT_PU;
            this.ST_PU = ST_PU;
            this.INST_PU = INST_PU;
            this.GND_PU = GND_PU;
            this.LTBand = LTBand;
            this.STBand = STBand;
            this.INSTBand = INSTBand;
            this.GNDBand = GNDBand;
            this.I2T = I2TOpt;
            GndI2T = I2TOpt;
            this.SensorRating = SensorRating;
            this.GroundSensorRating = GroundSensorRating;
            this.PlugRating = dPlugRating;
            this.FrameSize = dFrameSize;
        }

        /// <summary>
        /// The clone is built through SetSettings, so its GndI2T takes this object's I2T value and
        /// its LtSlope stays at the default -2.0.
        /// </summary>
        public PowerDBCurveInfo GetClone()
        {
            PowerDBCurveInfo Clone = new PowerDBCurveInfo();
            Clone.SetSettings(LT_PU, LTBand, ST_PU, STBand, INST_PU, INSTBand, GND_PU, GNDBand, SensorRating, GroundSensorRating, PlugRating, FrameSize, I2T);
            return Clone;
        }
    }
}
