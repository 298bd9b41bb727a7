using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace Maps.Plugins.Views
{
    public partial class AdjustedImageControl : UserControl
    {
        public AdjustedImageControl()
        {
            // Loads the XAML and creates the AdjustedImage field, so it must run before that field
            // is used.
            this.InitializeComponent();
        }

        /// <summary>
        /// None of these registrations has a change callback or coercion, so any value is stored as
        /// given, including Min above Max or a negative depth.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(1.0));

        /// <summary>
        /// Registered as int, so a double passed to SetValue throws rather than converting.
        /// </summary>
        public static readonly DependencyProperty PixelDepthProperty =
            DependencyProperty.Register("PixelDepth",
                typeof(int),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(8)
            );

        /// <summary>
        /// Not linked to PixelDepth, so changing one leaves the other as set. The defaults agree:
        /// 2^8 - 1 = 255. A 16-bit depth would pair with 65535.
        /// </summary>
        public static readonly DependencyProperty PixelRangeMaxProperty =
            DependencyProperty.Register("PixelRangeMax",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(255.0)
            );

        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0));

        /// <summary>
        /// Bindings, styles and XAML call GetValue/SetValue directly and skip this wrapper, so
        /// logic added here would not run for them.
        /// </summary>
        public double Min
        {
            get { return (double)this.GetValue(MinProperty); }
            set { this.SetValue(MinProperty, value); }
        }

        public double Max
        {
            get { return (double)this.GetValue(MaxProperty); }
            set { this.SetValue(MaxProperty, value); }
        }

        public int PixelDepth
        {
            get { return (int)this.GetValue(PixelDepthProperty); }
            set { this.SetValue(PixelDepthProperty, value); }
        }

        public double PixelRangeMax
        {
            get { return (double)this.GetValue(PixelRangeMaxProperty); }
            set { this.SetValue(PixelRangeMaxProperty, value); }
        }

        public double Brightness
        {
            get { return (double)this.GetValue(BrightnessProperty); }
            set { this.SetValue(BrightnessProperty, value); }
        }

        public double Contrast
        {
            get { return (double)this.GetValue(ContrastProperty); }
            set { this.SetValue(ContrastProperty, value); }
        }

        /// <summary>
        /// The default 1.0 is the neutral gamma: x^1 = x, so 0.5 stays 0.5.
        /// </summary>
        public static readonly DependencyProperty GammaProperty =
            DependencyProperty.Register("Gamma",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(1.0)
            );

        public static readonly DependencyProperty MainColorProperty =
            DependencyProperty.Register("MainColor",
                typeof(Color),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(Colors.White)
            );

        public double Gamma
        {
            get { return (double)this.GetValue(GammaProperty); }
            set { this.SetValue(GammaProperty, value); }
        }

        public Color MainColor
        {
            get { return (Color)this.GetValue(MainColorProperty); }
            set { this.SetValue(MainColorProperty, value); }
        }

        /// <summary>
        /// Typed as BitmapSource, so other ImageSource kinds such as DrawingImage cannot be
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource",
                typeof(BitmapSource),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(null)
            );

        public BitmapSource ImageSource
        {
            get { return (BitmapSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }
    }
}
