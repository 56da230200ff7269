/*
 * Tests turning .vb curve sources into encrypted .crv files, and building the molded-case pick
 * list from a JSON catalog, each in its own temporary folder under m_Root.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PelneRix.Tests
{
    // The CurveFileList(root) constructor and the Create...JSON calls name MessageBox, which Mono lacks.
    public class CurveFileListTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets a fresh Guid folder.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "PelneRix.Tests", Guid.NewGuid().ToString());

        [Fact]
        public void EncryptDirectoryWritesCrvFilesThatReadSrcLinesDecrypts()
        {
            string vb = Path.Combine(m_Root, "src", "Acme", "trip.vb");
            Directory.CreateDirectory(Path.GetDirectoryName(vb));
            File.WriteAllText(vb, "Type = \"SolidState\"\np.Manufacturer = \"Acme\"\np.Model = \"A1,A2\"");

            CurveFileList.EncryptDirectory(Path.Combine(m_Root, "src"), Path.Combine(m_Root, "out"));

            // The output keeps the source's subfolder and swaps the extension; the plain text must
            // not show through, yet decrypting gives back the exact lines.
            string crv = Path.Combine(m_Root, "out", "Acme", "trip.crv");
            Assert.DoesNotContain("Acme", File.ReadAllText(crv));
            Assert.Equal(File.ReadAllLines(vb), CurveFileList.ReadSrcLines(crv));
        }

        [Fact]
        public void InitForMoldedCaseListsARowPerModel()
        {
            Directory.CreateDirectory(m_Root);
            File.WriteAllText(Path.Combine(m_Root, "CurveCatalog_MoldedCase.json"), @"[
  { ""m_Type"": ""MoldedCase"", ""m_FilePath"": ""acme.crv"", ""m_bFound"": true, ""m_Mfg"": ""Acme"",
    ""m_Family"": ""Series A"", ""m_ModelList"": [ ""A100"", ""A200"" ], ""m_CurveName"": ""Thermal"" },
  null,
  { ""m_Type"": ""MoldedCase"", ""m_FilePath"": ""bolt.vb"", ""m_Mfg"": ""Bolt"", ""m_MfgList"": [ ""Bolt"" ],
    ""m_Family"": ""B"", ""m_ModelList"": [ ""B9"" ], ""m_CurveName"": ""Magnetic"" }
]");
            var list = new CurveFileList();

            list.InitForMoldedCase(m_Root);

            // The null catalog entry is skipped, and m_bFound comes out false even for the entry
            // that says true.
            Assert.Equal(2, list.m_Files.Count);
            Assert.All(list.m_Files, f => Assert.False(f.m_bFound));
            // One row per model, with m_Ndx counting across all rows; the first file's rows are
            // Maroon and the second's Blue.
            Assert.Equal(new[] { "Acme|A100|Thermal|Maroon|0", "Acme|A200|Thermal|Maroon|1", "Bolt|B9|Magnetic|Blue|2" },
                list.m_PickList.Select(r => $"{r.m_Col1}|{r.m_Col2}|{r.m_Col3}|{r.m_FgColor}|{r.m_Ndx}"));
            Assert.Same(list.m_Files[1], list.m_PickList[2].m_Obj);
        }
    }
}
