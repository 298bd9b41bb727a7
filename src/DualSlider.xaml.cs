/*
 * A two-thumb range control whose lower and upper sliders share one layout that is rearranged by
 * orientation. Public dependency properties carry the range, the selected values, gradient bounds,
 * segment bounds and colours. OnPropertyChanged reacts to the ones that shape the display by
 * recomputing derived values held in dependency properties with private accessors: gradient
 * offsets as fractions of the range, and star-sized lengths plus gradient offsets for the segment.
 * root_Loaded repeats orientation and segment setup once the control is loaded, because
 * UpdateOrientation reads template parts and ActualWidth/ActualHeight, which are only meaningful
 * after the template is applied and layout has run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Maps.Common.Types;

namespace Maps.Plugins.Views
{
    public partial class DualSlider : UserControl
    {
        /// <summary>
        /// Sets ValueMinColor as a local value, which outranks style setters, even though it equals
        /// the metadata default.
        /// </summary>
        public DualSlider()
        {
            InitializeComponent();
            ValueMinColor = Colors.Black;

            Loaded += DualSlider_Loaded;
        }

        private void DualSlider_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Minimum and Maximum normalise every offset and segment length, so a change to either
        /// triggers a full recompute in OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 0.0,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public double Minimum
        {
            get { return (double) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// When Maximum equals Minimum, the offset and segment calculations fall back to 0 instead
        /// of dividing by zero.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 1.0,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public double Maximum
        {
            get { return (double) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Registered to bind two-way by default, so a plain binding in markup writes each change
        /// back to its source as it happens, without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty ValueMinProperty =
            DependencyProperty.Register("ValueMin", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 0.0,
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                });

        public double ValueMin
        {
            get { return (double) GetValue(ValueMinProperty); }
            set { SetValue(ValueMinProperty, value); }
        }

        public static readonly DependencyProperty ValueMaxProperty =
            DependencyProperty.Register("ValueMax", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 1.0,
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                });

        public double ValueMax
        {
            get { return (double) GetValue(ValueMaxProperty); }
            set { SetValue(ValueMaxProperty, value); }
        }

        /// <summary>
        /// Given in range units; UpdateMinOffset turns it into a fraction of the range for
        /// MinOffset.
        /// </summary>
        public static readonly DependencyProperty GradientMinProperty =
            DependencyProperty.Register("GradientMin", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 0.0,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public double GradientMin
        {
            get { return (double) GetValue(GradientMinProperty); }
            set { SetValue(GradientMinProperty, value); }
        }

        public static readonly DependencyProperty GradientMaxProperty =
            DependencyProperty.Register("GradientMax", typeof (double), typeof (DualSlider),
                new FrameworkPropertyMetadata
                {
                    DefaultValue = 1.0,
                    DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
                });

        public double GradientMax
        {
            get { return (double) GetValue(GradientMaxProperty); }
            set { SetValue(GradientMaxProperty, value); }
        }

        /// <summary>
        /// Defaults to Horizontal, matching the IsHorizontal/IsVertical defaults; an untouched
        /// default raises no property change, so the initial layout comes from root_Loaded.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof (Orientation), typeof (DualSlider),
            new UIPropertyMetadata(Orientation.Horizontal));

        public Orientation Orientation
        {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register(
            "SmallChange", typeof (double), typeof (DualSlider), new UIPropertyMetadata(1.0));

        public double SmallChange
        {
            get { return (double) GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register(
            "LargeChange", typeof (double), typeof (DualSlider), new UIPropertyMetadata(10.0));

        public double LargeChange
        {
            get { return (double) GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        /// <summary>
        /// Routes each property change to the updates that depend on it; colour, value,
        /// SegmentVisible, step and flag properties fall through without work.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == OrientationProperty)
            {
                UpdateOrientation();
            }

            if (e.Property == GradientMinProperty)
            {
                UpdateMinOffset();
            }

            if (e.Property == GradientMaxProperty)
            {
                UpdateMaxOffset();
            }

            // Both offsets and the segment lengths divide by Maximum - Minimum, so a range change
            // invalidates all of them.
            if (e.Property == MinimumProperty || e.Property == MaximumProperty)
            {
                UpdateMinOffset();
                UpdateMaxOffset();
                UpdateSegmentGridLengths();
            }

            // Segment bounds feed both the lengths and the segment offsets, while segment gradient
            // bounds feed only the offsets, but the one method recomputes all five values.
            if (e.Property == SegmentMinProperty
                || e.Property == SegmentMaxProperty
                || e.Property == SegmentGradientMinProperty
                || e.Property == SegmentGradientMaxProperty)
            {
                UpdateSegmentGridLengths();
            }
        }

        /// <summary>
        /// Derives the two flags from Orientation, then sets margins, alignments and the content
        /// grid's cross-axis size, then collapses the template backgrounds and refreshes both
        /// offsets.
        /// </summary>
        private void UpdateOrientation()
        {
            IsHorizontal = Orientation == Orientation.Horizontal;
            IsVertical = Orientation == Orientation.Vertical;

            // The 8-pixel margin falls at opposite ends: horizontally the upper slider is inset on
            // the left and the lower one on the right; vertically the upper is inset at the bottom
            // and the lower at the top.
            UpperSlider.Margin = IsHorizontal
                ? new Thickness(8.0, 0.0, 0.0, 0.0)
                : new Thickness(0.0, 0.0, 0.0, 8.0);
            LowerSlider.Margin = IsHorizontal
                ? new Thickness(0.0, 0.0, 8.0, 0.0)
                : new Thickness(0.0, 8.0, 0.0, 0.0);

            // The main axis goes back to Stretch, undoing the alignment of an earlier orientation.
            if (IsHorizontal)
            {
                UpperSlider.VerticalAlignment = VerticalAlignment.Center;
                LowerSlider.VerticalAlignment = VerticalAlignment.Center;
                UpperSlider.HorizontalAlignment = HorizontalAlignment.Stretch;
                LowerSlider.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
            else
            {
                UpperSlider.HorizontalAlignment = HorizontalAlignment.Center;
                LowerSlider.HorizontalAlignment = HorizontalAlignment.Center;
                UpperSlider.VerticalAlignment = VerticalAlignment.Stretch;
                LowerSlider.VerticalAlignment = VerticalAlignment.Stretch;
            }

            // The cross axis is pinned to the control's current ActualWidth or ActualHeight, which
            // are 0 before the first layout pass; NaN returns the main axis to automatic sizing.
            // The pinned size is a snapshot taken at this call.
            if (IsVertical)
            {
                ContentGrid.Width = ActualWidth;
                ContentGrid.Height = double.NaN;
            }
            else
            {
                ContentGrid.Height = ActualHeight;
                ContentGrid.Width = double.NaN;
            }

            UpdateBackgroundThumbs();
            UpdateMinOffset();
            UpdateMaxOffset();
        }

        /// <summary>
        /// FindName or the Border cast gives null when a slider's template has not been applied or
        /// has no Border named TrackBackground, and UpdateVisibility then leaves that slider alone.
        /// </summary>
        private void UpdateBackgroundThumbs()
        {
            // Update hardcoded template border visibility.
            var backgroundFrom = LowerSlider.Template.FindName("TrackBackground", LowerSlider) as Border;
            var backgroundTo = UpperSlider.Template.FindName("TrackBackground", UpperSlider) as Border;
            UpdateVisibility(backgroundFrom);
            UpdateVisibility(backgroundTo);
        }

        private void UpdateVisibility(Border trackBackground)
        {
            if (trackBackground != null)
            {
                trackBackground.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// UpdateOrientation overwrites both flags from Orientation each time it runs, so values
        /// set from outside last only until then.
        /// </summary>
        public static readonly DependencyProperty IsVerticalProperty =
            DependencyProperty.Register("IsVertical", typeof (bool), typeof (DualSlider),
                new UIPropertyMetadata(false));

        public bool IsVertical
        {
            get { return (bool) GetValue(IsVerticalProperty); }
            set { SetValue(IsVerticalProperty, value); }
        }

        public static readonly DependencyProperty IsHorizontalProperty =
            DependencyProperty.Register("IsHorizontal", typeof (bool), typeof (DualSlider),
                new UIPropertyMetadata(true));

        public bool IsHorizontal
        {
            get { return (bool) GetValue(IsHorizontalProperty); }
            set { SetValue(IsHorizontalProperty, value); }
        }

        /// <summary>
        /// Covers properties still at their defaults, which never raised a change, and changes made
        /// before the template and layout existed.
        /// </summary>
        private void root_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateOrientation();
            UpdateSegmentGridLengths();
        }

        /// <summary>
        /// Recomputes MinOffset from the current GradientMin and range; the slider's new value in e
        /// is not read here.
        /// </summary>
        private void LowerSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateMinOffset();
        }

        /// <summary>
        /// Maps GradientMin onto the range with no clamping: with Minimum 0 and Maximum 200,
        /// GradientMin 50 gives 0.25 and GradientMin 250 gives 1.25. When DoubleEqualsWithDelta
        /// reports the bounds equal, the result is 0 rather than a division by zero.
        /// </summary>
        private void UpdateMinOffset()
        {
            MinOffset = Decimal.DoubleEqualsWithDelta(Minimum, Maximum)
                ? 0.0
                : (GradientMin - Minimum) / (Maximum - Minimum);
        }

        /// <summary>
        /// Like the lower handler, this reads GradientMax and the range, not the value carried in
        /// e.
        /// </summary>
        private void UpperSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateMaxOffset();
        }

        /// <summary>
        /// Same mapping for GradientMax: in 0..200, GradientMax 150 gives 0.75. An empty range
        /// gives 0, so both offsets then coincide.
        /// </summary>
        private void UpdateMaxOffset()
        {
            MaxOffset = Decimal.DoubleEqualsWithDelta(Minimum, Maximum)
                ? 0.0
                : (GradientMax - Minimum) / (Maximum - Minimum);
        }

        /// <summary>
        /// The field is public for registration while the CLR accessor is private, so outside code
        /// reaches the value only through the property system. The defaults of 0 and 1 span the
        /// full range until the first recompute.
        /// </summary>
        public static readonly DependencyProperty MinOffsetProperty =
            DependencyProperty.Register("MinOffset", typeof (double), typeof (DualSlider),
                new UIPropertyMetadata(0.0));

        private double MinOffset
        {
            get { return (double) GetValue(MinOffsetProperty); }
            set { SetValue(MinOffsetProperty, value); }
        }

        public static readonly DependencyProperty MaxOffsetProperty = DependencyProperty.Register("MaxOffset", typeof (double),
            typeof (DualSlider), new UIPropertyMetadata(1.0));

        private double MaxOffset
        {
            get { return (double) GetValue(MaxOffsetProperty); }
            set { SetValue(MaxOffsetProperty, value); }
        }

        /// <summary>
        /// Colour properties cause no recompute in OnPropertyChanged, since no derived value
        /// depends on them.
        /// </summary>
        public static readonly DependencyProperty ValueMinColorProperty =
            DependencyProperty.Register("ValueMinColor", typeof (Color), typeof (DualSlider),
                new UIPropertyMetadata(Colors.Black));

        public Color ValueMinColor
        {
            get { return (Color) GetValue(ValueMinColorProperty); }
            set { SetValue(ValueMinColorProperty, value); }
        }

        public static readonly DependencyProperty ValueMaxColorProperty =
            DependencyProperty.Register("ValueMaxColor", typeof (Color), typeof (DualSlider),
                new UIPropertyMetadata(Colors.White));

        public Color ValueMaxColor
        {
            get { return (Color) GetValue(ValueMaxColorProperty); }
            set { SetValue(ValueMaxColorProperty, value); }
        }

        public static readonly DependencyProperty SegmentVisibleProperty =
            DependencyProperty.Register("SegmentVisible", typeof (bool), typeof (DualSlider),
                new UIPropertyMetadata(false));

        public bool SegmentVisible
        {
            get { return (bool) GetValue(SegmentVisibleProperty); }
            set { SetValue(SegmentVisibleProperty, value); }
        }

        public static readonly DependencyProperty SegmentMinColorProperty =
            DependencyProperty.Register("SegmentMinColor", typeof (Color), typeof (DualSlider),
                new UIPropertyMetadata(Colors.Blue));

        public Color SegmentMinColor
        {
            get { return (Color) GetValue(SegmentMinColorProperty); }
            set { SetValue(SegmentMinColorProperty, value); }
        }

        public static readonly DependencyProperty SegmentMaxColorProperty =
            DependencyProperty.Register("SegmentMaxColor", typeof (Color), typeof (DualSlider),
                new UIPropertyMetadata(Colors.Green));

        public Color SegmentMaxColor
        {
            get { return (Color) GetValue(SegmentMaxColorProperty); }
            set { SetValue(SegmentMaxColorProperty, value); }
        }

        /// <summary>
        /// Segment bounds use the same units as Minimum and Maximum; UpdateSegmentGridLengths turns
        /// them into fractions of the range.
        /// </summary>
        public static readonly DependencyProperty SegmentMinProperty =
            DependencyProperty.Register("SegmentMin", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(0.0));

        public double SegmentMin
        {
            get { return (double)GetValue(SegmentMinProperty); }
            set { SetValue(SegmentMinProperty, value); }
        }

        public static readonly DependencyProperty SegmentMaxProperty =
            DependencyProperty.Register("SegmentMax", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(1.0));

        public double SegmentMax
        {
            get { return (double)GetValue(SegmentMaxProperty); }
            set { SetValue(SegmentMaxProperty, value); }
        }

        /// <summary>
        /// These bounds become fractions of the segment's own extent, not of the whole range.
        /// </summary>
        public static readonly DependencyProperty SegmentGradientMinProperty =
            DependencyProperty.Register("SegmentGradientMin", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(0.0));

        public double SegmentGradientMin
        {
            get { return (double)GetValue(SegmentGradientMinProperty); }
            set { SetValue(SegmentGradientMinProperty, value); }
        }

        public static readonly DependencyProperty SegmentGradientMaxProperty =
            DependencyProperty.Register("SegmentGradientMax", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(1.0));

        public double SegmentGradientMax
        {
            get { return (double)GetValue(SegmentGradientMaxProperty); }
            set { SetValue(SegmentGradientMaxProperty, value); }
        }

        /// <summary>
        /// Normalises the segment bounds against the range and sizes three star lengths from those
        /// fractions, then maps the segment gradient bounds onto the segment itself.
        /// </summary>
        private void UpdateSegmentGridLengths()
        {
            double segmentMinDistance, segmentMaxDistance;
            // An empty range gives both fractions 0, so the min, max and central lengths become
            // 0*, 10* and 0*.
            if (!Decimal.DoubleEqualsWithDelta(Maximum, Minimum))
            {
                segmentMinDistance = (SegmentMin - Minimum) / (Maximum - Minimum);
                segmentMaxDistance = (SegmentMax - Minimum) / (Maximum - Minimum);
            }
            else
            {
                segmentMinDistance = 0.0;
                segmentMaxDistance = 0.0;
            }

            // Star sizes only need the right proportions; with Minimum 0, Maximum 100, SegmentMin
            // 20 and SegmentMax 60 the lengths are 2*, 4* and 4*. A segment that reaches outside
            // the range would yield a negative length, which GridLength rejects, so it gives 0*.
            SegmentMinGridLength = new GridLength(System.Math.Max(0.0, 10.0 * segmentMinDistance), GridUnitType.Star);
            SegmentMaxGridLength = new GridLength(System.Math.Max(0.0, 10.0 * (1.0 - segmentMaxDistance)), GridUnitType.Star);
            SegmentCentralGridLength = new GridLength(System.Math.Max(0.0, 10.0 * (segmentMaxDistance - segmentMinDistance)), GridUnitType.Star);
            

            // With SegmentMin 20 and SegmentMax 60, SegmentGradientMin 30 gives (30 - 20) / 40 =
            // 0.25 and SegmentGradientMax 50 gives 0.75. Equal segment bounds give 0 for both
            // instead of dividing by zero, and results are not clamped.
            if (!Decimal.DoubleEqualsWithDelta(SegmentMax,SegmentMin))
            {
                SegmentMinOffset = (SegmentGradientMin - SegmentMin) / (SegmentMax - SegmentMin);
                SegmentMaxOffset = (SegmentGradientMax - SegmentMin) / (SegmentMax - SegmentMin);
            }
            else
            {
                SegmentMinOffset = 0.0;
                SegmentMaxOffset = 0.0;
            }
        }

        /// <summary>
        /// The defaults 4*, 4* and 2* sum to 10*, the same total the update produces for a segment
        /// inside the range, with the central length taking 2 of the 10 parts.
        /// </summary>
        public static readonly DependencyProperty SegmentMinGridLengthProperty =
            DependencyProperty.Register("SegmentMinGridLength", typeof(GridLength), typeof(DualSlider),
                new UIPropertyMetadata(new GridLength(4.0, GridUnitType.Star)));

        private GridLength SegmentMinGridLength
        {
            get { return (GridLength)GetValue(SegmentMinGridLengthProperty); }
            set { SetValue(SegmentMinGridLengthProperty, value); }
        }

        public static readonly DependencyProperty SegmentMaxGridLengthProperty =
            DependencyProperty.Register("SegmentMaxGridLength", typeof(GridLength), typeof(DualSlider),
                new UIPropertyMetadata(new GridLength(4.0, GridUnitType.Star)));

        private GridLength SegmentMaxGridLength
        {
            get { return (GridLength)GetValue(SegmentMaxGridLengthProperty); }
            set { SetValue(SegmentMaxGridLengthProperty, value); }
        }

        public static readonly DependencyProperty SegmentCentralGridLengthProperty =
            DependencyProperty.Register("SegmentCentralGridLength", typeof(GridLength), typeof(DualSlider),
                new UIPropertyMetadata(new GridLength(2.0, GridUnitType.Star)));

        private GridLength SegmentCentralGridLength
        {
            get { return (GridLength)GetValue(SegmentCentralGridLengthProperty); }
            set { SetValue(SegmentCentralGridLengthProperty, value); }
        }


        /// <summary>
        /// The defaults of 0 and 1 span the whole segment until UpdateSegmentGridLengths first
        /// runs.
        /// </summary>
        public static readonly DependencyProperty SegmentMinOffsetProperty =
            DependencyProperty.Register("SegmentMinOffset", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(0.0));

        private double SegmentMinOffset
        {
            get { return (double)GetValue(SegmentMinOffsetProperty); }
            set { SetValue(SegmentMinOffsetProperty, value); }
        }

        public static readonly DependencyProperty SegmentMaxOffsetProperty =
            DependencyProperty.Register("SegmentMaxOffset", typeof(double), typeof(DualSlider),
                new UIPropertyMetadata(1.0));

        private double SegmentMaxOffset
        {
            get { return (double)GetValue(SegmentMaxOffsetProperty); }
            set { SetValue(SegmentMaxOffsetProperty, value); }
        }
    }
}
