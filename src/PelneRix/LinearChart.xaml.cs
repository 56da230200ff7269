/*
 * A chart control configured through string properties: YAxis, RightYAxis and XAxis style the
 * three axes, Trace1 to Trace12 configure trace slots in its LinearChartModel, and setting XAxis
 * also parses Tag for the script name, live reading, table and channels. Code reached through
 * VbName can then add, clear and fill traces by name.
 */
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Linq;
namespace PelneRix
{
	/// <summary>
	/// Interaction logic for LinearChart.xaml
	/// </summary>
	public partial class LinearChart : BaseFormUserControl
	{
		public LinearChartModel	m_Model;
		public string m_Table;
		public string m_Chans;

		/// <summary>
		/// The bi axis cannot be chosen through SetAxis; it only carries bi traces.
		/// </summary>
		public NumericalAxis
			m_LeftYAxis = new NumericalAxis { Header = "asafdsafd", Name = "sadfafdsasdf" },
			m_RightYAxis = new NumericalAxis { OpposedPosition = true, Header = "right side" },
			m_XAxis = new NumericalAxis(),
			m_BiAxis = new NumericalAxis();

		protected string _vbName = "";

		public LinearChart()
		{
            m_Table = "";
            m_Chans = "";

            InitializeComponent();

			m_Model = new LinearChartModel(this);

            this.DataContext = m_Model;

			mg.ValueModel.UserFormControl.RegisterUserControlModel(m_Model);
			Chart.PrimaryAxis = m_XAxis;

			// Fixed range used by every bi trace.
			m_BiAxis.Minimum = -10;
			m_BiAxis.Maximum = 10;
		}

		/// <summary>
		/// Id is matched case-insensitively to left, right or bottom. Min, max and a nonzero
		/// interval apply only when given, and startatzero turns the option on whatever its value.
		/// </summary>
		public void SetAxis(string Id,string Attributes)
		{
			string Name = "";
			int FontSize = 14;
			double dMin = double.NaN, dMax = double.NaN,dInterval=0;
			bool bStartAtZero = false;
			System.Windows.Media.SolidColorBrush Color = System.Windows.Media.Brushes.Black;

			foreach (string kVp in Attributes.Split(';')) {
				string[] kAv = kVp.Split('=');
				if (kAv.Length == 2) {
					string Key = kAv[0].ToLower().Trim();
					string Value = kAv[1];
					if (Key=="name") {
						Name = Value;
					}

					if (Key=="font") {
						FontSize = mg.IntTryParse(Value);
					}

					if (Key=="min") {
						dMin = mg.DoubleTryParse(Value);
					}

					if (Key=="max") {
						dMax = mg.DoubleTryParse(Value);
					}

					if (Key=="interval") {
						dInterval = mg.DoubleTryParse(Value);
					}

					if (Key=="startatzero") {
						bStartAtZero = true;
					}

					if (Key=="color") {
						Color = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(Value);
					}
				}
			}

			NumericalAxis axis = null;

			if (Id.ToLower()=="left") { axis = m_LeftYAxis; }
			if (Id.ToLower()=="right") { axis = m_RightYAxis; }
			if (Id.ToLower()=="bottom") { axis = m_XAxis; }

			// Header and header style are replaced on every call, so a missing name clears the
			// header.
			axis.Header = Name;
			axis.HeaderStyle = new LabelStyle() { FontSize = FontSize, Foreground = Color };

			if (!double.IsNaN(dMin)) {
				axis.Minimum = dMin;
			}

			if (!double.IsNaN(dMax)) {
				axis.Maximum = dMax;
			}

			if (dInterval!=0) {
				axis.Interval = dInterval;
			}

			if (bStartAtZero) {
				axis.StartRangeFromZero = true;
			}
		}

		public void ClearTrace(string Name)
		{
			PdbTrace trace = m_Model.GetTrace(Name);
			if (trace!=null) {
				trace.Clear();
			}
		}

		/// <summary>
		/// Does nothing without a Name value or when a trace of that name already exists; otherwise
		/// the first unnamed slot, or a newly added trace, is set from Args. The Name key is
		/// matched by case-sensitive prefix.
		/// </summary>
		public void NewTrace(string Args)
		{
			string Name = "";
			string NameVp = Args.Split(';').ToList().Find(x => x.StartsWith("Name"));
			if (NameVp!=null) {
				string[] NameVal = NameVp.Split('=');
				Name = NameVal[1];
			}

			if (Name!="") {
				PdbTrace trace = m_Model.GetTrace(Name);
				if (trace==null) {
					trace = m_Model.GetTrace("");
					if (trace==null) {
						trace = m_Model.NewTrace();
					}
					trace.Set(Args);
				}
			}
		}

		public void AddToTrace(string Name,double X,double Y,System.Windows.Media.Brush Color)
		{
			PdbTrace trace = m_Model.GetTrace(Name);
			if (trace!=null) {
				trace.AddPoint(X, Y,Color);
			}
		}

		/// <summary>
		/// LIVE_READ anywhere in Tag turns live updates on; the first segment becomes VbName only
		/// if no name is set yet. Keys are lowercased but not trimmed.
		/// </summary>
		protected void ParseTag()
		{
			string stag = Tag.ToString();
			string[] vp = stag.Split(';');
            m_Model.m_bLiveUpdate = stag.Contains("LIVE_READ");
			if (vp.Length>0 && VbName=="") {
				VbName=vp[0];
			}

			foreach(var attr in vp) {
				string[] kv = attr.Split('=');
				if (kv.Length == 2) {
					var v = kv[1];
					string key = kv[0].ToLower();
					if (key=="table") {
						m_Table=v;
					}
					if (key=="chans") {
						m_Chans=v;
					}
				}
			}
		}

		public string VbName {
			get { return _vbName; }
			// Each assignment also passes the chart to mg.vbScript.AddChart.
			set { _vbName = value;mg.vbScript.AddChart(this); }
		}

		/// <summary>
		/// Each TraceN setter configures model slot N through SetTrace.
		/// </summary>
		public string Trace1 {
			set { m_Model.SetTrace(1, value); }
		}

		public string Trace2 {
			set { m_Model.SetTrace(2, value); }
		}

		public string Trace3 {
			set { m_Model.SetTrace(3, value); }
		}

		public string Trace4 {
			set { m_Model.SetTrace(4, value); }
		}

		public string Trace5 {
			set { m_Model.SetTrace(5, value); }
		}

		public string Trace6 {
			set { m_Model.SetTrace(6, value); }
		}

		public string Trace7 {
			set { m_Model.SetTrace(7, value); }
		}

		public string Trace8 {
			set { m_Model.SetTrace(8, value); }
		}

		public string Trace9 {
			set { m_Model.SetTrace(9, value); }
		}

		public string Trace10 {
			set { m_Model.SetTrace(10, value); }
		}

		public string Trace11 {
			set { m_Model.SetTrace(11, value); }
		}

		public string Trace12 {
			set { m_Model.SetTrace(12, value); }
		}
		public string YAxis {
			set { SetAxis("Left", value); }
		}

		public string XAxis {
			// Tag is parsed here, after the bottom axis is set, so table, channels and live
			// reading depend on XAxis being assigned.
			set { SetAxis("Bottom", value); ParseTag(); }
		}
		public string RightYAxis {
			set { SetAxis("Right", value); }
		}
	}
}
