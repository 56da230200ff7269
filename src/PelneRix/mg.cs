using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelneRix
{
    /// <summary>
    /// Helpers that the whole library shares. No WPF type in its fields: the parsing helpers
    /// must also run where WPF can't be loaded.
    /// </summary>
    public static class mg
    {
        #region Resources

        public static ResourceManager resourceManager = PelneRix.Properties.Resources.ResourceManager;

        #endregion

        #region Parsing

        /// <summary> The number left once what can't be part of one is stripped ("12.5 kV" gives 12.5), 0 when none is left. </summary>
        public static double DoubleTryParseStrip(string str)
        {
            double dValue;
            doubleP.TryParse(Regex.Replace(str ?? "", @"[^0-9.+\-]", ""), out dValue);
            return dValue;
        }

        public static int IntTryParseStrip(string str)
        {
            return (int)DoubleTryParseStrip(str);
        }

        /// <summary> The text between the first pair of double quotes, "" when there is none. </summary>
        public static string ParseQuotedString(string str)
        {
            string[] parts = str.Split('"');
            return parts.Length > 2 ? parts[1] : "";
        }

        #endregion

        #region Files

        /// <summary> Creates the folders that the file path needs. </summary>
        public static void CreateDirectories(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
        }

        #endregion

        #region UI

        public static void Message(string text, bool bError)
        {
            MessageBox.Show(text, "PelneRix", MessageBoxButton.OK, bError ? MessageBoxImage.Error : MessageBoxImage.Information);
        }

        public static Visibility GetVis(bool bVisible)
        {
            return bVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public static Window GetActiveWindow()
        {
            return Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
        }

        public static void SetRtf(RichTextBox box, string rtf)
        {
            TextRange range = new TextRange(box.Document.ContentStart, box.Document.ContentEnd);
            range.Load(new MemoryStream(Encoding.UTF8.GetBytes(rtf)), DataFormats.Rtf);
        }

        #endregion
    }
}
