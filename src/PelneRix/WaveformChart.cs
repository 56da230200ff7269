using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Syncfusion.UI.Xaml.Charts;
 

namespace PelneRix
{
	/// <summary>
	/// Control for graphing wave form.
	/// </summary>
	public partial class WaveformChart : System.Windows.Controls.UserControl
	{
		public delegate void CallbackEventHandler(object sender, EventArgs e);// define the delegate

		private bool		m_bLoaded		= false; //chart loaded
		protected static
		bool				m_bZoom100MsgDisplayed	= false;
		protected enum	ModeEnum	{m_Samples, M_CURSOR1,M_CURSOR2,M_POINT_ZOOM,M_ZOOM_RECT};
		protected ModeEnum	m_Mode	= ModeEnum.m_Samples; // Input mode for mouse sensitive data and cursor 

		// m_Data is not a part of the interface.
		//It is instantiated within the class. It is more along the lines of the MVV pattern, but not
		// purely pattern compliant. WatefromChart handles binding, MVC, and UI event handling while
		// the ChartModel handles data logic.
		public WaveChartModel m_Data  = null;

		//Interface
		//--------------- Getter/Setter m_Samples (List<ISample>) ---------------
		public List<ISample> m_Samples
		{  
			get
			{  
				return m_Data.m_Samples;
			}  
			set
			{  
				m_Data.m_Samples= value;
				// The series is bound to the model's view samples, not to the list just assigned.
				CurrentSeries.ItemsSource = m_Data.m_ViewSamples;
				Refresh();
			}  
		}

		//--------------- Getter/Setter m_bFullScreen (bool) ---------------
		public bool m_bFullScreen
		{  
			get
			{  
				return m_Data.m_bFullScreen;
			}  
			set
			{  
				m_Data.m_bFullScreen = value;
			}  
		}

		public double MaxTime
		{
			// Throws when there are no samples. It treats the last sample as the latest, so
			// samples are expected in ascending time order.
			get { return m_Samples.Last().Time;}
		}
		public void ShowMaxSamples()
		{
			m_Data.ShowMaxSamples();
		}
		//--------------- Getter FullScreenVis (Visibility) ---------------
		public Visibility FullScreenVis
		{  
			get
			{  
				// Both toggle buttons stay hidden while no handler is subscribed.
				if (m_bFullScreen || OnFullScreenToggleEvent == null)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}  
		}

		//--------------- Getter ReduceScreenVis (Visibility) ---------------
		public Visibility ReduceScreenVis
		{  
			get
			{  
				if (!m_bFullScreen || OnFullScreenToggleEvent == null)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}  
		}
		/// <summary>
		/// Change to full screen and reduce screen cursors
		/// </summary>
		public event CallbackEventHandler OnFullScreenToggleEvent;// define the event

		/// <summary>
		/// Clears data from chart.
		/// </summary>
		public void Clear()
		{
			m_Data.Clear();
		}
		public WaveformChart()
		{
			InitializeComponent();

			// This wait cursor is cleared by CurrentSeries_Loaded and UserControl_LayoutUpdated.
			Mouse.OverrideCursor = Cursors.Wait;

			Loaded += ChartLoaded;	
			m_Data = new WaveChartModel(this);
			// Clearing before reassigning forces bindings to re-read; setting the same object
			// again raises no change.
			this.DataContext = null;
			DataContext = m_Data;
			TimeAxis.LabelStyle = new LabelStyle(){FontSize= 20, Foreground = new SolidColorBrush(Colors.Blue)};
			SampleAxis.LabelStyle = new LabelStyle(){FontSize= 20, Foreground = new SolidColorBrush(Colors.Blue)};
		}

		private void ChartLoaded(object sender, RoutedEventArgs e)
		{
			// Refresh does nothing until this flag is set.
			m_bLoaded = true;
			ChartView.Focusable = true;
			Refresh();
			ChartView.Focus();
		}

