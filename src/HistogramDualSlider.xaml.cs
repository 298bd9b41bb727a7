/*
 * Provides a dual-thumb range slider drawn over a histogram and a colour gradient, laid out
 * horizontally or vertically. Dependency properties hold the data and settings, and the
 * OnPropertyChanged override sends each change to an update routine that recomputes derived values
 * or redraws part of the template. The derived offsets are themselves dependency properties, so
 * setting them feeds back through OnPropertyChanged and rebuilds the gradient brush. The histogram
 * is built once as a vertical polygon in a unit box, and the horizontal version comes from
 * rotating those points by 90 degrees. Each Loaded handler runs the updates once, after the
 * template elements they touch exist.
 */
using Maps.Common.Services;
using Maps.Common.Types;
using Maps.Plugins.Interfaces;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Maps.Plugins.Views
{
    public partial class HistogramDualSlider : UserControl
    {
        // These properties are used to display the histogram
        public static readonly DependencyProperty HistogramProperty = DependencyProperty.Register("Histogram", typeof(IHistogram), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = null });
        /// <summary>
        /// When true, UpdateHistogramPoints raises each normalized bin to the power 0.2 before
        /// plotting, which lifts small bins: 0.01 becomes about 0.40 while 1 stays 1.
        /// </summary>
        public static readonly DependencyProperty ParametricHistogramProperty = DependencyProperty.Register("ParametricHistogram", typeof(bool), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = false });
        public static readonly DependencyProperty HistogramStrokeProperty = DependencyProperty.Register("HistogramStroke", typeof(Brush), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = Brushes.Black });
        public static readonly DependencyProperty HistogramFillProperty = DependencyProperty.Register("HistogramFill", typeof(Brush), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = Brushes.White });

        /// <summary>
        /// Minimum and Maximum set the visible window of values. A change here recomputes both
        /// gradient offsets and the segment rows, and rebuilds the histogram for the new bin range.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 0.0, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 1.0, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
        /// <summary>
        /// Two-way by default, so a binding on these pushes edits back to its source without
        /// declaring Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ValueMinProperty = DependencyProperty.Register("ValueMin", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 0.0, BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
        public static readonly DependencyProperty ValueMaxProperty = DependencyProperty.Register("ValueMax", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 1.0, BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// The range of values represented by the gradient.
        /// </summary>
        public static readonly DependencyProperty GradientMinProperty = DependencyProperty.Register("GradientMin", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 0.0, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
        /// <summary>
        /// The range of values represented by the gradient.
        /// </summary>
        public static readonly DependencyProperty GradientMaxProperty = DependencyProperty.Register("GradientMax", typeof(double), typeof(HistogramDualSlider), new FrameworkPropertyMetadata() { DefaultValue = 1.0, DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
        /// <summary>
        /// Orientation of the control.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(HistogramDualSlider), new UIPropertyMetadata(System.Windows.Controls.Orientation.Horizontal));
        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register("SmallChange", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(1.0));
        /// <summary>
        /// Caps how many points the histogram plots. Zero means no cap; above zero,
        /// UpdateHistogramPoints merges neighbouring bins in groups when the window holds more bins
        /// than this.
        /// </summary>
        public static readonly DependencyProperty MaxBinsProperty = DependencyProperty.Register("MaxBins", typeof(int), typeof(HistogramDualSlider), new UIPropertyMetadata(0));
        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register("LargeChange", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(10.0));
        /// <summary>
        /// IsVertical and IsHorizontal are derived from Orientation in UpdateOrientation, and their
        /// defaults match the Horizontal default. UpdateGradient tests IsHorizontal first and
        /// applies the brush to only one border.
        /// </summary>
        public static readonly DependencyProperty IsVerticalProperty = DependencyProperty.Register("IsVertical", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty IsHorizontalProperty = DependencyProperty.Register("IsHorizontal", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(true));
        public static readonly DependencyProperty CanAdjustUpperSliderProperty = DependencyProperty.Register("CanAdjustUpperSlider", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(true));
        public static readonly DependencyProperty CanAdjustLowerSliderProperty = DependencyProperty.Register("CanAdjustLowerSlider", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(true));
        /// <summary>
        /// MinOffset and MaxOffset are where GradientMin and GradientMax fall as a fraction of
        /// Minimum..Maximum. They serve as gradient stop offsets, and each change rebuilds the
        /// brush.
        /// </summary>
        public static readonly DependencyProperty MinOffsetProperty = DependencyProperty.Register("MinOffset", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty MaxOffsetProperty = DependencyProperty.Register("MaxOffset", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(1.0));
        /// <summary>
        /// These two colours are used only for the two-stop brush that UpdateGradient builds when
        /// the lookup table service returns no brush.
        /// </summary>
        public static readonly DependencyProperty ValueMinColorProperty = DependencyProperty.Register("ValueMinColor", typeof(Color), typeof(HistogramDualSlider), new UIPropertyMetadata(Colors.Black));
        public static readonly DependencyProperty ValueMaxColorProperty = DependencyProperty.Register("ValueMaxColor", typeof(Color), typeof(HistogramDualSlider), new UIPropertyMetadata(Colors.White));
        /// <summary>
        /// Passed as-is to the lookup table service together with the two offsets. A change
        /// rebuilds the gradient.
        /// </summary>
        public static readonly DependencyProperty LutNameProperty = DependencyProperty.Register("LutName", typeof(string), typeof(HistogramDualSlider), new UIPropertyMetadata(null));

        /// <summary>
        /// The segment describes a second range, SegmentMin..SegmentMax. It is placed inside
        /// Minimum..Maximum as three star-sized rows by UpdateSegmentGridLengths.
        /// </summary>
        public static readonly DependencyProperty SegmentVisibleProperty = DependencyProperty.Register("SegmentVisible", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(false));
        public static readonly DependencyProperty SegmentMinColorProperty = DependencyProperty.Register("SegmentMinColor", typeof(Color), typeof(HistogramDualSlider), new UIPropertyMetadata(Colors.Blue));
        public static readonly DependencyProperty SegmentMaxColorProperty = DependencyProperty.Register("SegmentMaxColor", typeof(Color), typeof(HistogramDualSlider), new UIPropertyMetadata(Colors.Green));
        public static readonly DependencyProperty SegmentMinProperty = DependencyProperty.Register("SegmentMin", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty SegmentMaxProperty = DependencyProperty.Register("SegmentMax", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(1.0));

        /// <summary>
        /// Together with SegmentMin..SegmentMax, these give SegmentMinOffset and SegmentMaxOffset,
        /// which are fractions of the segment rather than of the whole range.
        /// </summary>
        public static readonly DependencyProperty SegmentGradientMinProperty = DependencyProperty.Register("SegmentGradientMin", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty SegmentGradientMaxProperty = DependencyProperty.Register("SegmentGradientMax", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(1.0));
        /// <summary>
        /// The defaults of 4*, 4* and 2* are what UpdateSegmentGridLengths produces for a segment
        /// from 0.4 to 0.6 of the range: 10*0.4, 10*(1-0.6) and 10*(0.6-0.4). All three are
        /// rewritten once the control is loaded.
        /// </summary>
        public static readonly DependencyProperty SegmentMinGridLengthProperty = DependencyProperty.Register("SegmentMinGridLength", typeof(GridLength), typeof(HistogramDualSlider), new UIPropertyMetadata(new GridLength(4, GridUnitType.Star)));
        public static readonly DependencyProperty SegmentMaxGridLengthProperty = DependencyProperty.Register("SegmentMaxGridLength", typeof(GridLength), typeof(HistogramDualSlider), new UIPropertyMetadata(new GridLength(4, GridUnitType.Star)));
        public static readonly DependencyProperty SegmentCentralGridLengthProperty = DependencyProperty.Register("SegmentCentralGridLength", typeof(GridLength), typeof(HistogramDualSlider), new UIPropertyMetadata(new GridLength(2, GridUnitType.Star)));
        /// <summary>
        /// Fractions of the segment's own span, set only by UpdateSegmentGridLengths.
        /// </summary>
        public static readonly DependencyProperty SegmentMinOffsetProperty = DependencyProperty.Register("SegmentMinOffset", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty SegmentMaxOffsetProperty = DependencyProperty.Register("SegmentMaxOffset", typeof(double), typeof(HistogramDualSlider), new UIPropertyMetadata(1.0));
        public static readonly DependencyProperty CentralLineVisibleProperty = DependencyProperty.Register("CentralLineVisible", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(true));
        public static readonly DependencyProperty ThumbNumberVisibleProperty = DependencyProperty.Register("ThumbNumberVisible", typeof(bool), typeof(HistogramDualSlider), new UIPropertyMetadata(true));

        /// <summary>
        /// Lut Service instance
        /// </summary>
        private ILookupTableService LookupTableService
        {
            // Resolved from the service locator on every access, with no cache. UpdateGradient
            // uses ?. on it, so a missing service leads to the fallback brush.
            get { return MapsServices.GetService<ILookupTableService>(); }
        }

        public HistogramDualSlider()
        {
            // Must run before anything touches the named template parts such as the borders,
            // sliders and polygons.
            InitializeComponent();
            // Gives the property a local value, which takes precedence over style setters. It
            // equals the registered default, so the effective value does not change and
            // OnPropertyChanged is not raised for it.
            ValueMinColor = Colors.Black;

            // Work that needs the template elements is deferred to Loaded, because property
            // changes that arrive during construction may come before the layout is ready.
            Loaded += HistogramDualSlider_Loaded;
        }

        /// <summary>
        /// Builds the gradient brush and the histogram polygons once, from whatever property values
        /// are set by load time.
        /// </summary>
        private void HistogramDualSlider_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateGradient();
            UpdateHistogramPoints();
        }

        public IHistogram Histogram
        {
            get { return (IHistogram)GetValue(HistogramProperty); }
            set { SetValue(HistogramProperty, value); }
        }

        public bool ParametricHistogram
        {
            get { return (bool)GetValue(ParametricHistogramProperty); }
            set { SetValue(ParametricHistogramProperty, value); }
        }

        public Brush HistogramStroke
        {
            get { return (Brush)GetValue(HistogramStrokeProperty); }
            set { SetValue(HistogramStrokeProperty, value); }
        }

        public Brush HistogramFill
        {
            get { return (Brush)GetValue(HistogramFillProperty); }
            set { SetValue(HistogramFillProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double ValueMin
        {
            get { return (double)GetValue(ValueMinProperty); }
            set { SetValue(ValueMinProperty, value); }
        }

        public double ValueMax
        {
            get { return (double)GetValue(ValueMaxProperty); }
            set { SetValue(ValueMaxProperty, value); }
        }

        /// <summary>
        /// The range of values represented by the gradient.
        /// </summary>
        public double GradientMin
        {
            get { return (double)GetValue(GradientMinProperty); }
            set { SetValue(GradientMinProperty, value); }
        }

        /// <summary>
        /// The range of values represented by the gradient.
        /// </summary>
        public double GradientMax
        {
            get { return (double)GetValue(GradientMaxProperty); }
            set { SetValue(GradientMaxProperty, value); }
        }

        /// <summary>
        /// Orientation of the control.
        /// </summary>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public int MaxBins
        {
            get { return (int)GetValue(MaxBinsProperty); }
            set { SetValue(MaxBinsProperty, value); }
        }

        public double LargeChange
        {
            get { return (double)GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        public bool IsVertical
        {
            get { return (bool)GetValue(IsVerticalProperty); }
            set { SetValue(IsVerticalProperty, value); }
        }

        public bool IsHorizontal
        {
            get { return (bool)GetValue(IsHorizontalProperty); }
            set { SetValue(IsHorizontalProperty, value); }
        }

        public bool CanAdjustUpperSlider
        {
            get { return (bool)GetValue(CanAdjustUpperSliderProperty); }
            set { SetValue(CanAdjustUpperSliderProperty, value); }
        }

        public bool CanAdjustLowerSlider
        {
            get { return (bool)GetValue(CanAdjustLowerSliderProperty); }
            set { SetValue(CanAdjustLowerSliderProperty, value); }
        }

        private double MinOffset
        {
            get { return (double)GetValue(MinOffsetProperty); }
            set { SetValue(MinOffsetProperty, value); }
        }

        private double MaxOffset
        {
            get { return (double)GetValue(MaxOffsetProperty); }
            set { SetValue(MaxOffsetProperty, value); }
        }

        public Color ValueMinColor
        {
            get { return (Color)GetValue(ValueMinColorProperty); }
            set { SetValue(ValueMinColorProperty, value); }
        }

        public Color ValueMaxColor
        {
            get { return (Color)GetValue(ValueMaxColorProperty); }
            set { SetValue(ValueMaxColorProperty, value); }
        }

        public string LutName
        {
            get { return (string)GetValue(LutNameProperty); }
            set { SetValue(LutNameProperty, value); }
        }


        public bool SegmentVisible
        {
            get { return (bool)GetValue(SegmentVisibleProperty); }
            set { SetValue(SegmentVisibleProperty, value); }
        }

        public Color SegmentMinColor
        {
            get { return (Color)GetValue(SegmentMinColorProperty); }
            set { SetValue(SegmentMinColorProperty, value); }
        }

        public Color SegmentMaxColor
        {
            get { return (Color)GetValue(SegmentMaxColorProperty); }
            set { SetValue(SegmentMaxColorProperty, value); }
        }

        public double SegmentMin
        {
            get { return (double)GetValue(SegmentMinProperty); }
            set { SetValue(SegmentMinProperty, value); }
        }

        public double SegmentMax
        {
            get { return (double)GetValue(SegmentMaxProperty); }
            set { SetValue(SegmentMaxProperty, value); }
        }

        public double SegmentGradientMin
        {
            get { return (double)GetValue(SegmentGradientMinProperty); }
            set { SetValue(SegmentGradientMinProperty, value); }
        }

        public double SegmentGradientMax
        {
            get { return (double)GetValue(SegmentGradientMaxProperty); }
            set { SetValue(SegmentGradientMaxProperty, value); }
        }

        private GridLength SegmentMinGridLength
        {
            get { return (GridLength)GetValue(SegmentMinGridLengthProperty); }
            set { SetValue(SegmentMinGridLengthProperty, value); }

        }
        private GridLength SegmentMaxGridLength
        {
            get { return (GridLength)GetValue(SegmentMaxGridLengthProperty); }
            set { SetValue(SegmentMaxGridLengthProperty, value); }
        }

        private GridLength SegmentCentralGridLength
        {
            get { return (GridLength)GetValue(SegmentCentralGridLengthProperty); }
            set { SetValue(SegmentCentralGridLengthProperty, value); }
        }

        private double SegmentMinOffset
        {
            get { return (double)GetValue(SegmentMinOffsetProperty); }
            set { SetValue(SegmentMinOffsetProperty, value); }
        }

        private double SegmentMaxOffset
        {
            get { return (double)GetValue(SegmentMaxOffsetProperty); }
            set { SetValue(SegmentMaxOffsetProperty, value); }
        }

        public bool CentralLineVisible
        {
            get { return (bool)GetValue(CentralLineVisibleProperty); }
            set { SetValue(CentralLineVisibleProperty, value); }
        }

        public bool ThumbNumberVisible
        {
            get { return (bool)GetValue(ThumbNumberVisibleProperty); }
            set { SetValue(ThumbNumberVisibleProperty, value); }
        }

        /// <summary>
        /// Routes each property change to its update routine. Several routines set other dependency
        /// properties and so re-enter this method. A Minimum change sets MinOffset, for example,
        /// which then rebuilds the gradient, and UpdateOrientation sets IsHorizontal and
        /// IsVertical, which does the same.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The chain is if/else, so each change runs only the first matching branch. Minimum
            // and Maximum need all four updates because offsets, segment rows and visible bins all
            // depend on the range.
            if (e.Property == OrientationProperty)
                UpdateOrientation();
            else if (e.Property == HistogramProperty || e.Property == ParametricHistogramProperty)
                UpdateHistogramPoints();
            else if (e.Property == GradientMinProperty)
                UpdateMinOffset();
            else if (e.Property == GradientMaxProperty)
                UpdateMaxOffset();
            else if (e.Property == MaxBinsProperty)
                UpdateHistogramPoints();
            else if (e.Property == MinimumProperty || e.Property == MaximumProperty)
            {
                UpdateMinOffset();
                UpdateMaxOffset();
                UpdateSegmentGridLengths();
                UpdateHistogramPoints();
            }
            else if (e.Property == SegmentMinProperty || e.Property == SegmentMaxProperty ||
                     e.Property == SegmentGradientMinProperty || e.Property == SegmentGradientMaxProperty)
            {
                UpdateSegmentGridLengths();
            }
            else if (e.Property == MinOffsetProperty || e.Property == MaxOffsetProperty ||
                     e.Property == IsHorizontalProperty || e.Property == IsVerticalProperty ||
                     e.Property == ValueMinColorProperty || e.Property == ValueMaxColorProperty ||
                     e.Property == LutNameProperty)
                UpdateGradient();
        }

        private void UpdateGradient()
        {
            // The LUT brush receives the same offsets as the fallback stops, so both kinds of
            // brush place their colour ramp between GradientMin and GradientMax.
            var brush = LookupTableService?.CreateGradientBrush(LutName, MinOffset, MaxOffset);

            if (brush == null)
            {
                // Fallback with two stops. For MinOffset 0.25 and MaxOffset 0.75, it is
                // ValueMinColor up to a quarter of the way, a blend in the middle, and
                // ValueMaxColor from three quarters onward.
                brush = new LinearGradientBrush();
                brush.GradientStops.Add(new GradientStop(ValueMinColor, MinOffset));
                brush.GradientStops.Add(new GradientStop(ValueMaxColor, MaxOffset));
            }

            if (IsHorizontal)
            {
                // Horizontal runs the gradient left to right, so offset 0 is at the left edge,
                // matching the left-to-right histogram.
                brush.StartPoint = new System.Windows.Point(0, 0.5);
                brush.EndPoint = new System.Windows.Point(1, 0.5);
                horizontalBorder.Background = brush;
            }
            else if (IsVertical)
            {
                // Vertical runs from bottom to top, so low values sit at the bottom, matching the
                // histogram where minBin is drawn at y = 1.
                brush.StartPoint = new System.Windows.Point(0.5, 1);
                brush.EndPoint = new System.Windows.Point(0.5, 0);
                verticalBorder.Background = brush;
            }
        }

        /// <summary>
        /// Builds the histogram as a closed polygon in a 0..1 box. It starts at the bottom-left
        /// corner, adds one point per shown bin, and ends at the top-left corner. The horizontal
        /// copy is made by rotating these points. With no Histogram, both polygons receive empty
        /// point collections.
        /// </summary>
        private void UpdateHistogramPoints()
        {
            PointCollection pc = new PointCollection();
            PointCollection horizontalPc;

            if (Histogram != null)
            {
                // Find the min bin and max bin
                var minBin = (int)((Histogram.NumBins - 1) * (Minimum - Histogram.MinPixelIntensity) / (Histogram.MaxPixelIntensity - Histogram.MinPixelIntensity));
                // The lower index is clamped only at 0 and the upper index only at NumBins - 1.
                // This clips a window that reaches past the histogram's own intensity range.
                if (minBin < 0) minBin = 0;

                // With Maximum 500 in the same example, this is (int)(255 * 0.5) = 127, giving
                // numBinsToShow = 127 - 25 + 1 = 103.
                var maxBin = (int)((Histogram.NumBins - 1) * (Maximum - Histogram.MinPixelIntensity) / (Histogram.MaxPixelIntensity - Histogram.MinPixelIntensity));
                if (maxBin > Histogram.NumBins - 1) maxBin = Histogram.NumBins - 1;
                int numBinsToShow = maxBin - minBin + 1;

                // Integer division: with 103 bins and MaxBins 50, each group holds 103 / 50 = 2
                // bins. The plotted count can therefore still exceed MaxBins slightly, because the
                // remainder is not spread.
                int binAggregation = 1;
                if (MaxBins != 0 && numBinsToShow > MaxBins)
                {
                    // If we exceed the max bin number then we'll aggregate bins together, effectively 
                    // showing a zoomed out histogram.
                    binAggregation = numBinsToShow / MaxBins;
                }

                // The first point goes at the bottom left
                pc.Add(new System.Windows.Point(0, 1));

                // Keeps the last bin index before the conversion to groups. It is passed to the
                // aggregation call along with the group index and the group size.
                var originalMaxBin = maxBin;
                // Turns bin indices into group indices by integer division. In the example, maxBin
                // becomes (25 + 103 - 1) / 2 = 63 and minBin becomes 25 / 2 = 12, so the loop
                // plots groups 12 to 63.
                maxBin = (minBin + numBinsToShow - 1) / binAggregation;
                minBin = minBin / binAggregation;

                for (int i = minBin; i <= maxBin; i++)
                {
                    double value;
                    if (binAggregation == 1)
                    {
                        // With no grouping, each bin is read on its own, so the loop indices are
                        // the original bin indices.
                        value = Histogram.GetNormalizedBin(i);
                    }
                    else
                    {
                        value = Histogram.GetAggregatedNormalizedBin(i, binAggregation, originalMaxBin);
                    }

                    if (ParametricHistogram)
                        value = Math.Pow(value, 0.2);

                    // Bins run from bottom to top: minBin sits at y = 1 and maxBin at y = 0. With
                    // minBin 0 and maxBin 4, bin 2 lands at y = 0.5. X is the normalized bin
                    // height, and Stretch="Fill" scales the 0..1 box to the control. A single
                    // bin divides by 1, not 0, and sits at y = 1.
                    pc.Add(new System.Windows.Point(value, 1.0 - ((double)(i - minBin)) / Math.Max(1, maxBin - minBin)));
                }

                // Then one last one at top left
                pc.Add(new System.Windows.Point(0, 0));
            }

            // Rotating by 90 degrees about (0.5, 0.5) maps (x, y) to (1 - y, x). The bottom-left
            // start (0, 1) becomes (0, 0), the top-left end (0, 0) becomes (1, 0), and minBin
            // moves to the left edge.
            horizontalPc = new PointCollection();
            for (int i = 0; i < pc.Count; i++)
            {
                horizontalPc.Add(RotatePoint(pc[i], new System.Windows.Point(0.5, 0.5), 90));
            }

            // Convert to Polygon points
            verticalHistogram.Points = pc;
            // The filled polygon and its outline receive the same points, in both orientations.
            verticalHistogramBorder.Points = pc;
            horizontalHistogram.Points = horizontalPc;
            horizontalHistogramBorder.Points = horizontalPc;

            // Runs after each rebuild, so the slider track backgrounds stay collapsed and do not
            // cover the histogram.
            UpdateBackgroundThumbs();
        }

        /// <summary>
        /// Standard 2D rotation of point about origin. Because WPF's y axis points down, a positive
        /// angle turns the point clockwise on screen.
        /// </summary>
        private System.Windows.Point RotatePoint(System.Windows.Point point, System.Windows.Point origin, float angleInDeg)
        {
            var angleInRad = angleInDeg * Math.PI / 180;

            var vector = point - origin;

            var result = new System.Windows.Vector
            {
                X = vector.X * Math.Cos(angleInRad) - vector.Y * Math.Sin(angleInRad),
                Y = vector.X * Math.Sin(angleInRad) + vector.Y * Math.Cos(angleInRad)
            };

            return result + origin;
        }

        private void UpdateOrientation()
        {
            // Both flags are set here, and each assignment re-enters OnPropertyChanged and
            // rebuilds the gradient for the new layout.
            IsHorizontal = Orientation == Orientation.Horizontal;
            IsVertical = Orientation == Orientation.Vertical;

            UpperSlider.Margin = (IsHorizontal) ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 0, 0);
            LowerSlider.Margin = (IsHorizontal) ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 0, 0);

            if (IsVertical)
            {
                // Fixes the width to the control's current ActualWidth and leaves the height
                // automatic. This is a one-off copy, not a binding, so the width does not follow
                // later resizes.
                ContentGrid.Width = this.ActualWidth;
                ContentGrid.Height = double.NaN;

                // Undoes the centring of an earlier horizontal layout, so the sliders span the
                // height.
                UpperSlider.VerticalAlignment = VerticalAlignment.Stretch;
                LowerSlider.VerticalAlignment = VerticalAlignment.Stretch;
            }
            else
            {
                // In horizontal layout, the grid's height follows the ActualHeight of the element
                // named ContentBorder through a binding, and the width is left automatic.
                System.Windows.Data.Binding binding = new System.Windows.Data.Binding("ActualHeight");
                binding.ElementName = "ContentBorder";
                ContentGrid.SetBinding(Grid.HeightProperty, binding);
                ContentGrid.Width = double.NaN;

                UpperSlider.VerticalAlignment = VerticalAlignment.Center;
                LowerSlider.VerticalAlignment = VerticalAlignment.Center;
            }
            // Re-hides the track backgrounds and recomputes the offsets and polygons for the new
            // layout. UpdateHistogramPoints calls UpdateBackgroundThumbs again at its end.
            UpdateBackgroundThumbs();
            UpdateMinOffset();
            UpdateMaxOffset();
            UpdateHistogramPoints();
        }

        private void UpdateBackgroundThumbs()
        {
            // FindName looks only inside the slider's applied template. The as-cast gives null
            // when the part is missing or is not a Border, and UpdateVisibility ignores null.
            Border lowerSliderBorderBackground = LowerSlider.Template.FindName("TrackBackground", LowerSlider) as Border;
            Border upperSliderBorderBackground = UpperSlider.Template.FindName("TrackBackground", UpperSlider) as Border;
            UpdateVisibility(lowerSliderBorderBackground);
            UpdateVisibility(upperSliderBorderBackground);
        }

        private void UpdateVisibility(System.Windows.Controls.Border trackBackground)
        {
            if (trackBackground != null)
            {
                trackBackground.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Sets up the orientation-dependent layout and then the segment rows, once the element's
        /// layout is available.
        /// </summary>
        private void root_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateOrientation();
            UpdateSegmentGridLengths();
        }

        /// <summary>
        /// Recomputes MinOffset from GradientMin and the range, not from the slider's new value, so
        /// the gradient follows GradientMin rather than the thumb.
        /// </summary>
        private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateMinOffset();
        }

        /// <summary>
        /// Places GradientMin as a fraction of Minimum..Maximum. With GradientMin 250 on 0..1000,
        /// MinOffset is 0.25. Values outside the range give offsets below 0 or above 1.
        /// </summary>
        private void UpdateMinOffset()
        {
            // When the helper reports Minimum and Maximum equal at the given precision, the offset
            // is set to 0 instead of dividing by a zero-width range.
            if (!Maps.Common.Types.Decimal.DoubleEqualsWithPrecision(Minimum, Maximum, 0))
                MinOffset = (GradientMin - Minimum) / (Maximum - Minimum);
            else
                MinOffset = 0;
        }

        /// <summary>
        /// As with the lower slider, only GradientMax and the range feed the result, not the thumb
        /// value.
        /// </summary>
        private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateMaxOffset();
        }

        private void UpdateMaxOffset()
        {
            if (!Maps.Common.Types.Decimal.DoubleEqualsWithPrecision(Minimum, Maximum, 0))
                MaxOffset = (GradientMax - Minimum) / (Maximum - Minimum);
            else
                MaxOffset = 0;
        }

        private void UpdateSegmentGridLengths()
        {
            // Double division does not throw on an empty range; it gives infinity or NaN, and
            // those values are replaced just below when Minimum and Maximum are equal.
            var min = (SegmentMin - Minimum) / (Maximum - Minimum);
            var max = (SegmentMax - Minimum) / (Maximum - Minimum);

            if (Maps.Common.Types.Decimal.DoubleEqualsWithPrecision(Maximum, Minimum, 0))
            {
                min = 0;
                max = 0;
            }

            // The three rows are star-sized in proportion to these fractions, with the top row
            // above the segment, the central row for the segment, and the bottom row below it. For
            // a segment of 20..60 on 0..100 the rows get 4*, 4* and 2*. The factor of 10 scales
            // every row equally, so it leaves the ratios unchanged. A segment that reaches outside
            // the range would give a negative length, which GridLength rejects, so it gives 0*.
            SegmentMinGridLength = new GridLength(Math.Max(0.0, 10.0 * min), GridUnitType.Star);
            SegmentMaxGridLength = new GridLength(Math.Max(0.0, 10.0 * (1.0 - max)), GridUnitType.Star);
            SegmentCentralGridLength = new GridLength(Math.Max(0.0, 10.0 * (max - min)), GridUnitType.Star);


            // Offsets of the segment gradient within the segment. With segment 20..60 and
            // SegmentGradientMin 30, SegmentMinOffset is (30 - 20) / 40 = 0.25. A segment of zero
            // width sets both offsets to 0 instead.
            if (!Maps.Common.Types.Decimal.DoubleEqualsWithPrecision(SegmentMax, SegmentMin, 5))
            {
                SegmentMinOffset = (SegmentGradientMin - SegmentMin) / (SegmentMax - SegmentMin);
                SegmentMaxOffset = (SegmentGradientMax - SegmentMin) / (SegmentMax - SegmentMin);
            }
            else
            {
                SegmentMinOffset = 0;
                SegmentMaxOffset = 0;
            }
        }
    }
}
