using System.Windows;

namespace PelneRix.CustomFileExplorer
{
    /// <summary>
    /// A message with a button for each non-empty text. IsYes is true when the first button was clicked.
    /// </summary>
    public partial class YesAnNoDialogue : Window
    {
        public bool IsYes { get; private set; }

        /// <param name="information">an information box rather than a question</param>
        /// <param name="closedByCode">a notice that the code closes: the user can't close it</param>
        public YesAnNoDialogue(Window owner, string message, string yesText, string noText, bool information = false, bool closedByCode = false)
        {
            InitializeComponent();
            Owner = owner;
            Title = information ? "Information" : "Question";
            MessageText.Text = message;
            YesButton.Content = yesText;
            NoButton.Content = noText;
            YesButton.Visibility = string.IsNullOrEmpty(yesText) ? Visibility.Collapsed : Visibility.Visible;
            NoButton.Visibility = string.IsNullOrEmpty(noText) ? Visibility.Collapsed : Visibility.Visible;
            if (closedByCode)
            {
                WindowStyle = WindowStyle.None;
            }
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            IsYes = true;
            Close();
        }
    }
}
