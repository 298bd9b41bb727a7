using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    /// <summary>
    ///  Converts a bool value into one of two specified objects.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(object))]
    public sealed class BoolToObjectConverter : IValueConverter
    {
        /// <summary>
        /// The value that will be returned when the converter's input is <c>true</c>.
        /// </summary>
        public object TrueValue { get; set; }

        /// <summary>
        /// The value that will be returned when the converter's input is <c>false</c>.
        /// </summary>
        public object FalseValue { get; set; }

        /// <summary>
        /// Initializes a default instance of the <see cref="BoolToObjectConverter"/> class.
        /// </summary>
        public BoolToObjectConverter()
        {
            // With no setup, the converter maps a bool to Visibility, with false becoming
            // Collapsed.
            this.TrueValue = Visibility.Visible;
            this.FalseValue = Visibility.Collapsed;
        }

        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property ( default Boolean).</param>
        /// <param name="parameter">Unused</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToBoolean turns null into false and throws on text that is not a bool.
            bool boolean = System.Convert.ToBoolean(value);

            if (!boolean)
            {
                return this.FalseValue;
            }

            return this.TrueValue;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType,
          object parameter, CultureInfo culture)
        {
            // TrueValue is checked first, so if both values are equal, ConvertBack always returns
            // true.
            if (object.Equals(value, this.TrueValue))
            {
                return true;
            }

            if (object.Equals(value, this.FalseValue))
            {
                return false;
            }

            // Any other value gives null, which a bool target cannot take.
            return null;
        }
        #endregion
    }
}
