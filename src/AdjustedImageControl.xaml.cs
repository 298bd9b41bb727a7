/*
 * Redisplays a bitmap as a tinted greyscale image after level, contrast, brightness and gamma
 * adjustment. Every dependency property registers the same change callback, so setting any of them
 * rebuilds the shown image at once through UpdateAdjustedImage. That method converts the source to
 * 8- or 16-bit grey and fills a lookup table by calling AdjustedColor once per possible grey
 * value. It then maps each pixel through the table into a Bgr32 bitmap and assigns it to
 * AdjustedImage. Nothing is cached between updates, so each change repeats the whole conversion.
 */
using System;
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
            // Loads the markup that provides AdjustedImage, the element UpdateAdjustedImage writes
            // its result to.
            this.InitializeComponent();
        }

        /// <summary>
        /// None of these registrations has coercion, so any value is stored as given, including
        /// Min above Max or a negative depth. Each change recomputes the shown image.
        /// </summary>
        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0, AdjustmentChanged));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(1.0, AdjustmentChanged));

        /// <summary>
        /// Only compared with 8: any depth above 8 selects Gray16 and a 65536-entry table, and any
        /// other value selects Gray8.
        /// </summary>
        public static readonly DependencyProperty PixelDepthProperty =
            DependencyProperty.Register("PixelDepth",
                typeof(int),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(8, AdjustmentChanged)
            );

        /// <summary>
        /// The divisor for every grey value in AdjustedColor. With the default of 255, an 8-bit
        /// value of 255 gives a fraction of 1.0.
        /// </summary>
        public static readonly DependencyProperty PixelRangeMaxProperty =
            DependencyProperty.Register("PixelRangeMax",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(255.0, AdjustmentChanged)
            );

        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0, AdjustmentChanged));

        public static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(0.0, AdjustmentChanged));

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

        public static readonly DependencyProperty GammaProperty =
            DependencyProperty.Register("Gamma",
                typeof(double),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(1.0, AdjustmentChanged)
            );

        /// <summary>
        /// Only the R, G and B channels are used, because the output format has no alpha.
        /// </summary>
        public static readonly DependencyProperty MainColorProperty =
            DependencyProperty.Register("MainColor",
                typeof(Color),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(Colors.White, AdjustmentChanged)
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

        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource",
                typeof(BitmapSource),
                typeof(AdjustedImageControl),
                new UIPropertyMetadata(null, AdjustmentChanged)
            );

        public BitmapSource ImageSource
        {
            get { return (BitmapSource)this.GetValue(ImageSourceProperty); }
            set { this.SetValue(ImageSourceProperty, value); }
        }

        /// <summary>
        /// The shared callback for every property above. The object it receives is always this
        /// control type, since each registration names it as owner.
        /// </summary>
        private static void AdjustmentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AdjustedImageControl)d).UpdateAdjustedImage();
        }

        /// <summary>
        /// Shows ImageSource as grey values of PixelDepth bits, each adjusted by AdjustedColor.
        /// </summary>
        private void UpdateAdjustedImage()
        {
            var source = this.ImageSource;
            // A null source clears the shown image instead of leaving the previous result in
            // place.
            if (source == null)
            {
                this.AdjustedImage.Source = null;
                return;
            }

            var sixteenBits = this.PixelDepth > 8;
            var grey = new FormatConvertedBitmap(source, sixteenBits ? PixelFormats.Gray16 : PixelFormats.Gray8, null, 0);
            int width = grey.PixelWidth, height = grey.PixelHeight, bytesPerPixel = sixteenBits ? 2 : 1;
            var greyPixels = new byte[width * height * bytesPerPixel];
            // The stride is width times bytes per pixel, so rows are packed with no padding and
            // exactly fill greyPixels.
            grey.CopyPixels(greyPixels, width * bytesPerPixel, 0);

            // Each pixel's raw grey value indexes this table, so AdjustedColor runs 256 or 65536
            // times instead of once per pixel.
            var colors = new int[sixteenBits ? 65536 : 256];
            for (var value = 0; value < colors.Length; value++)
            {
                colors[value] = this.AdjustedColor(value);
            }

            var pixels = new int[width * height];
            // Bytes 0x34 followed by 0x12 give the index 0x34 | 0x12 << 8 = 0x1234, which is 4660.
            for (var i = 0; i < pixels.Length; i++)
            {
                // Gray16 pixels are little-endian.
                pixels[i] = colors[sixteenBits ? greyPixels[2 * i] | greyPixels[2 * i + 1] << 8 : greyPixels[i]];
            }

            // Each int is stored little-endian, so its bytes fall in the Bgr32 order blue, green,
            // red, unused. The stride is width * 4, and the source DPI is kept so the result shows
            // at the same size.
            this.AdjustedImage.Source = BitmapSource.Create(width, height, source.DpiX, source.DpiY, PixelFormats.Bgr32, null, pixels, width * 4);
        }

        /// <summary>
        /// The Bgr32 colour of a pixel value. The value, as a fraction of PixelRangeMax, is
        /// stretched so that Min shows black and Max full MainColor; then contrast scales it about
        /// the middle (0 leaves it), brightness is added, and the result, clamped to 0..1, is raised
        /// to the power Gamma.
        /// </summary>
        private int AdjustedColor(int value)
        {
            // Example: with Min 0.2, Max 0.6, Contrast 1, Gamma 2 and white, the value 102 gives
            // fraction 0.4 and level 0.5. Contrast leaves 0.5 at 0.5, gamma gives 0.25, and each
            // channel becomes (int)(255 * 0.25) = 63.
            var fraction = value / this.PixelRangeMax;
            var range = this.Max - this.Min;
            // When Max is not above Min the stretch becomes a step: fractions at or above Min show
            // full colour, and lower fractions show black.
            var level = range > 0 ? (fraction - this.Min) / range : (fraction >= this.Min ? 1.0 : 0.0);
            level = (level - 0.5) * (1 + this.Contrast) + 0.5 + this.Brightness;
            // Clamping comes before Math.Pow so that a negative level never meets a fractional
            // Gamma, which would yield NaN.
            level = Math.Pow(Math.Max(0.0, Math.Min(1.0, level)), this.Gamma);
            var color = this.MainColor;
            // Each channel is truncated and then shifted, with red in bits 16 to 23. When level
            // lies in 0..1, each channel stays within 0..255 and does not spill into its
            // neighbour.
            return (int)(color.R * level) << 16 | (int)(color.G * level) << 8 | (int)(color.B * level);
        }
    }
}
