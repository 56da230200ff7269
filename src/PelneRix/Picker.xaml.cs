using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelneRix
{
    /// <summary>
    /// Dialog that lists its items; choosing one (double-click or OK) closes it with
    /// DialogResult true and RetValInt the chosen index.
    /// </summary>
    public partial class Picker : Window
    {
        public ItemCollection Items
        {
            get { return ItemList.Items; }
        }

        public int RetValInt
        {
            get { return ItemList.SelectedIndex; }
        }

        public Picker(double width)
        {
            InitializeComponent();
            MinWidth = width;
            Owner = mg.GetActiveWindow();
        }

        public Picker(List<string> items, double width) : this(width)
        {
            foreach (string item in items)
            {
                Items.Add(new PickerItem(item, item, MinWidth));
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (RetValInt >= 0)
            {
                DialogResult = true;
            }
        }
    }

    /// <summary> One row of a Picker: its text and the object it stands for. </summary>
    public class PickerItem : ListBoxItem
    {
        public object m_Obj;

        public PickerItem(string text, object obj, double width)
        {
            Content = text;
            m_Obj = obj;
            MinWidth = width;
        }
    }
}
