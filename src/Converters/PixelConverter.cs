/*
 * Shows an optional pixel count as "n px", or in megapixels above ten million. Edited text with an
 * optional kpx, mpx, gpx or px suffix is read back as an int pixel count.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	[ValueConversion(typeof(Int32?), typeof(String))]
	public class PixelConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value != null)
			{
				var pix = (Int32?)value;
				// Only counts over 10,000,000 switch to Mpx: 12,345,678 gives "12.35 Mpx", while
				// 10,000,000 stays "10000000 px".
				if (pix > 10 * 1000 * 1000)
				{
					return String.Format("{0:0.##} Mpx", pix.Value / (1000 * 1000.0));
				}

				return String.Format("{0} px", pix);
			}

			// Null shows as "?".
			return "?";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value != null)
			{
				var strPix = (string)value;

				// Suffixes are checked longest first, because "px" also occurs inside "kpx", "mpx"
				// and "gpx".
				int index = strPix.IndexOf("kpx", StringComparison.OrdinalIgnoreCase);
				if(index != -1)
				{
					return ConvertValue(strPix, index, 1000);
				}

				index = strPix.IndexOf("mpx", StringComparison.OrdinalIgnoreCase);
				if(index != -1)
				{
					return ConvertValue(strPix, index, 1000 * 1000);
				}

				index = strPix.IndexOf("gpx", StringComparison.OrdinalIgnoreCase);
				if(index != -1)
				{
					// Products past the int range, e.g. "3 gpx", are rejected in ConvertValue.
					return ConvertValue(strPix, index, 1000 * 1000 * 1000);
				}

				index = strPix.IndexOf("px", StringComparison.OrdinalIgnoreCase);
				if(index != -1)
				{
					return ConvertValue(strPix, index, 1);
				}

				// Text with no suffix is read as plain pixels.
				return ConvertValue(strPix, -1, 1);
			}
			
			return null;
		}

		public object ConvertValue(String stringValue, Int32 index, Int32 order)
		{
			// Only the text before the suffix is parsed and anything after it is ignored, so "2
			// kpx" gives 2000.
			String val = stringValue.Substring(0, index < 0 ? (stringValue.Length) : index).Trim();
			int result;
			if (Int32.TryParse(val, out result))
			{
				// Multiplied as long so the product cannot overflow before the range check.
				long pixels = (long)result * order;
				return pixels >= Int32.MinValue && pixels <= Int32.MaxValue ? (int)pixels : System.Windows.DependencyProperty.UnsetValue;
			}

			// Text that is not a whole number gives null.
			return null;
			
		}
	}
}
