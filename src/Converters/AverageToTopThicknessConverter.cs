/*
 * Works out the top margin that places an element at the mean position of two sliders. Each
 * slider's value is turned into a pixel offset and the two offsets are averaged. The result is
 * measured from the top of the first slider. Only Convert works, and ConvertBack throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
    public class AverageToTopThicknessConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The offset is found as ActualHeight × (Value - Minimum) / range.
            Func<Slider, double> getPosition = slider => slider.ActualHeight * ((slider.Value - slider.Minimum) / Math.Abs(slider.Maximum - slider.Minimum));
            IEnumerable<double> yPoints = values
                .Take(2)
                .Cast<Slider>()
                .Select(s => getPosition(s));
            double average = yPoints.Average();
            // For example, with sliders 100 px high on a 0–10 range and values 2 and 6, the
            // offsets are 20 and 60. Their mean is 40, so the top margin is 100 - 40 = 60.
            return new Thickness(0, values.Cast<Slider>().First().ActualHeight - average, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
