using System.IO;
using System.Linq;

namespace PelneRix.CustomFileExplorer
{
    /// <summary> What the csv preview needs to know of a text file. </summary>
    public class LocalTextFileInfo
    {
        public FileInfo FileInformation { get; }
        public string Header { get; }
        public char SepIs { get; }
        /// <summary> 1 when the first line is a header, 0 when it is already data. </summary>
        public int HeaderCount { get; }
        public int NumberOfLines { get; }

        public LocalTextFileInfo(FileInfo fileInfo)
        {
            FileInformation = fileInfo;
            Header = File.ReadLines(fileInfo.FullName).FirstOrDefault();
            NumberOfLines = File.ReadLines(fileInfo.FullName).Count();
            if (Header != null)
            {
                SepIs = Header.Contains('\t') ? '\t' : Header.Contains(';') ? ';' : ',';
                HeaderCount = Header.Split(SepIs).Any(field => doubleP.TryParse(field, out _)) ? 0 : 1;
            }
        }
    }
}
