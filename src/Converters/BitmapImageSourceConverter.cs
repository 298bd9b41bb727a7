using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    /// Turns a System.Drawing Bitmap into a WPF ImageSource by way of PNG bytes.
    /// </summary>
    [ValueConversion(typeof(object), typeof(ImageSource))]
    public class BitmapImageSourceConverter : ImageSourceConverter, IValueConverter
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance throw an exception When value is null.
        /// </summary>
        /// <value>
        /// true if this instance exception when null; otherwise, false .
        /// </value>
        public bool ExceptionWhenNull { get; set; } = true;

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(Bitmap))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                if (ExceptionWhenNull)
                {
                    throw new Exception("Cannot convert null value", GetConvertFromException(value));
                }
                else
                {
                    return null;
                }
            }

            var bitmap = value as Bitmap;
            if (bitmap != null)
            {
                // Convert to stream and use file format converter
                MemoryStream memoryStream = new MemoryStream();
                bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                // The stream must be rewound before the decoder reads it. It is not disposed here
                // because the decoded image may still read from it.
                memoryStream.Position = 0;

                return ConvertFrom(null, culture, memoryStream);
            }

            // Non-bitmap values give null rather than being passed to the base converter.
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
