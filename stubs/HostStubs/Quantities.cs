// Stand-ins for the maker's quantity libraries (Rendario.Types, its older copy Fei.Types, and
// Rendario.Common.Quantities): values with units that parse and format text for real. Every family
// shares the one UnitBase of Rendario.Types. Each unit is one shared static instance, so units
// compare with ==.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Rendario.Types
{
	/// <summary>A unit: its abbreviation, and how many base units one of it is.</summary>
	public class UnitDefinition
	{
		public UnitDefinition(string abbreviation, double factor)
		{
			Abbreviation = abbreviation;
			Factor = factor;
		}

		public string Abbreviation { get; }

		public double Factor { get; }

		public override string ToString() => Abbreviation;
	}

	/// <summary>A value stored in the base unit of its family, TUnit.</summary>
	public abstract class UnitBase<TUnit, TSelf>
		where TUnit : UnitDefinition
		where TSelf : UnitBase<TUnit, TSelf>, new()
	{
		/// <summary>The units of the family, the public static fields of TUnit, smallest first.</summary>
		private static readonly TUnit[] Units = typeof(TUnit)
			.GetFields(BindingFlags.Public | BindingFlags.Static)
			.Where(field => field.FieldType == typeof(TUnit))
			.Select(field => (TUnit)field.GetValue(null))
			.OrderBy(unit => unit.Factor)
			.ToArray();

		/// <summary>The value in the base unit.</summary>
		public double RawValue { get; set; }

		public abstract TUnit DefaultUnit { get; }

		public void SetValue(double value, TUnit unit) => RawValue = value * unit.Factor;

		public double GetValue(TUnit unit) => RawValue / unit.Factor;

		public override bool Equals(object obj) => obj is TSelf other && other.RawValue.Equals(RawValue);

		public override int GetHashCode() => RawValue.GetHashCode();

		public override string ToString() => ToString("0.###");

		/// <summary>Writes the value in the largest unit in which it is at least 1, as in "3.1 nA".</summary>
		public string ToString(string format)
		{
			var unit = RawValue == 0 ? DefaultUnit : Units.LastOrDefault(u => Math.Abs(RawValue) / u.Factor >= 1) ?? Units[0];
			return ToString(format, unit);
		}

		public string ToString(string format, TUnit unit)
		{
			return GetValue(unit).ToString(format, CultureInfo.CurrentCulture) + " " + unit.Abbreviation;
		}

		/// <summary>
		/// Reads "&lt;number&gt; &lt;abbreviation&gt;" in the current culture. True with both parts when the
		/// text ends in a unit of the family; false with the number and a null unit when there is
		/// no unit; false with NaN and a null unit when the number cannot be read.
		/// </summary>
		public static bool ParseForValueAndUnit(string text, out double value, out TUnit unit)
		{
			var trimmed = (text ?? string.Empty).Trim();
			unit = Units.OrderByDescending(u => u.Abbreviation.Length).FirstOrDefault(u => trimmed.EndsWith(u.Abbreviation, StringComparison.Ordinal));
			var number = unit == null ? trimmed : trimmed.Substring(0, trimmed.Length - unit.Abbreviation.Length).Trim();
			if (!double.TryParse(number, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
			{
				value = double.NaN;
				unit = null;
			}

			return unit != null;
		}
	}

	public class LinearUnit : UnitDefinition
	{
		public static readonly LinearUnit Picometers = new LinearUnit("pm", 1e-12);
		public static readonly LinearUnit Angstroms = new LinearUnit("Å", 1e-10);
		public static readonly LinearUnit Nanometers = new LinearUnit("nm", 1e-9);
		public static readonly LinearUnit Micrometers = new LinearUnit("µm", 1e-6);
		public static readonly LinearUnit Millimeters = new LinearUnit("mm", 1e-3);
		public static readonly LinearUnit Meters = new LinearUnit("m", 1);

		private LinearUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Length : UnitBase<LinearUnit, Length>
	{
		public Length() { }

		public Length(double value, LinearUnit unit) => SetValue(value, unit);

		public override LinearUnit DefaultUnit => LinearUnit.Micrometers;
	}

	/// <summary>A width and a height; either may be null.</summary>
	public class SizeLength
	{
		public SizeLength(Length width, Length height)
		{
			Width = width;
			Height = height;
		}

		public Length Width { get; }

		public Length Height { get; }
	}

	public class AmpereUnit : UnitDefinition
	{
		public static readonly AmpereUnit Picoamp = new AmpereUnit("pA", 1e-12);
		public static readonly AmpereUnit Nanoamp = new AmpereUnit("nA", 1e-9);
		public static readonly AmpereUnit Microamp = new AmpereUnit("µA", 1e-6);
		public static readonly AmpereUnit Milliamp = new AmpereUnit("mA", 1e-3);
		public static readonly AmpereUnit Amp = new AmpereUnit("A", 1);

		private AmpereUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Ampere : UnitBase<AmpereUnit, Ampere>
	{
		public Ampere() { }

		public Ampere(double value, AmpereUnit unit) => SetValue(value, unit);

		public override AmpereUnit DefaultUnit => AmpereUnit.Picoamp;
	}

	public class TimeUnit : UnitDefinition
	{
		public static readonly TimeUnit NanoSeconds = new TimeUnit("ns", 1e-9);
		public static readonly TimeUnit MicroSeconds = new TimeUnit("µs", 1e-6);
		public static readonly TimeUnit MilliSeconds = new TimeUnit("ms", 1e-3);
		public static readonly TimeUnit Seconds = new TimeUnit("s", 1);

		private TimeUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Dwell : UnitBase<TimeUnit, Dwell>
	{
		public Dwell() { }

		public Dwell(double value, TimeUnit unit) => SetValue(value, unit);

		public override TimeUnit DefaultUnit => TimeUnit.MicroSeconds;
	}

	public class VoltUnit : UnitDefinition
	{
		public static readonly VoltUnit Volts = new VoltUnit("V", 1);
		public static readonly VoltUnit Kilovolts = new VoltUnit("kV", 1e3);

		private VoltUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Volt : UnitBase<VoltUnit, Volt>
	{
		public Volt() { }

		public Volt(double value, VoltUnit unit) => SetValue(value, unit);

		public override VoltUnit DefaultUnit => VoltUnit.Kilovolts;
	}

	public class AngleUnit : UnitDefinition
	{
		public static readonly AngleUnit Degrees = new AngleUnit("°", 1);

		private AngleUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Angle : UnitBase<AngleUnit, Angle>
	{
		public Angle() { }

		public Angle(double value, AngleUnit unit) => SetValue(value, unit);

		public override AngleUnit DefaultUnit => AngleUnit.Degrees;
	}
}

namespace Rendario.Common.Quantities
{
	public class AngleUnit : Rendario.Types.UnitDefinition
	{
		public static readonly AngleUnit Degrees = new AngleUnit("°", 1);

		private AngleUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Angle : Rendario.Types.UnitBase<AngleUnit, Angle>
	{
		public Angle() { }

		public Angle(double value, AngleUnit unit) => SetValue(value, unit);

		public override AngleUnit DefaultUnit => AngleUnit.Degrees;
	}
}

namespace Fei.Types
{
	/// <summary>The older name of Rendario.Types.UnitDefinition.</summary>
	public class UnitDefinition : Rendario.Types.UnitDefinition
	{
		public UnitDefinition(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	/// <summary>The older name of Rendario.Types.UnitBase.</summary>
	public abstract class UnitBase<TUnit, TSelf> : Rendario.Types.UnitBase<TUnit, TSelf>
		where TUnit : UnitDefinition
		where TSelf : UnitBase<TUnit, TSelf>, new()
	{
	}

	public class LinearUnit : UnitDefinition
	{
		public static readonly LinearUnit Picometers = new LinearUnit("pm", 1e-12);
		public static readonly LinearUnit Nanometers = new LinearUnit("nm", 1e-9);
		public static readonly LinearUnit Micrometers = new LinearUnit("µm", 1e-6);
		public static readonly LinearUnit Millimeters = new LinearUnit("mm", 1e-3);
		public static readonly LinearUnit Meters = new LinearUnit("m", 1);

		private LinearUnit(string abbreviation, double factor) : base(abbreviation, factor) { }
	}

	public class Length : UnitBase<LinearUnit, Length>
	{
		public static readonly Length Empty = new Length();

		public Length() { }

		public Length(double value, LinearUnit unit) => SetValue(value, unit);

		public override LinearUnit DefaultUnit => LinearUnit.Micrometers;
	}

	/// <summary>A proportion, written and read as a percentage: RawValue 0.5 is "50 %".</summary>
	public class Percentage
	{
		public static readonly Percentage Zero = new Percentage(0.0);

		private Percentage(double rawValue)
		{
			RawValue = rawValue;
		}

		/// <summary>Reads what ToString writes, with or without the % sign; throws FormatException on anything else.</summary>
		public Percentage(string text)
		{
			RawValue = double.Parse(text.Trim().TrimEnd('%').Trim(), NumberStyles.Float, CultureInfo.CurrentCulture) / 100;
		}

		public double RawValue { get; }

		public string ToString(string format) => (RawValue * 100).ToString(format, CultureInfo.CurrentCulture) + " %";

		public override string ToString() => ToString("0.##");
	}
}
