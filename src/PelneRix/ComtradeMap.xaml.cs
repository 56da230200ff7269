using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelneRix
{
    /// <summary>
    /// Interaction logic for ComtradeMap.xaml
    /// </summary>
    public partial class ComtradeMap : Window
    {
        public List<ComtradeMapRecord> m_Channels { get; set; } = new List<ComtradeMapRecord>();
        public List<string> m_SrcChannelLbls;
        public List<string> m_SrcDigitalLbls;

        /// <summary>
        /// The four channel records are created before the window is built and bound, so the grid
        /// finds them on load.
        /// </summary>
        public ComtradeMap()
        {
            int indx = 0;
            m_Channels.Add(new ComtradeMapRecord(this, indx++));
            m_Channels.Add(new ComtradeMapRecord(this, indx++));
            m_Channels.Add(new ComtradeMapRecord(this, indx++));
            m_Channels.Add(new ComtradeMapRecord(this, indx++));
            InitializeComponent();
            // The XAML binds to this window's own members, such as m_Channels.
            this.DataContext = this;
        }

        private void VmapButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            var ch = btn.DataContext as ComtradeMapRecord;
            int index = SelectChannel();
            ch.m_Vindex = index;
            // Clearing and restoring DataContext forces the button's bindings to re-read the
            // record. Assigning the same object again would not.
            btn.DataContext = null;
            btn.DataContext = ch;
        }

        private void ImapButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            var ch = btn.DataContext as ComtradeMapRecord;
            int index = SelectChannel();
            ch.m_Iindex = index;
            btn.DataContext = null;
            btn.DataContext = ch;
        }

        private void BmapButton_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            var ch = btn.DataContext as ComtradeMapRecord;
            int index = SelectDigitalChannel();
            ch.m_Bindex = index;
            btn.DataContext = null;
            btn.DataContext = ch;
        }

        /// <summary>
        /// Returns -1 when the picker closes without a selection, and that -1 is stored as the
        /// channel index. m_SrcChannelLbls must be set before a map button is clicked.
        /// </summary>
        private int SelectChannel()
        {
            Picker pk = new Picker(m_SrcChannelLbls, 200.0);
            bool? isSelected = pk.ShowDialog();
            if(isSelected == true)
                return pk.RetValInt;
            return -1;
        }

        private int SelectDigitalChannel()
        {
            Picker pk = new Picker(m_SrcDigitalLbls, 200.0);
            bool? isSelected = pk.ShowDialog();
            if (isSelected == true)
                return pk.RetValInt;
            return -1;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
