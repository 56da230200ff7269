using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Automation;

namespace PelneRix
{
	/// <summary>
	/// This class provides script access to the
	///  Select(list, width) and SelectStr(list, width) functions.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VbPicker
	{
		/// <summary>
		/// Selects an item from a list. Return item index from the "list"
		/// sets the width of the dialog to "width".
		/// </summary>
		/// <param name="list"> comma seperated list of items</param>
		/// <param name="Width"> Sets the width of the dialog (optional)</param>
		/// <returns></returns>
		public int Select(string list, int Width = 200)
		{
			// Stays -1 when the dialog is cancelled or closed, since ShowDialog then returns false
			// or null.
			int retv			= -1;
			// Items are not trimmed, so spaces around commas stay part of each item; an empty list
			// string gives one empty item, and a null list throws.
			List<string> items	=  list.Split(',').ToList();
			Picker pick			= new Picker(items, Width);
			if (pick.ShowDialog() == true)
				retv=(int)pick.RetVal;

			return retv;
		}
		/// <summary>
		/// Selects an item from a list. Returns a string from the "list"
		/// sets the width of the dialog to "width".
		/// </summary>
		/// <param name="list">comma seperated list of items</param>
		/// <param name="Width">The width of the dialog (optional).</param>
		/// <returns>selected item from the list</returns>
		public string SelectStr(string list, int Width = 200)
		{
			// Empty on cancel, which a script cannot tell apart from picking an empty item.
			string retv			= "";
			List<string> items	=  list.Split(',').ToList();
			Picker pick			= new Picker(items, Width);
			if (pick.ShowDialog() == true)
				retv=pick.RetValStr;

			return retv;
		}

	}//eom class

	/// <summary>
	/// This class provates script access to the TagValue instances.
	/// The instances are available as global variables in the script.
	/// T0, T1, T2 an so on.
	/// For example: double x= T3.Value, sets x to value of T3.
	/// T3.Value = 2.3; Sets the value of T3 to the number 2.3.  
	/// TagValues are defined in the modesetup file.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VbTagValue
	{
		TagValue _tagValue;

		public VbTagValue(TagValue tagValue)
		{
			_tagValue = tagValue;
		}
		// Script can read this as a number and set it with a number.
		public double Num
		{
			get { return _tagValue.Num; }
			// Writes go through the string Value, so the stored text is the number formatted with
			// the current culture.
			set { _tagValue.Value = value.ToString(); }
		}
		// Script can read this as string and set it with a string.
		public string Str
		{
			get { return _tagValue.Value; }
			set { _tagValue.Value = value; }
		}

	}//eom class

	/// <summary>
	/// The class VbChart provides script access to the Chart control.
	///  It is used by statement: Chart.AddToTrace(name,x,y,color)
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VbChart
	{
		LinearChart _chart;

		public VbChart(LinearChart chart)
		{
			_chart = chart;
		}
		/// <summary>
		/// Adds the point (x,y) the the named trace.
		/// Adds the trace with color if the named trace is not already defined.
		/// </summary>
		/// <param name="Name">Name of the trace</param>
		/// <param name="X">x-value (domain)</param>
		/// <param name="Y">y-value (range).</param>
		/// <param name="Color">Color of trace "red", "green", etc. </param>
		public void AddToTrace(string Name, double X, double Y, string Color)
		{
			_chart.AddToTrace(Name,X,Y, mg.ColorFromString(Color));
		}
		/// <summary>
		/// Passes a command string of name/value pairs to the chart to start a new trace.
		/// </summary>
		/// <param name="Cmds">name/value pairs</param>
		public void NewTrace(string Cmds)
		{
			_chart.NewTrace(Cmds);
		}
		/// <summary>
		/// Clears the trace from the chart
		/// </summary>
		/// <param name="Name">Name of the trace to be cleared</param>
		public void ClearTrace(string Name)
		{
			_chart.ClearTrace(Name);
		}
	}//eom class

