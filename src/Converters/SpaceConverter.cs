/*
 * Formats a byte count held in a long as text in binary units. The converter parameter is
 * "format;fallback". Format "long", or no parameter at all, shows the size in the largest fitting
 * unit followed by the exact byte count. "short" shows only the scaled size, and "roundedmb" first
 * rounds sizes above 1 MB up to whole megabytes and then uses the short form. Any other value or
 * format gives the fallback text, which is empty when none is given.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Maps.Plugins.Views.Converters
{
	/// <summary>
	/// The converter converts disk size information from decimal to string.
	/// </summary>
	/// <remarks>
	/// Sizes use binary units: KB is 1024 Bytes, MB is 1024*1024 Bytes, GB is 1024*1024*1024 Bytes and TB is 1024*1024*1024*1024 Bytes.
	/// </remarks>
	[ValueConversion(typeof(long), typeof(string))]
	public class SpaceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var paraStr = parameter != null ? parameter.ToString().Split(';') : null;
			var format = paraStr != null && paraStr.Length > 0 ? paraStr[0] : null;
			var default4err = paraStr != null && paraStr.Length > 1 ? paraStr[1] : string.Empty;
			if (value is long)
			{
				long sp = (long)value;

				if (format == null || format.ToLower() == "long")
				{
					// Grouped with the current culture, e.g. 1536 gives "1,536" in English.
					string strBytes = sp.ToString("N0", CultureInfo.CurrentCulture.NumberFormat);

					// Each threshold is strict, so exactly 1024 bytes stays in bytes and exactly 1
					// MB shows as "1024 KB".
					if (sp > (1024L * 1024 * 1024 * 1024))
					{
						return string.Format("{0:0.##} TB ({1} bytes)", (sp / (1024 * 1024 * 1024 * 1024.0)), strBytes);
					}

					if (sp > (1024L * 1024 * 1024))
					{
						return string.Format("{0:0.##} GB ({1} bytes)", (sp / (1024 * 1024 * 1024.0)), strBytes);
					}

					if (sp > (1024L * 1024))
					{
						return string.Format("{0:0.##} MB ({1} bytes)", (sp / (1024 * 1024.0)), strBytes);
					}

					if (sp > 1024)
					{
						// E.g. 1536 gives "1.5 KB (1,536 bytes)".
						return String.Format("{0:0.##} KB ({1} bytes)", (sp / (1.0 * 1024)), strBytes);
					}

					// Sizes up to 1024 bytes show only the raw count, without grouping.
					return String.Format("({0} bytes)", sp);
				}
				
				if (format.ToLower() == "roundedmb")
				{
					int unit = 1024 * 1024;
					if (sp > unit)
						sp = (long) Math.Ceiling(sp/(double)unit) * unit;
					format = "short";
				}

				if (format.ToLower() == "short")
				{
					if (sp > (1024L * 1024 * 1024 * 1024))
					{
						return string.Format("{0:0.##} TB", (sp / (1024 * 1024 * 1024 * 1024.0)));
					}

					if (sp > (1024L * 1024 * 1024))
					{
						return string.Format("{0:0.##} GB", (sp / (1024 * 1024 * 1024.0)));
					}

					if (sp > (1024L * 1024))
					{
						return string.Format("{0:0.##} MB", (sp / (1024 * 1024.0)));
					}

					if (sp > 1024)
					{
						return String.Format("{0:0.##} KB", (sp / (1.0 * 1024)));
					}

					return String.Format("{0} bytes", sp);
				}
			}
			
			return default4err;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Text is not parsed back; null is returned.
			return null;
		}
	}
}
