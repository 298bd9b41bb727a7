/*
 * Maps a bool to Visibility and back for bindings, steered by the parameter string. "Invert" flips
 * the meaning, and "Hide" makes false give Hidden instead of Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    public class VisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = (bool)value;

            // The parameter holds a single keyword, so "Invert" and "Hide" cannot be combined;
            // true with "Invert" gives Collapsed.
            if (parameter != null && parameter.Equals("Invert"))
            {
                isVisible = !isVisible;
            }

            Visibility modeOfInvisibility = Visibility.Collapsed;
            if (parameter != null && parameter.Equals("Hide"))
            {
                modeOfInvisibility = Visibility.Hidden;
            }

            return isVisible ? Visibility.Visible : modeOfInvisibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;

            // Hidden and Collapsed both read back as false.
            bool isVisible = visibility == Visibility.Visible;

            if (parameter != null && parameter.Equals("Invert"))
            {
                isVisible = !isVisible;
            }

            return isVisible;
        }

        #endregion IValueConverter Members
    }
}