		private void OnSelectionChanged(object sender, ChartSelectionChangedEventArgs e)
		{
		}
		/// <summary>
		/// Refreshed the dislplay with current data
		/// </summary>
		public void Refresh()
		{
			if (m_bLoaded)
			{
				Mouse.OverrideCursor = Cursors.Wait;
				this.DataContext = null;
				DataContext = m_Data;

				// Nulling first makes the series reload the same collection, which a plain
				// reassignment would not do.
				CurrentSeries.ItemsSource = null;
				CurrentSeries.ItemsSource = m_Data.m_ViewSamples;
				SetCustomCursor();
			}
		}

		private void SetCustomCursor()
		{
			switch (m_Mode)
			{
				case ModeEnum.M_CURSOR1:
				case ModeEnum.M_CURSOR2:
					this.Cursor = (Cursor)Resources["Cursor1"];
					break;
				case ModeEnum.M_POINT_ZOOM:
					this.Cursor = (Cursor)Resources["ZoomCursor"];
					break;
				default:
					// A null cursor falls back to the parent's cursor.
					this.Cursor	= null;
					break;
			}
		}
		//------------------------- UI Events -----------------------
		private void PanLeft_Click(object sender, RoutedEventArgs e)
		{
			var TimeAxisRange   = TimeAxis.VisibleRange;
			double winTime  = TimeAxisRange.End-TimeAxisRange.Start;
			// Pans by one full window width, clamped at time 0. For example, visible 2..5 gives a
			// start of -1, clamped to 0, so the view becomes 0..3.
			double xMin     = TimeAxisRange.Start-winTime;
			double xLast	= m_Samples.Last().Time;
			if (xMin < 0) 	   xMin = 0;
			m_Data.ZoomTime(xMin,xMin+winTime );
			Refresh();
		}

		private void PanRight_Click(object sender, RoutedEventArgs e)
		{
			var TimeAxisRange   = TimeAxis.VisibleRange;
			double winTime  = TimeAxisRange.End-TimeAxisRange.Start;
			double xMin     = TimeAxisRange.End;
			double xLast	= m_Samples.Last().Time;
			// The window is kept from passing the last sample. For example, with data ending at 10
			// and a view of 6..9, the start becomes 9, then 10-3=7, giving 7..10.
			if ((xMin+winTime) > xLast)
				xMin = xLast-winTime;
			m_Data.ZoomTime(xMin,xMin+winTime );
			Refresh();
		}
		/// <summary>
		/// Changes mode to full screen
		/// </summary>
		private void OnFullScreen(object sender, RoutedEventArgs e)
		{
			m_bFullScreen = true;
			// The flag is set before raising the event, so handlers see the new state.
			if (OnFullScreenToggleEvent != null)
				OnFullScreenToggleEvent(this, e);
			Refresh();
		}

		/// <summary>
		/// Resets mode to normal
		/// </summary>
		private void OnReduceScreen(object sender, RoutedEventArgs e)
		{
			m_bFullScreen = false;
			if (OnFullScreenToggleEvent != null)
				OnFullScreenToggleEvent(this, e);
			Refresh();
		}

		private void Zoom100_Click(object sender, RoutedEventArgs e)
		{
			m_Data.Zoom100();
			Refresh();
		}

		private void ZoomIn_Click(object sender, RoutedEventArgs e)
		{
			if (!m_bZoom100MsgDisplayed)
			{
				m_bZoom100MsgDisplayed = true;
				mg.Message(PelneRix.Properties.Resources.WaveZoomInMsg, false);
			}

			m_Mode = ModeEnum.M_POINT_ZOOM;
			Refresh();
		}

		private void ZoomCursor_Click(object sender, RoutedEventArgs e)
		{
			m_Data.ZoomCursor();
			Refresh();
		}

		private void Cursor1_Click(object sender, RoutedEventArgs e)
		{
			// Focus lets Escape reach ChartView_PreviewKeyDown.
			m_Mode = ModeEnum.M_CURSOR1;
			ChartView.Focus();
		}

		private void Cursor2_Click(object sender, RoutedEventArgs e)
		{
			m_Mode = ModeEnum.M_CURSOR2;
		}

