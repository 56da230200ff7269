using System.Collections.Generic;
using System.Windows;

namespace PelneRix.CustomFileExplorer
{
    /// <summary>
    /// A message with a text box to type in, or a list of options to choose from.
    /// OK sets OkClicked and TheTextBoxResult: the text typed, or the option chosen.
    /// </summary>
    public partial class EntryBoxAndListOptions : Window
    {
        public bool OkClicked { get; private set; }
        public string TheTextBoxResult { get; private set; }

        public EntryBoxAndListOptions(bool showEntryBox, string message, string text, bool showOptions, List<string> options, string selected)
        {
            InitializeComponent();
            Owner = mg.GetActiveWindow();
            MessageText.Text = message;
            EntryBox.Text = text;
            EntryBox.Visibility = showEntryBox ? Visibility.Visible : Visibility.Collapsed;
            OptionList.ItemsSource = options;
            OptionList.SelectedItem = selected;
            OptionList.Visibility = showOptions ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            OkClicked = true;
            TheTextBoxResult = EntryBox.Visibility == Visibility.Visible ? EntryBox.Text : OptionList.SelectedItem as string;
            Close();
        }
    }
}
