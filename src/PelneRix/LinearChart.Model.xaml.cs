/*
 * Keeps the data and series for a line chart: LinearChartModel holds a pool of PdbTrace objects,
 * each of which turns a key=value;... string into a Syncfusion series on the owning LinearChart
 * and fills the ChartPoint list that series reads through ItemsSource. Points come from AddPoint
 * or, when a table name is set, from FormTable rows on each Refresh. A trace with a bioffset is
 * drawn as a closed, mirrored band on the chart's bi axis instead of a line.
 */
using Syncfusion.UI.Xaml.Charts;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Xml.Serialization;

namespace PelneRix
{
    #region Class ChartPoint 

    /// <summary>
    /// One plotted sample; the series reads X and Y through binding paths and takes each segment's
    /// colour from the color property.
    /// </summary>
    public class ChartPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public System.Windows.Media.Brush color { get; set; }


        public ChartPoint(System.Windows.Media.Brush Color)
        {
            color = Color;
            X = 0;
            Y = 0;
        }
    }
    #endregion


    #region Class PdbTrace 
    /// <summary>
    /// One chart trace: its settings from Set, its point list, and the series bound to that list.
    /// </summary>
    public class PdbTrace
    {
        public string m_Name { get; set; } = "";
        protected LinearChartModel	m_Model;
        public System.Windows.Media.Brush m_Color = System.Windows.Media.Brushes.Black;
        public int m_ScaleGroup;
        public string m_Table = "";
        public string m_X = "";
        public string m_Y = "";
        public List<ChartPoint> m_TraceData = new List<ChartPoint>();
        public XyDataSeries m_Series;
        /// <summary>
        /// NaN marks an ordinary line trace; any other value makes it a bi trace centred on this
        /// value.
        /// </summary>
        public double m_BiOffset=double.NaN;

        #region ctor
        public PdbTrace(LinearChartModel model)
        {
            m_Model = model;
           
        }

        #endregion

        #region Methods


        public void Clear()
        {
            m_TraceData.Clear();
        }

        public void AddPoint(double dX,double dY, System.Windows.Media.Brush Color)
        {
            m_TraceData.Add(new ChartPoint(Color) { X=dX,Y=dY});
        }

        /// <summary>
        /// Keys are lowercased and trimmed, values are used as they stand, and entries without
        /// exactly one '=' are skipped. Each call adds a new series to the chart, and m_Series then
        /// refers only to the newest one.
        /// </summary>
        public void Set(string Attributes)
        {
              int mThickness=1;
            string[] kVps;

            kVps = Attributes.Split(';');
            System.Windows.Media.DoubleCollection dash = new System.Windows.Media.DoubleCollection();
            foreach (string kVp in kVps) {
                string[] kAv = kVp.Split('=');
                if (kAv.Length == 2) {
                    string Key = kAv[0].ToLower().Trim();
                    string Value = kAv[1];

                    if (Key=="name") {
                        m_Name = Value;
                    }

                    if (Key=="x") {
                        m_X = Value;
                    }

                    if (Key=="y") {
                        m_Y = Value;
                    }
                    if (Key=="dash") {
                        dash = System.Windows.Media.DoubleCollection.Parse(Value);
                    }

                    if (Key=="bioffset") {
                        m_BiOffset=mg.DoubleTryParse(Value);
                    }

                    if (Key=="table") {
                        m_Table = Value;
                    }

                    if (Key=="thickness") {
                        mThickness=mg.IntTryParse(Value);
                    }

                    if (Key=="color") {
                        m_Color = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(Value);
                    }

                    // Only the exact value 2 moves the trace to the right axis; other values leave
                    // the group unchanged.
                    if (Key=="scalegroup" && Value=="2") {
                        m_ScaleGroup = 1;
                    }
                }
            }

            // Have to create new PdbSeries because of reuse.

            if (IsBi()) {
                // Bi Goes on the BiAxis

                m_Series = new AreaSeries()
                {
                    ItemsSource = m_TraceData,
                    XBindingPath = "X",
                    YBindingPath = "Y",
                    YAxis = m_ScaleGroup==0 ? m_Model.m_Chart.m_LeftYAxis : m_Model.m_Chart.m_RightYAxis,
                    XAxis = m_Model.m_Chart.Chart.PrimaryAxis,
                    SegmentColorPath = "color",
                    StrokeThickness = IsBi() ? 1 : mThickness
                };

                // Replaces the axis chosen in the initializer, so bi traces always use m_BiAxis,
                // whose range the chart fixes at -10 to 10.
                m_Series.YAxis = m_Model.m_Chart.m_BiAxis;
            } else {

                m_Series = new LineSeries
                {
                    Label = "Height",
                    ItemsSource = m_TraceData,
                    XBindingPath = "X",
                    YBindingPath = "Y",
                    YAxis = m_ScaleGroup==0 ?m_Model.m_Chart.m_LeftYAxis:m_Model.m_Chart.m_RightYAxis,
                    XAxis = m_Model.m_Chart.Chart.PrimaryAxis,
                    SegmentColorPath = "color",
                    StrokeThickness = IsBi() ? 1 : mThickness,
                    StrokeDashArray = dash
                };
            }

            m_Model.m_Chart.Chart.Series.Add(m_Series);

        }

        protected bool IsBi()=>   !double.IsNaN(m_BiOffset);
        

        /// <summary>
        /// Does nothing until Set has created a series. Table-backed traces are reloaded first;
        /// others keep the points added by AddPoint.
        /// </summary>
        public void Refresh()
        {
            if (m_Series != null) {
                if (m_Table!="") {
                    RefreshFromTable();
                }
                // List<T> raises no collection change notifications, so clearing and reassigning
                // ItemsSource makes the series read the list again.
                m_Series.ItemsSource = null;
                m_Series.ItemsSource = m_TraceData;
              
            }

        }

        /// <summary>
        /// Fills m_TraceData from the named table's rows, reading the m_X and m_Y columns and
        /// skipping the first row when AutoHeader is set; nothing changes when the table is not
        /// found.
        /// </summary>
        protected void RefreshFromTable()
        {
            FormTable kTable = mg.ValueModel.GetTable(m_Table);
            double dPreY = double.NaN;
            // Half-height of a bi band for a value of zero; each unit of Y adds twice this to the
            // half-height.
            double dBiOffset=0.3;

            if (kTable!=null) {
                int nRows = kTable.NumDataRows();
                int nStartRow = 0;

                if (kTable.AutoHeader) {  // usually the case
                    nStartRow = 1;
                }

                double dX = 0, dY = 0;

                if (IsBi()) {
                    m_TraceData.Clear();
                    for (int rn = 0; rn<nRows; rn++) {
                        TableRow kRow = kTable.TableRows[nStartRow++];
                        dX = kRow.Get(m_X);
                        dY = kRow.Get(m_Y);

                        // Example: bioffset 5 and Y 0 give 5.3, and Y 1 gives 5.9; the mirror pass
                        // below turns these into 4.7 and 4.1.
                        dY = m_BiOffset+dBiOffset+dY*dBiOffset*2;

                        // Points are added only where the value changes; the extra point at the
                        // new X with the previous Y turns the edge into square steps.
                        if (dY!=dPreY) {
                            if (!double.IsNaN(dPreY)) {
                                m_TraceData.Add(new ChartPoint(m_Color) { X = dX,Y = dPreY });
                            }
                            m_TraceData.Add(new ChartPoint(m_Color) { X = dX,Y = dY });
                            dPreY=dY;
                        }
                    }

                    m_TraceData.Add(new ChartPoint(m_Color) { X = dX,Y = dY });

                    // Walks the upper edge backwards, reflecting each point about m_BiOffset; the
                    // start index is fixed before the list grows, so appended points are never
                    // revisited.
                    for (int rn = m_TraceData.Count()-1; rn>=0; rn--) {
                        double dTemp =  m_TraceData[rn].Y-m_BiOffset;
                        m_TraceData.Add(new ChartPoint(m_Color) { X = m_TraceData[rn].X,Y = m_BiOffset- dTemp });
                    }

                    // Repeats the first point so the outline ends where it started.
                    m_TraceData.Add(new ChartPoint(m_Color) { X = m_TraceData[0].X ,Y = m_TraceData[0].Y });
                    m_Series.Interior= System.Windows.Media.Brushes.Red;
                } else {


                    // Truncates or pads the list to one slot per row, keeping existing ChartPoint
                    // objects so they are updated in place.
                    m_TraceData.Resize(nRows,null);
 
                    for (int rn = 0; rn<nRows; rn++) {
                        TableRow kRow = kTable.TableRows[nStartRow++];
                        dX = kRow.Get(m_X);
                        dY = kRow.Get(m_Y);

                        // New slots get a point in the trace colour; reused points keep the colour
                        // they were created with.
                        if (m_TraceData[rn]==null) {
                            m_TraceData[rn]= new ChartPoint(m_Color);
                        }

                        ChartPoint cp = m_TraceData[rn];
                        cp.X = dX;
                        cp.Y = dY;
                        m_TraceData[rn] = cp;
                    }
                }
            }
        }

        #endregion
    }
    #endregion

    #region Class LinearChartModel 

    public class LinearChartModel : BasePropertyChangeModel
    {
        #region Members\Private members
        public LinearChart m_Chart;
        protected List<PdbTrace> m_Traces;

        #endregion
        #region ctor

        public LinearChartModel(LinearChart Chart)
        {
            m_Chart = Chart;
            // Creates 20 distinct empty traces, one per Select call. Their names start empty,
            // which lets GetTrace("") find a free slot.
            m_Traces = Enumerable.Repeat(new PdbTrace(this), 20).Select(x=>new PdbTrace(this)).ToList();
        }

        #endregion


        #region methods

        public PdbTrace GetTrace(string Name)
        {
            return	m_Traces.Find(x => x.m_Name == Name);
        }

        public void SetTrace(int Ndx,string Attributes)
        {
            // Indices beyond the pool are ignored; Trace1 to Trace12 use slots 1 to 12, so slot 0
            // is not set through them.
            if (Ndx<m_Traces.Count()) {
                m_Traces[Ndx].Set(Attributes);
            }
        }

        public PdbTrace NewTrace()
        {
            var trace = new PdbTrace(this);
            m_Traces.Add(trace);

            return trace;
        }



        public override void Refresh()
        {
            foreach (var trace in m_Traces) {
                trace.Refresh();
            }
        }

        public override void UpdateLiveRead()
        {
            // Only with live reading on: loads the waveform for the chart's table and channels,
            // then reloads every trace.
            if (m_bLiveUpdate) {
                mg.ValueModel.UserFormControl.GetWaveform(m_Chart.m_Table,m_Chart.m_Chans);
                Refresh();
            }    
        }

        #endregion

    }
    #endregion
}