		/// <summary>
		/// Mouse move event handler.  
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChartView_MouseMove(object sender, MouseEventArgs e)
		{
			System.Windows.Point rel = e.GetPosition(ChartView); //relative to chart

			double Xtime = MouseToTime(rel.X);//map mouse to time
			m_Data.m_MouseY = MouseToValueY(rel.Y);
			switch (m_Mode)
			{
			case ModeEnum.M_CURSOR1:
				m_Data.SetCursor1(Xtime);
				break;
			case ModeEnum.M_CURSOR2:
				m_Data.SetCursor2(Xtime);
				break;
			case ModeEnum.M_ZOOM_RECT:
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					m_Data.SetRect(Xtime);
				}
				else	//LeftButton has been released
				{
					// MouseToTime clamps to m_MinTime, so an exact match means the button was
					// released past the left edge. The zoom then runs from there to the drag
					// start.
					if (Xtime == m_Data.m_MinTime)
					{
						m_Data.ZoomTime(Xtime, m_Data.m_ZoomRectStart);
						m_Mode  = ModeEnum.m_Samples;
						Refresh();
					}else if (Xtime >= (m_Data.m_MaxTime - 0.002))
					{
						m_Data.ZoomTime(m_Data.m_ZoomRectStart, Xtime);
						m_Mode  = ModeEnum.m_Samples;
						Refresh();
					}
					// Whether or not a zoom happened, the rectangle is discarded and the mode is
					// reset once the button is up.
					m_Data.m_ZoomRectPoints.Clear();
					m_Mode				= ModeEnum.m_Samples;
				}
				break;
			case ModeEnum.M_POINT_ZOOM:
				break;
			default:
			   break;
			}
		}
		/// <summary>
		/// Left mouse button down event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChartView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			System.Windows.Point rel    = e.GetPosition(ChartView);
			double Xtime				= MouseToTime(rel.X);
			switch (m_Mode)
			{
			case ModeEnum.M_CURSOR1:
				// A click ends cursor placement and leaves the cursor where the last mouse move
				// put it.
				m_Mode  = ModeEnum.m_Samples;
				Refresh();
				break;
			case ModeEnum.M_CURSOR2:
				m_Mode  = ModeEnum.m_Samples;
				Refresh();
				break;
			case ModeEnum.M_POINT_ZOOM:
				m_Mode  = ModeEnum.m_Samples;
				PointZoom(Xtime);
				Refresh();
				break;
			case ModeEnum.m_Samples:
				// A press in normal mode anchors a zoom rectangle; the release or a move with the
				// button up completes it.
				m_Mode= ModeEnum.M_ZOOM_RECT;
				m_Data.m_ZoomRectStart = Xtime;
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// Left mouse up event hander
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ChartView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			System.Windows.Point rel = e.GetPosition(ChartView);
			double Xtime			 = MouseToTime(rel.X);
			switch (m_Mode)
			{
			case ModeEnum.M_ZOOM_RECT:
				double diff = Xtime - m_Data.m_ZoomRectStart;
				// A drag shorter than 0.005 time units counts as a click and point-zooms instead.
				// Drags in either direction are normalised so the zoom start is the smaller time.
				if (Math.Abs(diff) > 0.005)
				{
					if (diff > 0.0)
					{
						m_Data.ZoomTime(m_Data.m_ZoomRectStart, Xtime);
					}
					else
					{
						m_Data.ZoomTime(Xtime,m_Data.m_ZoomRectStart);
					}
				}else{
					PointZoom(Xtime);
				}
				m_Data.m_ZoomRectPoints.Clear();
				m_Mode					= ModeEnum.m_Samples;
				Refresh();
				break;
			}
			// The cursor is updated after every release, not just after a rectangle zoom.
			SetCustomCursor();
		}
		private void ChartView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					m_Mode = ModeEnum.m_Samples;
					Refresh();
					break;
				case Key.Left:
					break;
			}
		}
		/// <summary>
		/// Zooms in to half of the visible time range around the input click
		/// </summary>
		/// <param name="xTime"></param>
		private void PointZoom(double xTime)
		{
			var TimeAxisRange   = TimeAxis.VisibleRange;
			double xMin	 = TimeAxisRange.Start;
			double xMax  = TimeAxisRange.End;
			// A quarter of the width on each side gives a window half as wide, centred on the
			// click. For example, with a view of 0..8 and a click at 6, the result is 4..8. A
			// click at 7 gives 5..9, clipped to 5..8.
			double delta = (xMax - xMin)/4.0;
			double x1	 = xTime - delta;
			double x2	 = xTime + delta;

			if ( x1 < 0.0 ) x1 = 0.0;
			// Clipping to 0 and to the current end can leave the window narrower than half.
			if (x2 > xMax)	x2 = xMax;
			m_Data.ZoomTime(x1,x2);
		}
		/// <summary>
		/// Maps mouse position to time coordinate of x axis.
		/// </summary>
		/// <param name="MouseX"></param>
		/// <returns></returns>
		double MouseToTime(double MouseX)
		{
			var axisToChart = TimeAxis.TransformToAncestor(ChartView);  //offset from axis to chart
			Point offset	  = axisToChart.Transform(new Point(0, 0));

			Thickness thick		= ChartView.Margin;
			double xPixel = MouseX - offset.X;

			var visAxis = TimeAxis.VisibleRange;
			double minTime = visAxis.Start; //Pixel corresponding to smallest time
			double maxTime = visAxis.End;   //Pixel corresponding to largest  time
			// This is the plot width in pixels: the chart width less the axis offset and the right
			// margin.
			double den	= (ChartView.ActualWidth - thick.Right - offset.X);	//total number of pixels
			double timeRange	= maxTime - minTime;				//range of input inetger values

			double fraction = xPixel /den;
			// Snapping near the right edge lets the pointer reach the visible end exactly.
			if (fraction > 0.999) fraction = 1.0;

			double time = minTime + fraction *timeRange;

			// Only the lower bound is applied. The exact-equality test in ChartView_MouseMove
			// relies on this returning m_MinTime itself.
			return Math.Max(time, m_Data.m_MinTime); 		//Callers depend on this
		}


		/// <summary>
		/// Get the y-coordinate in the space of the sample current axis.
		/// </summary>
		/// <param name="mouseY"></param>
		/// <returns></returns>
		double MouseToValueY(double mouseY)
		{
			// The time axis height is rounded to whole pixels.
			double timeAxisHeight   = (int)(TimeAxis.ActualHeight + 0.5);

			var axisToChart = SampleAxis.TransformToAncestor(ChartView);  //offset from axis to chart
			Point offset	  = axisToChart.Transform(new Point(0, 0));
			mouseY -= offset.Y;

			Thickness thick		= ChartView.Margin;
			double den			= (ChartView.ActualHeight - offset.Y - thick.Bottom - timeAxisHeight) ; //total number of pixels
			// Screen y grows downward, so the top maps to 1 and the bottom to 0. For example, with
			// den 400 and y 100 the fraction is 0.75.
			double fraction		= (den - mouseY) / den;
			// A pointer above or below the plot maps to the ends of the visible range.
			fraction			= Clamp(fraction, 0, 1);
			var visAxis = SampleAxis.VisibleRange;
			double minValue = visAxis.Start;
			double maxValue	= visAxis.End;
			double valueRange	= (maxValue - minValue); //range of input floatinginteger values

			return minValue + fraction * valueRange;
		}

		/// <summary>
		/// Restrict input to value betweenw min and max.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="min"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		private double Clamp(double value, double min, double max)
		{
			if (value < min)
				return min;

			if (value > max)
				return max;

			return value;
		}

		/// <summary>
		/// SfChart bug work around. Remove cursor from parent
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CurrentSeries_Loaded(object sender, RoutedEventArgs e)
		{
			Mouse.OverrideCursor = null;		
		}

		/// <summary>
		/// SfChart bug work around. Remove cursor from parent that the chart sets.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_LayoutUpdated(object sender, EventArgs e)
		{
			// LayoutUpdated fires often. Clearing the override here ends any wait cursor and lets
			// the per-element Cursor from SetCustomCursor show.
			Mouse.OverrideCursor = null;
		}
	}

}
