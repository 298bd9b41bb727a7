// Stand-ins for the maker's Rendario application libraries: the configuration interfaces, the
// close protocol, the generic event arguments, the older Angle and Length value types, and the
// file name validation.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Rendario.Applications.Perseus.Interfaces
{
	public interface IConfigurationService
	{
		T GetSettings<T>();
	}

	public interface IUserInterfaceSettings
	{
		int[] CustomColors { get; set; }
	}

	public interface IScreenSaverSettings : INotifyPropertyChanged
	{
		bool ScreenSaverIsEnabled { get; }
		TimeSpan ScreenSaverTimeout { get; }
	}
}

namespace Rendario.Applications.Perseus.Base.Interfaces
{
	/// <summary>Something that asks to be closed, and is told when it is.</summary>
	public interface IClosing
	{
		event EventHandler Closing;
		bool IsClosing { get; }
		void SetClosed();
	}
}

namespace Rendario.Applications.Perseus.Base.Types
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; }
	}

	public struct Angle
	{
		public enum AngleUnit
		{
			Deg,
			Rad
		}

		private static readonly Regex Pattern = new Regex(@"^\s*([-+]?[0-9]*[.,]?[0-9]+(?:[eE][-+]?[0-9]+)?)\s*(°|deg|rad)?\s*$", RegexOptions.IgnoreCase);

		public double Degrees { get; private set; }

		public static Angle FromDegrees(double degrees) => new Angle { Degrees = degrees };

		/// <summary>
		/// Reads "12.5", "12.5°", "12.5 deg" or "0.2 rad"; a text without a unit is read in
		/// defaultUnit. Blank text gives true with a null result.
		/// </summary>
		public static bool TryParse(string text, AngleUnit defaultUnit, out Angle? result)
		{
			result = null;
			if (string.IsNullOrWhiteSpace(text))
				return true;
			var match = Pattern.Match(text);
			if (!match.Success || !double.TryParse(match.Groups[1].Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
				return false;
			var unit = match.Groups[2].Success ? (match.Groups[2].Value.ToLowerInvariant() == "rad" ? AngleUnit.Rad : AngleUnit.Deg) : defaultUnit;
			result = FromDegrees(unit == AngleUnit.Rad ? value * 180 / Math.PI : value);
			return true;
		}
	}

	public class Length
	{
		public enum LengthUnit
		{
			Empty,
			Meters,
			Millimeters,
			Micrometers,
			Nanometers,
			Picometers
		}

		private static readonly string[] Abbreviations = { "", "m", "mm", "µm", "nm", "pm" };
		private static readonly double[] Factors = { 1, 1, 1e-3, 1e-6, 1e-9, 1e-12 };

		public static Length Empty { get; } = new Length(0, LengthUnit.Empty);

		private readonly double value;
		private readonly LengthUnit unit;

		public Length(double value, LengthUnit unit)
		{
			this.value = value;
			this.unit = unit;
		}

		private double Meters => value * Factors[(int)unit];

		public override bool Equals(object obj) => obj is Length other && other.Meters == Meters;

		public override int GetHashCode() => Meters.GetHashCode();

		/// <summary>"&lt;number&gt; &lt;unit&gt;" in the unit the length was made with, such as "12.5 µm".</summary>
		public override string ToString()
		{
			return (value.ToString("0.######", CultureInfo.InvariantCulture) + " " + Abbreviations[(int)unit]).TrimEnd();
		}
	}
}

namespace Rendario.Applications.Common.Utils
{
	public static class FileNameHelper
	{
		/// <summary>
		/// True, with a message naming the label, when the name is empty or holds a character that
		/// a file name cannot hold.
		/// </summary>
		public static bool IsInvalid(string name, string label, out string message)
		{
			if (string.IsNullOrWhiteSpace(name))
			{
				message = label + " cannot be empty.";
				return true;
			}

			var invalid = name.IndexOfAny(Path.GetInvalidFileNameChars());
			if (invalid >= 0)
			{
				message = $"{label} cannot contain the character '{name[invalid]}'.";
				return true;
			}

			message = null;
			return false;
		}
	}
}
