using System.IO;

namespace PelneRix.CustomFileExplorer
{
    /// <summary> A folder that FileExplorer shows as a tab. </summary>
    public class FolderInformation
    {
        public string TranslatedName { get; set; }
        public DirectoryInfo DirectoryInformation { get; set; }
    }
}
