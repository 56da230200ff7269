using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace PelneRix
{
    public class TagValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) // this happens when invisible control is disabled 
                return "";

            TextBox tb = (TextBox)value;
            if (tb.Tag == null) {
                mg.ValueModel.AddLoadErrMsg("Invalid: PdbBox in XAML with no tag set"); 
                return ""; 
            }

            TagValue tv = Parse(tb.Tag.ToString(), tb);
            if (tv == null)
                return "";
           return tv.ValueStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion

        static public TagValue Parse(string tag, TextBox txtBox )
        {
            // Only the first ';'-separated field names the variable.
            string[] tStrs = tag.Split(';');
            GetVarList(txtBox);
            TagValue tv = GetTagValue( tStrs[0], txtBox, true);
            return tv;
        }
        static public string ParseTag(string txtboxTag)
        {
            string tagName = "";
            string[] tStrs = txtboxTag.Split(';');

            if (tStrs.Count() > 0)
                tagName = tStrs[0];
            return tagName;
        }

        static public bool IsTable( Control control)
        {
            bool bTable = false;
            // first determine if this is going to be a variable in currents list or in table row list
            if (control.DataContext != null && control.DataContext.GetType() == typeof(TableRow))
                bTable = true;
            return bTable;

        }
        static public TagValue GetTagValue( string Tag, Control control, bool bAdd = false)
        {
            bool bTable = IsTable(control);
            if (!bTable) // we don't use subsections, or grid prefixes in tables.    
            {
                string prefix = GetSubformPrefix(control); // if its not in a table we may have a subform prefix
                // An empty prefix is always contained in the tag, so the tag is left as is. A tag
                // that already holds the prefix anywhere is not prefixed again.
                if ((!Tag.Contains(prefix))) // don't repeat prefix if tag we are given has it is alrfeady
                    Tag = prefix+Tag;
            }
            List<TagValue> VarList = GetVarList(control);
            TagValue tv = GetTagValue( Tag, VarList);
            if ( tv == null ) 
            {
                if (bAdd)
                {
                    // subform tag  is either table row or subform
                    if (!bTable)
                    {
                        string prefix = GetSubformPrefix(control);
                        if (prefix != "")
                            control.Tag = prefix + control.Tag.ToString();
                    }
                    tv = new TagValue(control);
            
                    if ( bTable)
                    {
                        TableRow row = (TableRow)control.DataContext;
                        // A new table variable starts from the value loaded for the same tag in
                        // its row, if there is one.
                        TagValue rowTV = GetTagValue(Tag, row.DataLoadTagValues);
                        if (rowTV != null)
                            tv.Value = rowTV.Value;
                    }
                }
            }
            else if (!tv.IsLoaded() ) // this is a variable that was added when the XAML is loaded, but wasn't encountered yet. 
            {
                 // The entry was created during XAML load without a control, so it is filled from
                 // this control now.
                 tv.ParseFromControl(control);
            }
            else if ( !tv.IsMatch(control))
            {
                // The tag is already bound to a different control, so the caller gets null. The
                // error is logged only when adding.
                tv = null;
                if (bAdd)
                    mg.ValueModel.AddLoadErrMsg("Tag name '" + Tag + "' is a duplicate and not allowed");
            }
            return tv;
        }
        /// <summary>
        /// find the sub form names nested in the controls parent hierarchy.
        /// </summary>
        static public string GetSubformPrefix(DependencyObject control)
        {
            if (control == null)
                return "";

            Grid g = null;
            string prefix = "";
            DependencyObject parent = VisualTreeHelper.GetParent(control);
            if (parent != null)
            {
                prefix = GetSubformPrefix(parent); // recursive call to go up tree
            }
            if (control is Grid)
            {
                g = (Grid)control;
                if (g.Tag != null)
                {
                    string[] tags = g.Tag.ToString().Split('=');
                    if (tags.Count() > 1)
                    {
                        // Because the recursion reaches the root first, the nearest Grid tagged
                        // "prefix=..." wins. An outer "prefix=A" with an inner "prefix=B" gives
                        // "B", and "prefix=x=y" gives "x".
                        if (tags[0].ToLower() == "prefix") // This overrides the nested one, but apparently has to be done on parent Grid instead of Devicepage
                        {
                            prefix = tags[1];
                        }
                    }
                }
            }
            return prefix;
        }
        static public TagValue GetTagValue( string Tag, List<TagValue> VarList)
        {
            TagValue tv = null;
            // The first entry with an equal tag wins. With no match the result is null.
            List<TagValue> lst = VarList.Where(x => x.Tag == Tag).ToList();
            if ( lst != null && lst.Count() > 0 )
            {
                tv = lst[0];
            }
            return tv;
        }
        static public List<TagValue>GetVarList( Control control )
        {
            if ( IsTable( control))
            {
                TableRow row = (TableRow)control.DataContext;
                // Table rows keep their own variable lists, and everything else shares the model's
                // SingleValues.
                return row.TagValues;
            }
            return mg.ValueModel.SingleValues;
        }
    }
    /// <summary>
    /// converter for the isEnabled which is a true/false
    /// </summary>
    public class TagValueReadOnlyConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool bEnabled = false;
            if (value != null)
            {
                TextBox tb = (TextBox)value;
                if ( tb.Tag == null)
                {
                    mg.Log("Invalid: PdbBox with no tag");
                    return false;
                }
                string tagLower = tb.Tag.ToString().ToLower();
                // The check is case-insensitive and matches "read" anywhere in the tag.
                if (tagLower.Contains("read") || tagLower.StartsWith("#") ) // "#"= autoincrement table variable 
                    bEnabled = true;
            }
            // String results are returned here, while a missing tag returns bool false.
            if (!bEnabled)
                return "FALSE";
            return "TRUE";
        }




        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }

}
