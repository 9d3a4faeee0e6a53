/*
 * Draws up to two data series as polylines on a templated canvas, with axis labels and tick marks
 * laid out in two grids and a marker shown for the point nearest a tap. OnApplyTemplate looks up
 * the named template parts, hooks resize and tap handlers and renders once. Later renders come
 * from ItemsSource replacement, collection change events and resizes. RenderGraph lets each
 * GraphAxis take extremes from both series, turns canvas size into pixels per axis unit, and plots
 * every item. Each plotted item is kept in the points dictionary so the tap handler can map a
 * polyline vertex back to its source item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FetalDevelopment.Controls
{
    public class Graph : Control
    {
        /// <summary>
        /// AxisStroke fills every tick mark, and the larger of the left and right sides of
        /// AxisStrokeThickness pushes vertical ticks further right.
        /// </summary>
        public static readonly DependencyProperty AxisStrokeProperty = DependencyProperty.Register("AxisStroke", typeof(Brush), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty AxisStrokeThicknessProperty = DependencyProperty.Register("AxisStrokeThickness", typeof(Thickness), typeof(Graph), new PropertyMetadata(new Thickness()));
        public static readonly DependencyProperty PlotAreaStrokeProperty = DependencyProperty.Register("PlotAreaStroke", typeof(Brush), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty PlotAreaStroke2Property = DependencyProperty.Register("PlotAreaStroke2", typeof(Brush), typeof(Graph), new PropertyMetadata(null));

        /// <summary>
        /// Replacing the list runs ItemsSource_PropertyChanged, which moves the collection change
        /// subscription to the new list and re-renders.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IList), typeof(Graph), new PropertyMetadata(null, ItemsSource_PropertyChanged));

        public static readonly DependencyProperty HorizontalAxisProperty = DependencyProperty.Register("HorizontalAxis", typeof(GraphAxis), typeof(Graph), new PropertyMetadata(null));
        /// <summary>
        /// Names a public property that is read by reflection on each item, and is the path handed
        /// to the axis in SetExtremes.
        /// </summary>
        public static readonly DependencyProperty HorizontalAxisPathProperty = DependencyProperty.Register("HorizontalAxisPath", typeof(string), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty HorizontalAxisTemplateProperty = DependencyProperty.Register("HorizontalAxisTemplate", typeof(DataTemplate), typeof(Graph), new PropertyMetadata(null));

        public static readonly DependencyProperty VerticalAxisProperty = DependencyProperty.Register("VerticalAxis", typeof(GraphAxis), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalAxisPathProperty = DependencyProperty.Register("VerticalAxisPath", typeof(string), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty VerticalAxisTemplateProperty = DependencyProperty.Register("VerticalAxisTemplate", typeof(DataTemplate), typeof(Graph), new PropertyMetadata(null));

        public static readonly DependencyProperty PlotPointStyleProperty = DependencyProperty.Register("PlotPointStyle", typeof(Style), typeof(Graph), new PropertyMetadata(null));
        public static readonly DependencyProperty PlotPointTemplateProperty = DependencyProperty.Register("PlotPointTemplate", typeof(DataTemplate), typeof(Graph), new PropertyMetadata(null));

        /// <summary>
        /// Stays false until OnApplyTemplate has run, because before that the template parts are
        /// null and ItemsSource changes must not render.
        /// </summary>
        private bool _isContentLoaded;
        private Polyline PlotArea;
        private Polyline PlotArea2;
        private Canvas PlotCanvas;
        private Grid HorizontalPanel;
        private Grid VerticalPanel;

        /// <summary>
        /// Maps an "x;y" key, with each coordinate rounded to 4 decimals, to the source item
        /// plotted there. Rendering overwrites entries that have equal keys and leaves other
        /// entries in place.
        /// </summary>
        Dictionary<string, object> points = new Dictionary<string, object>(); 

        public Graph()
        {
            // Tells the framework to use the default style keyed by the Graph type, which supplies
            // the template and its named parts.
            DefaultStyleKey = typeof(Graph);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as casts give null when a part is missing; RenderGraph checks PlotArea and
            // PlotCanvas, but the handler wiring below requires PlotCanvas to be present.
            PlotArea = GetTemplateChild("PlotArea") as Polyline;
            PlotArea2 = GetTemplateChild("PlotArea2") as Polyline;
            PlotCanvas = GetTemplateChild("PlotCanvas") as Canvas;
            HorizontalPanel = GetTemplateChild("HorizontalPanel") as Grid;
            VerticalPanel = GetTemplateChild("VerticalPanel") as Grid;
            _isContentLoaded = true;

            // Removing before adding keeps handlers from stacking if the template is applied more
            // than once.
            SizeChanged -= OnGraphSizeChanged;
            PlotCanvas.MouseLeftButtonUp -= OnPlotCanvasTap;

            SizeChanged += OnGraphSizeChanged;
            PlotCanvas.MouseLeftButtonUp += OnPlotCanvasTap;

            RenderGraph();

            // Subscribing here covers a list that was set before the template loaded, when the
            // property callback returned early; the prior removal keeps this from double
            // subscribing.
            if (ItemsSource != null && ItemsSource is INotifyCollectionChanged)
            {
                (ItemsSource as INotifyCollectionChanged).CollectionChanged -= Graph_CollectionChanged;
                (ItemsSource as INotifyCollectionChanged).CollectionChanged += Graph_CollectionChanged;
            }
        }

        public Brush AxisStroke
        {
            get { return (Brush)GetValue(AxisStrokeProperty); }
            set { SetValue(AxisStrokeProperty, value); }
        }

        public Thickness AxisStrokeThickness
        {
            get { return (Thickness)GetValue(AxisStrokeThicknessProperty); }
            set { SetValue(AxisStrokeThicknessProperty, value); }
        }

        public Brush PlotAreaStroke
        {
            get { return (Brush)GetValue(PlotAreaStrokeProperty); }
            set { SetValue(PlotAreaStrokeProperty, value); }
        }

        public Brush PlotAreaStroke2
        {
            get { return (Brush)GetValue(PlotAreaStroke2Property); }
            set { SetValue(PlotAreaStroke2Property, value); }
        }

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Unsubscribes from the old list even before load; the new list is subscribed and rendered
        /// only once the template is in place.
        /// </summary>
        static void ItemsSource_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Graph)
            {
                Graph graph = d as Graph;
                if (e.OldValue is INotifyCollectionChanged)
                    (e.OldValue as INotifyCollectionChanged).CollectionChanged -= graph.Graph_CollectionChanged;
                if (!graph._isContentLoaded)
                    return;
                graph.OnItemsSourceChanged();
            }
        }

        private void OnItemsSourceChanged()
        {
            if (ItemsSource != null && ItemsSource is INotifyCollectionChanged)
            {
                (ItemsSource as INotifyCollectionChanged).CollectionChanged += Graph_CollectionChanged;
            }

            RenderGraph();
        }

        /// <summary>
        /// Every kind of change, whether add, remove or reset, causes a full re-render.
        /// </summary>
        private void Graph_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RenderGraph();
        }

        /// <summary>
        /// A plain property: assigning it neither renders nor subscribes to changes, so it takes
        /// effect on the next RenderGraph. It is drawn into PlotArea2 and also feeds the axis
        /// extremes.
        /// </summary>
        public IList ItemsSource2
        {
            get;
            set;
        }

        public GraphAxis HorizontalAxis
        {
            get { return (GraphAxis)GetValue(HorizontalAxisProperty); }
            set { SetValue(HorizontalAxisProperty, value); }
        }

        public string HorizontalAxisPath
        {
            get { return (string)GetValue(HorizontalAxisPathProperty); }
            set { SetValue(HorizontalAxisPathProperty, value); }
        }

        public DataTemplate HorizontalAxisTemplate
        {
            get { return (DataTemplate)GetValue(HorizontalAxisTemplateProperty); }
            set { SetValue(HorizontalAxisTemplateProperty, value); }
        }

        public GraphAxis VerticalAxis
        {
            get { return (GraphAxis)GetValue(VerticalAxisProperty); }
            set { SetValue(VerticalAxisProperty, value); }
        }

        public string VerticalAxisPath
        {
            get { return (string)GetValue(VerticalAxisPathProperty); }
            set { SetValue(VerticalAxisPathProperty, value); }
        }

        public DataTemplate VerticalAxisTemplate
        {
            get { return (DataTemplate)GetValue(VerticalAxisTemplateProperty); }
            set { SetValue(VerticalAxisTemplateProperty, value); }
        }

        public Style PlotPointStyle
        {
            get { return (Style)GetValue(PlotPointStyleProperty); }
            set { SetValue(PlotPointStyleProperty, value); }
        }

        public DataTemplate PlotPointTemplate
        {
            get { return (DataTemplate)GetValue(PlotPointTemplateProperty); }
            set { SetValue(PlotPointTemplateProperty, value); }
        }

        public void RenderGraph()
        {
            // Without the parts or axes there is nothing to clear or draw.
            if (PlotArea == null || PlotCanvas == null || HorizontalAxis == null || VerticalAxis == null)
                return;

            // Clearing comes before the data checks, so a null ItemsSource or path leaves an empty
            // graph rather than a stale one.
            PlotArea.Points.Clear();
            PlotArea2.Points.Clear();
            HorizontalPanel.Children.Clear();
            VerticalPanel.Children.Clear();

            if (ItemsSource == null || HorizontalAxisPath == null || VerticalAxisPath == null)
                return;

            // The same axis receives both series in turn; how extremes are combined is left to the
            // GraphAxis subclass, since the base SetExtremes does nothing.
            HorizontalAxis.SetExtremes(HorizontalAxisPath, ItemsSource);
            VerticalAxis.SetExtremes(VerticalAxisPath, ItemsSource);

            if (ItemsSource2 != null)
            {
                HorizontalAxis.SetExtremes(HorizontalAxisPath, ItemsSource2);
                VerticalAxis.SetExtremes(VerticalAxisPath, ItemsSource2);
            }

            // A canvas that has not been laid out yet has zero size; OnGraphSizeChanged renders
            // again once it has a size.
            if (HorizontalAxis.Items == null || VerticalAxis.Items == null || PlotCanvas.ActualWidth == 0 || PlotCanvas.ActualHeight == 0)
                return;

            // Offsets are pixels per axis unit. When Count is 0 the full extent is used, which
            // avoids a division by zero. For example, a width of 300 with Count 10 gives 30 pixels
            // per unit.
            double offsetX = PlotCanvas.ActualWidth;
            double offsetY = PlotCanvas.ActualHeight;

            if (HorizontalAxis.Count != 0)
            {
                offsetX = PlotCanvas.ActualWidth / HorizontalAxis.Count;
            }

            if (VerticalAxis.Count != 0)
            {
                offsetY = PlotCanvas.ActualHeight / VerticalAxis.Count;
            }

            _renderPolyLine(offsetX, offsetY, ItemsSource, PlotArea);

            if (ItemsSource2 != null)
            {
                _renderPolyLine(offsetX, offsetY, ItemsSource2, PlotArea2);
            }

            _renderHorizontalAxis();
            _renderVerticalAxis();
        }

        /// <summary>
        /// Builds one equal star-height row per axis item, each holding a tick mark and a label.
        /// </summary>
        private void _renderVerticalAxis()
        {
            VerticalPanel.RowDefinitions.Clear();

            int index = 0;
            foreach (object value in VerticalAxis.Items)
            {
                FrameworkElement valueHolder = null;

                if (VerticalAxisTemplate == null)
                {
                    // A FormatString such as N1 becomes the composite format {0:N1}.
                    string formatString = "{0}";
                    if (VerticalAxis.FormatString != null)
                    {
                        formatString = "{0:" + VerticalAxis.FormatString + "}";
                    }

                    valueHolder = new TextBlock { Text = string.Format(formatString, value) };
                }
                else
                {
                    valueHolder = new ContentControl { Content = value, ContentTemplate = VerticalAxisTemplate, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                }

                // The tick is 16 wide and right-aligned, and its negative right margin moves it
                // past the panel edge onto the axis line. With a thickness whose left side is 2
                // and right side is 3, the right margin is -11.
                var mark = new Rectangle { Width = 16, Fill = AxisStroke, Height = 2, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Center, Margin=new Thickness(0,0,-8-Math.Max(AxisStrokeThickness.Left,AxisStrokeThickness.Right),0) };

                VerticalPanel.Children.Add(mark);
                // Rows are filled in reverse so the first item lands in the bottom row, matching
                // plot y growing upward; with 5 items, index 0 goes to row 4.
                Grid.SetRow(mark, VerticalAxis.Items.Count - index - 1);
                Grid.SetRow(valueHolder, VerticalAxis.Items.Count - index - 1);
                VerticalPanel.Children.Add(valueHolder);
                VerticalPanel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                index++;
            }
        }

        /// <summary>
        /// Builds one column per axis item, each with a left-aligned tick and label at the column
        /// start.
        /// </summary>
        private void _renderHorizontalAxis()
        {
            HorizontalPanel.ColumnDefinitions.Clear();

            // Column weights are the smaller of the remaining share and unitValue, where the
            // remaining share starts at 1. With unitValue 0.4 and three items the widths are 0.4,
            // 0.4 and 0.2.
            double currentDateProcessed = 1;
            double unitValue = HorizontalAxis.GetUnitValue();

            int index = 0;
            foreach (object value in HorizontalAxis.Items)
            {
                FrameworkElement valueHolder = null;

                if (HorizontalAxisTemplate == null)
                {
                    string formatString = "{0}";
                    if (HorizontalAxis.FormatString != null)
                    {
                        formatString = "{0:" + HorizontalAxis.FormatString + "}";
                    }

                    valueHolder = new TextBlock { Text = string.Format(formatString, value) };
                }
                else
                {
                    valueHolder = new ContentControl { Content = value, ContentTemplate = HorizontalAxisTemplate, HorizontalAlignment = HorizontalAlignment.Left };
                }

                var mark = new Rectangle { Height = 16, Fill = AxisStroke, Width = 2, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left};

                HorizontalPanel.Children.Add(mark);
                Grid.SetColumn(mark, index);
                Grid.SetColumn(valueHolder, index);
                HorizontalPanel.Children.Add(valueHolder);
                if (currentDateProcessed > unitValue)
                {
                    HorizontalPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(unitValue, GridUnitType.Star) });
                }
                else
                {
                    HorizontalPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(currentDateProcessed, GridUnitType.Star) });
                }

                currentDateProcessed -= unitValue;
                index++;
            }
        }

        /// <summary>
        /// Maps each item to canvas coordinates through the axis offsets and appends it to the
        /// given polyline. An exception is thrown when an item's type lacks the named property.
        /// </summary>
        private void _renderPolyLine(double horizontalSeparation, double verticalSeparation, IList itemSource, Polyline plotArea)
        {
            foreach (object item in itemSource)
            {
                PropertyInfo horizontalProperty = item.GetType().GetProperty(HorizontalAxisPath);
                if (horizontalProperty == null)
                    throw new Exception("HorizontalAxisPath not found");

                object horizontalValue = horizontalProperty.GetValue(item, null);

                PropertyInfo verticalProperty = item.GetType().GetProperty(VerticalAxisPath);
                if (verticalProperty == null)
                    throw new Exception("VerticalAxisPath not found");

                object verticalValue = verticalProperty.GetValue(item, null);

                double x = horizontalSeparation * HorizontalAxis.GetPointOffset(horizontalValue);
                // Canvas y grows downward, so the value is flipped against the height; a height of
                // 200, a separation of 20 and an offset of 3 give y = 140.
                double y = PlotCanvas.ActualHeight - verticalSeparation * VerticalAxis.GetPointOffset(verticalValue);

                Point p = new Point(x, y);

                // Rounding to 4 decimals lets OnPlotCanvasTap rebuild the same key from the stored
                // Point; both sides format with the same culture.
                points[Math.Round(p.X, 4).ToString() + ";" + Math.Round(p.Y, 4).ToString()] = item;
                plotArea.Points.Add(p);

                Focus();
            }
        }

        /// <summary>
        /// Offsets depend on the canvas's actual size, so every resize redraws.
        /// </summary>
        void OnGraphSizeChanged(object sender, SizeChangedEventArgs e)
        {
            RenderGraph();
        }

        /// <summary>
        /// Picks the PlotArea vertex closest to the tap by horizontal distance only, so the second
        /// series never gets a marker.
        /// </summary>
        void OnPlotCanvasTap(object sender, MouseButtonEventArgs e)
        {
            Point tappedPoint = e.GetPosition(PlotCanvas);
            var graphPoint = PlotArea.Points.Select(p => new { Point = p, Distance = Math.Abs(tappedPoint.X - p.X) }).OrderBy(a => a.Distance).FirstOrDefault();

            // FirstOrDefault returns null when the polyline has no points.
            if (graphPoint == null)
                return;

            string key = Math.Round(graphPoint.Point.X, 4).ToString() + ";" + Math.Round(graphPoint.Point.Y, 4).ToString();
            // There is no marker when the vertex has no recorded source item.
            if (!points.ContainsKey(key))
                return;

            // The 10 by 10 marker shows the source item through PlotPointTemplate and is centred
            // on the vertex by the offsets below.
            var target = new GraphPoint { Width = 10, Height = 10, Style = PlotPointStyle, Content = points[key], ContentTemplate = PlotPointTemplate };

            Canvas.SetLeft(target, graphPoint.Point.X - target.Width / 2);
            Canvas.SetTop(target, graphPoint.Point.Y - target.Height / 2);

            PlotCanvas.Children.Add(target);

            // Each tap adds a new marker, and it stays on the canvas until it loses focus.
            target.Focus();
            target.LostFocus += OnPlotPointLostFocus;
        }

        /// <summary>
        /// Detaches its own handler and removes the marker from the canvas, so a marker is handled
        /// only once.
        /// </summary>
        void OnPlotPointLostFocus(object sender, RoutedEventArgs e)
        {
            var target = sender as ButtonBase;
            target.Background = new SolidColorBrush(Color.FromArgb(0x1, 0x0, 0x0, 0x0));
            target.LostFocus -= OnPlotPointLostFocus;
            PlotCanvas.Children.Remove(target);
        }
    }
}
