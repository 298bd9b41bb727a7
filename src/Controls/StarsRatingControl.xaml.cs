/*
 * A rating control that shows a row of star images in RatingPanel, one per point of Maximum. The
 * first Value stars use FilledStar and the rest use EmptyStar. Every property callback calls
 * UpdateState, which throws away and rebuilds all the images, so a change to any of the four
 * properties redraws the whole row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Maps.Plugins.Views.Controls
{
    /// <summary>
    /// Interaction logic for StarsRatingControl.xaml
    /// </summary>
    public partial class StarsRatingControl : UserControl
    {
        public StarsRatingControl()
        {
            InitializeComponent();
            // Draws the default five empty stars. Both images default to null, so the stars stay
            // blank until FilledStar and EmptyStar are set.
            UpdateState();
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(
                    "Maximum",
                    typeof(int),
                    typeof(StarsRatingControl),
                    new FrameworkPropertyMetadata(5, MaximumChangedCallBack)
                );

        public static void MaximumChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as StarsRatingControl).UpdateState();
        }

        /// <summary>
        /// Value is not clamped to zero or to Maximum. UpdateState only compares each star index
        /// with it, so a negative Value shows every star empty and one above Maximum fills them
        /// all.
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                    "Value",
                    typeof(int),
                    typeof(StarsRatingControl),
                    new FrameworkPropertyMetadata(0, ValueChangedCallBack)
                );

        /// <summary>
        /// Rebuilds the star images whenever the rating or a star image changes.
        /// </summary>
        public static void ValueChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as StarsRatingControl).UpdateState();
        }

        /// <summary>
        /// Changing FilledStar or EmptyStar rebuilds the stars, as Maximum and Value do.
        /// </summary>
        public static readonly DependencyProperty FilledStarProperty =
            DependencyProperty.Register(
                    "FilledStar",
                    typeof(ImageSource),
                    typeof(StarsRatingControl),
                    new FrameworkPropertyMetadata(null, ValueChangedCallBack)
                );

        public ImageSource FilledStar
        {
            get { return (ImageSource)GetValue(FilledStarProperty); }
            set { SetValue(FilledStarProperty, value); }
        }

        public static readonly DependencyProperty EmptyStarProperty =
                    DependencyProperty.Register(
                            "EmptyStar",
                            typeof(ImageSource),
                            typeof(StarsRatingControl),
                            new FrameworkPropertyMetadata(null, ValueChangedCallBack)
                        );

        public ImageSource EmptyStar
        {
            get { return (ImageSource)GetValue(EmptyStarProperty); }
            set { SetValue(EmptyStarProperty, value); }
        }

        private void UpdateState()
        {
            // Clearing first keeps images from piling up across repeated calls.
            RatingPanel.Children.Clear();
            // With Maximum 5 and Value 3, stars 0 to 2 get FilledStar and stars 3 and 4 get
            // EmptyStar. A Maximum of zero or less leaves the panel empty.
            for (int i = 0; i < Maximum; i++)
            {
                RatingPanel.Children.Add(
                    new Image()
                    {
                        Source = i < Value ? FilledStar : EmptyStar
                    }
                );
            }
        }
    }
}
