// Stand-ins for the maker's shared Maps.Common libraries: numeric helpers, the histogram interface,
// enum and angle extensions, and the acquisition job director. Namespaces that the library only
// imports are declared here too.
using System;
using System.ComponentModel;
using System.Reflection;

namespace Maps.Common.Types
{
	/// <summary>Comparisons of doubles with a tolerance.</summary>
	public static class Decimal
	{
		public const double DefaultDelta = 1e-9;

		public static bool DoubleEqualsWithDelta(double first, double second)
		{
			return Math.Abs(first - second) < DefaultDelta;
		}

		/// <summary>True when both values are equal once rounded to the given number of decimals.</summary>
		public static bool DoubleEqualsWithPrecision(double first, double second, int decimals)
		{
			return Math.Round(first, decimals) == Math.Round(second, decimals);
		}
	}

	/// <summary>A histogram of pixel intensities, with bins normalised to 0..1.</summary>
	public interface IHistogram
	{
		int NumBins { get; }
		double MinPixelIntensity { get; }
		double MaxPixelIntensity { get; }
		double GetNormalizedBin(int bin);
		double GetAggregatedNormalizedBin(int bin, int aggregation, int originalMaxBin);
	}
}

namespace Maps.Common.Extensions
{
	public static class EnumExtensions
	{
		/// <summary>The text of the member's DescriptionAttribute, else its name.</summary>
		public static string GetDescription(this Enum value)
		{
			var name = value.ToString();
			var field = value.GetType().GetField(name);
			return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? name;
		}
	}

	public static class AngleExtensions
	{
		public static Rendario.Common.Quantities.Angle ToQuantity(this Rendario.Applications.Perseus.Base.Types.Angle angle)
		{
			return new Rendario.Common.Quantities.Angle(angle.Degrees, Rendario.Common.Quantities.AngleUnit.Degrees);
		}
	}
}

namespace Maps.Common.PerseusBase
{
	public enum JobState
	{
		Idle,
		Acquiring
	}

	/// <summary>The host's acquisition job director, as far as the library watches it.</summary>
	public interface IAcquisitionJobDirector
	{
		event EventHandler StateChanged;
		event EventHandler TimeRemainingChanged;
		JobState State { get; }
		TimeSpan? TimeRemaining { get; }
	}
}

namespace Maps.Common.MessageBox
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Fei.Types.Geometry
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Fei.Applications.Perseus.Interfaces
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Common.Quantities
{
	/// <summary>Holds the namespace, which the library imports and uses nothing of.</summary>
	internal static class NamespaceMarker
	{
	}
}
