// Stand-in for the Syncfusion WPF chart (a renderer; the library is not served here). Only what the program's chart
// views use: a chart with a category X axis, a numerical Y axis and line series bound to items by X and Y paths,
// each series drawn as a plain polyline, and the X axis's range event that lets a view choose the visible part.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Syncfusion.UI.Xaml.Charts
{
    public class ActualRangeChangedEventArgs : EventArgs
    {
        public object ActualMinimum { get; set; }
        public object ActualMaximum { get; set; }
        public object VisibleMinimum { get; set; }
        public object VisibleMaximum { get; set; }
        public bool IsScrolling { get; set; }
    }

    public class ChartAxis : Freezable
    {
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;

        public event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

        /// <summary>
        /// Reports the range of the data and returns the part the handlers leave visible.
        /// </summary>
        internal (double Min, double Max) VisibleRange(double actualMinimum, double actualMaximum)
        {
            var min = double.IsNaN(Minimum) ? actualMinimum : Minimum;
            var max = double.IsNaN(Maximum) ? actualMaximum : Maximum;
            var args = new ActualRangeChangedEventArgs { ActualMinimum = min, ActualMaximum = max };
            ActualRangeChanged?.Invoke(this, args);
            return (Math.Max(min, Convert.ToDouble(args.VisibleMinimum ?? min)), Convert.ToDouble(args.VisibleMaximum ?? max));
        }

        protected override Freezable CreateInstanceCore() => new ChartAxis();
    }

    /// <summary>
    /// X by the item's position.
    /// </summary>
    public class CategoryAxis : ChartAxis
    {
        protected override Freezable CreateInstanceCore() => new CategoryAxis();
    }

    public class NumericalAxis : ChartAxis
    {
        protected override Freezable CreateInstanceCore() => new NumericalAxis();
    }

    public class ChartSeries : Freezable
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), new PropertyMetadata(null, OnItemsSourceChanged));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public Brush Interior { get; set; } = Brushes.Black;

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var series = (ChartSeries)d;
            if (e.OldValue is INotifyCollectionChanged old) old.CollectionChanged -= series.OnItemsChanged;
            if (e.NewValue is INotifyCollectionChanged items) items.CollectionChanged += series.OnItemsChanged;
        }

        /// <summary>
        /// A change of the items is a change of the series, so the chart that holds it draws again.
        /// </summary>
        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            WritePreamble();
            WritePostscript();
        }

        protected override Freezable CreateInstanceCore() => new ChartSeries();
    }

    public class FastLineSeries : ChartSeries
    {
        protected override Freezable CreateInstanceCore() => new FastLineSeries();
    }

    [System.Windows.Markup.ContentProperty(nameof(Series))]
    public class SfChart : FrameworkElement
    {
        public static readonly DependencyProperty PrimaryAxisProperty = DependencyProperty.Register(
            nameof(PrimaryAxis), typeof(ChartAxis), typeof(SfChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SecondaryAxisProperty = DependencyProperty.Register(
            nameof(SecondaryAxis), typeof(ChartAxis), typeof(SfChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(FreezableCollection<ChartSeries>), typeof(SfChart), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public SfChart()
        {
            Series = new FreezableCollection<ChartSeries>();
        }

        public ChartAxis PrimaryAxis
        {
            get => (ChartAxis)GetValue(PrimaryAxisProperty);
            set => SetValue(PrimaryAxisProperty, value);
        }

        public ChartAxis SecondaryAxis
        {
            get => (ChartAxis)GetValue(SecondaryAxisProperty);
            set => SetValue(SecondaryAxisProperty, value);
        }

        public FreezableCollection<ChartSeries> Series
        {
            get => (FreezableCollection<ChartSeries>)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            var lines = Series.Select(series => (series, items: series.ItemsSource?.Cast<object>().ToList())).Where(s => s.items?.Count > 0).ToList();
            if (lines.Count == 0) return;

            var (minX, maxX) = (PrimaryAxis ?? new CategoryAxis()).VisibleRange(0, lines.Max(s => s.items.Count) - 1);
            var values = lines.Select(s => s.items.Select(item => Value(item, s.series.YBindingPath)).ToList()).ToList();
            var (minY, maxY) = (SecondaryAxis ?? new NumericalAxis()).VisibleRange(values.Min(v => v.Min()), values.Max(v => v.Max()));

            for (var i = 0; i < lines.Count; i++)
            {
                var geometry = new StreamGeometry();
                using (var context = geometry.Open())
                {
                    var first = true;
                    for (var x = (int)Math.Ceiling(minX); x <= Math.Min(maxX, values[i].Count - 1); x++)
                    {
                        var point = new Point(
                            (x - minX) / Math.Max(1, maxX - minX) * ActualWidth,
                            ActualHeight - (values[i][x] - minY) / Math.Max(1, maxY - minY) * ActualHeight);
                        if (first) context.BeginFigure(point, false, false);
                        else context.LineTo(point, true, false);
                        first = false;
                    }
                }

                drawingContext.DrawGeometry(null, new Pen(lines[i].series.Interior, 1.5), geometry);
            }
        }

        private static double Value(object item, string path)
        {
            return Convert.ToDouble(item.GetType().GetProperty(path)?.GetValue(item) ?? 0.0);
        }
    }
}
