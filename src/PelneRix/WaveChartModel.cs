using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelneRix
{
	/// <summary>
	/// Data logic of WaveformChart, and its DataContext: every sample, the samples in the shown
	/// time window, the two cursor lines and the zoom rectangle.
	/// </summary>
	public class WaveChartModel
	{
		protected WaveformChart	m_Chart;
		protected List<ISample>	m_AllSamples	= new List<ISample>();
		protected double		m_Cursor1		= double.NaN;	//time of cursor 1, NaN when not placed
		protected double		m_Cursor2		= double.NaN;
		protected double		m_ViewLow;						//lowest and highest shown value
		protected double		m_ViewHigh;

		public List<ISample>	m_ViewSamples	{ get; protected set; } = new List<ISample>();
		public ObservableCollection<ISample> m_Cursor1Points	{ get; } = new ObservableCollection<ISample>();
		public ObservableCollection<ISample> m_Cursor2Points	{ get; } = new ObservableCollection<ISample>();
		public ObservableCollection<ISample> m_ZoomRectPoints	{ get; } = new ObservableCollection<ISample>();
		public double			m_MinTime;
		public double			m_MaxTime;
		public double			m_ZoomRectStart;
		public double			m_MouseY;
		public bool				m_bFullScreen;

		public WaveChartModel(WaveformChart chart)
		{
			m_Chart = chart;
		}

		//--------------- Getter/Setter m_Samples (List<ISample>): setting it shows the whole record ---------------
		public List<ISample> m_Samples
		{
			get
			{
				return m_AllSamples;
			}
			set
			{
				m_AllSamples	= value ?? new List<ISample>();
				m_MinTime		= m_AllSamples.Count > 0 ? m_AllSamples[0].Time : 0.0;
				m_MaxTime		= m_AllSamples.Count > 0 ? m_AllSamples.Last().Time : 0.0;
				m_Cursor1		= double.NaN;
				m_Cursor2		= double.NaN;
				m_ZoomRectPoints.Clear();
				ShowMaxSamples();
			}
		}

		public void Clear()
		{
			m_Samples = null;
		}

		/// <summary>
		/// Shows the samples from t1 to t2, kept inside the record.
		/// </summary>
		public void ZoomTime(double t1, double t2)
		{
			t1 = Math.Max(t1, m_MinTime);
			t2 = Math.Min(t2, m_MaxTime);
			if (t2 < t1)
				return;
			m_ViewSamples = m_AllSamples.Where(s => s.Time >= t1 && s.Time <= t2).ToList();
			m_ViewLow	= m_ViewSamples.Count > 0 ? m_ViewSamples.Min(s => s.Current) : 0.0;
			m_ViewHigh	= m_ViewSamples.Count > 0 ? m_ViewSamples.Max(s => s.Current) : 0.0;
			SetLine(m_Cursor1Points, m_Cursor1);
			SetLine(m_Cursor2Points, m_Cursor2);
		}

		public void Zoom100()
		{
			ShowMaxSamples();
		}

		public void ShowMaxSamples()
		{
			ZoomTime(m_MinTime, m_MaxTime);
		}

		/// <summary>
		/// Shows the span between the two cursors, once both are placed.
		/// </summary>
		public void ZoomCursor()
		{
			if (!double.IsNaN(m_Cursor1) && !double.IsNaN(m_Cursor2))
				ZoomTime(Math.Min(m_Cursor1, m_Cursor2), Math.Max(m_Cursor1, m_Cursor2));
		}

		public void SetCursor1(double time)
		{
			m_Cursor1 = time;
			SetLine(m_Cursor1Points, time);
		}

		public void SetCursor2(double time)
		{
			m_Cursor2 = time;
			SetLine(m_Cursor2Points, time);
		}

		/// <summary>
		/// The zoom rectangle while dragging: from m_ZoomRectStart to time, from the lowest shown value up to the mouse.
		/// </summary>
		public void SetRect(double time)
		{
			m_ZoomRectPoints.Clear();
			m_ZoomRectPoints.Add(new ISample { Time = m_ZoomRectStart, Current = m_ViewLow });
			m_ZoomRectPoints.Add(new ISample { Time = m_ZoomRectStart, Current = m_MouseY });
			m_ZoomRectPoints.Add(new ISample { Time = time, Current = m_MouseY });
			m_ZoomRectPoints.Add(new ISample { Time = time, Current = m_ViewLow });
			m_ZoomRectPoints.Add(new ISample { Time = m_ZoomRectStart, Current = m_ViewLow });
		}

		/// <summary>
		/// A cursor line at time across the shown values; none when time is outside the shown window.
		/// </summary>
		protected void SetLine(ObservableCollection<ISample> line, double time)
		{
			line.Clear();
			if (m_ViewSamples.Count > 0 && time >= m_ViewSamples[0].Time && time <= m_ViewSamples.Last().Time)
			{
				line.Add(new ISample { Time = time, Current = m_ViewLow });
				line.Add(new ISample { Time = time, Current = m_ViewHigh });
			}
		}
	}
}
