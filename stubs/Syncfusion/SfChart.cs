// Stand-in for Syncfusion's WPF chart (Syncfusion.SfChart.WPF), a paid package that is not served here.
// It holds only what WaveformChart uses: a plain panel that keeps the axes and series as its children and
// works out each axis' visible range from the series' data. It draws nothing.
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Charts")]

namespace Syncfusion.UI.Xaml.Charts
{
    public class SfChart : Grid
    {
        private NumericalAxis m_PrimaryAxis;
        private NumericalAxis m_SecondaryAxis;

        public NumericalAxis PrimaryAxis
        {
            get { return m_PrimaryAxis; }
            set { m_PrimaryAxis = value; Children.Add(value); }
        }

        public NumericalAxis SecondaryAxis
        {
            get { return m_SecondaryAxis; }
            set { m_SecondaryAxis = value; Children.Add(value); }
        }

#pragma warning disable 67  // the stand-in has no selection to report
        public event EventHandler<ChartSelectionChangedEventArgs> SelectionChanged;
#pragma warning restore 67
    }

    public class ChartSelectionChangedEventArgs : EventArgs
    {
    }

    public struct DoubleRange
    {
        public double Start { get; set; }
        public double End { get; set; }
    }

    public class LabelStyle
    {
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
    }

    public class NumericalAxis : FrameworkElement
    {
        public LabelStyle LabelStyle { get; set; }

        public NumericalAxis()
        {
            // No size, at the chart's top left: mouse positions map straight onto the chart's area.
            HorizontalAlignment = HorizontalAlignment.Left;
            VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary> From the smallest to the largest value that the chart's series hold on this axis. </summary>
        public DoubleRange VisibleRange
        {
            get
            {
                SfChart chart = (SfChart)Parent;
                double[] values = chart.Children.OfType<FastLineSeries>().Where(s => s.ItemsSource != null)
                    .SelectMany(s => s.ItemsSource.Cast<object>().Select(item => Convert.ToDouble(item.GetType()
                        .GetProperty(this == chart.PrimaryAxis ? s.XBindingPath : s.YBindingPath).GetValue(item))))
                    .ToArray();
                return values.Length == 0 ? new DoubleRange() : new DoubleRange { Start = values.Min(), End = values.Max() };
            }
        }
    }

    public class FastLineSeries : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(FastLineSeries));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
    }
}