	/// <summary>
	/// The Table class provides script access to the User Form Table.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class VbTable
	{
		FormTable _table;
		/// <summary>
		/// The table
		/// </summary>
		public VbTable(FormTable table)
		{
			_table = table;	
		}
		/// <summary>
		/// Number in a table cell
		/// </summary>
		/// <param name="Ndx">Row index (first row is 1)</param>
		/// <param name="tag">column name</param>
		/// <returns>value in the cell</returns>
		public double Get(int Ndx, string tag)
		{
			// Script rows start at 1 and the table starts at 0, so row 1 maps to index 0; a row of
			// 0 or below reads as 0 without touching the table.
			if (Ndx > 0)
				return _table.Get(Ndx-1, tag);

			return 0;
		}
		/// <summary>
		/// String in a table cell
		/// </summary>
		/// <param name="Ndx">Row index (first row is 1)</param>
		/// <param name="tag">column name</param>
		/// <returns>value in the cell</returns>
		public string GetStr(int Ndx, string tag)
		{
			// A row of 0 or below reads as an empty string.
			if (Ndx > 0)
				return _table.GetStr(Ndx-1, tag);

			return "";
		}
		/// <summary>
		/// Sets number in a table cell
		/// </summary>
		/// <param name="Ndx">Row index (first row is 1)</param>
		/// <param name="tag">column name</param>
		/// <param name="value">value to be put in the cell</param>
		public void Set(int Ndx, string tag, double value)
		{
			// A row of 0 or below is ignored without any error.
			if (Ndx > 0)
				_table.Set(Ndx-1, tag, value);
		}
		/// <summary>
		/// Sets string in a table cell
		/// </summary>
		/// <param name="Ndx">Row index (first row is 1)</param>
		/// <param name="tag">column name</param>
		/// <param name="value">value to be put in the cell</param>
		public void Set(int Ndx, string tag, string value)
		{
			// A row of 0 or below is ignored without any error.
			if (Ndx > 0)
				_table.Set(Ndx-1, tag, value);
		}

	}//eom class

	/// <summary>
	/// Visbuilder window is an instance of Form. The class has interface that
	/// can used by the script.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FormObj
	{
		public object GetVar(string Tag)
		{
			return mg.ValueModel.GetVar(Tag);
		}
		public double GetdVar(string Tag)
		{
			string s = mg.ValueModel.GetVar(Tag);
			double x= 0;
			// A failed parse leaves x at 0, so missing or non-numeric text reads as 0. Parsing
			// uses the current culture.
			Double.TryParse(s,out x);
			return x;
		}
		/// <summary>
		///Refreshes the window display 
		/// </summary>
		public void Refresh()
		{
			mg.ValueModel.UserFormControl.Refresh();
		}
		public void SetVar(string Tag, object value)
		{
			// A null value throws here because ToString is called on it.
			mg.ValueModel.SetVar(Tag, value.ToString());
		}
		public void SetFgColor(string Tag, string value)
		{
			mg.ValueModel.SetFgColor(Tag, value);
		}
		public void SetBgColor(string Tag, string value)
		{
			mg.ValueModel.SetBgColor(Tag, value);
		}
		public void SetBold(string Tag, bool Flag)
		{
			mg.ValueModel.SetBold(Tag, Flag);
		}
		public void SetVisible(string Tag, int Flag)
		{
			mg.ValueModel.SetVisible(Tag, Flag);
		}
		/// <summary>
		/// Sets the font size for the control with attribute: Tag.
		/// Size has range from 10 to 26.
		/// </summary>
		/// <param name="Tag">control's tag attribute</param>
		/// <param name="Size">desired size from 10 to 26</param>
		public void SetFontSize(string Tag, double Size)
		{
			mg.ValueModel.SetFontSize(Tag,Size);
		}
		public void ReadAll()
		{
			mg.ValueModel.ReadAll();
		}
		/// <summary>
		/// Tag reads from comma separated list.
		/// This call is need when scripted event handleres.
		/// </summary>
		public void ReadFields(string list)
		{
			mg.ValueModel.ReadFields(list);
		}
	}//eom class

	/// <summary>
	/// A named object made available to the script.
	/// </summary>
	public class ScriptObject
	{
		public string Name;
		public object Object;

		public ScriptObject(string name, object obj)
		{
			Name   = name;
			Object = obj;
		}
	}//eom class

}//
