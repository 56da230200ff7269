/*
 * Shows help in a window owned by the window mg reports as active, using either a plain text view
 * or, when RTF is passed, a rich text view on an azure background.
 */
using System.Windows;

namespace PelneRix
{
    /// <summary>
    /// Interaction logic for Helpwindow.xaml
    /// </summary>
    public partial class HelpWindow : Window
    {
        public string HelpText { get; set; }

        public HelpWindow(string Rtf=null)
        {
            InitializeComponent();
            DataContext = this;
            Owner = mg.GetActiveWindow();

            // A null Rtf shows only the plain view; any other string, even an empty one, switches
            // to the rich view.
            if (Rtf==null) {
                RegularText.Visibility = System.Windows.Visibility.Visible;
                RichText.Visibility = System.Windows.Visibility.Collapsed;
            } else {
                RegularText.Visibility = System.Windows.Visibility.Collapsed;
                RichText.Visibility = System.Windows.Visibility.Visible;

                mg.SetRtf(RichText,Rtf);
                RichText.Background=System.Windows.Media.Brushes.Azure;

            }

        }
        void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
