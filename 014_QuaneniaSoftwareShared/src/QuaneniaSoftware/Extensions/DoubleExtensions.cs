using System.Globalization;

namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides rounding, clamping and tolerant comparisons of numbers.
/// </summary>
public static class DoubleExtensions {

	/// <summary>The tolerance used by the close-to comparisons.</summary>
	private const double Epsilon = 1.53E-06;

	/// <summary>Rounds the value to an integer with the given mode.</summary>
	public static double Round(this double value, RoundMode mode = RoundMode.Round) => mode switch {
		RoundMode.AwayFromZero or RoundMode.MidpointAwayFromZero => Math.Round(value, MidpointRounding.AwayFromZero),
		RoundMode.HalfToPositiveInfinity => Math.Floor(value + 0.5),
		RoundMode.ToPositiveInfinity => Math.Round(value, MidpointRounding.ToPositiveInfinity),
		RoundMode.Ceiling => Math.Ceiling(value),
		RoundMode.Floor => Math.Floor(value),
		_ => Math.Round(value),
	};

	/// <summary>Rounds the value to the given number of decimals with the given mode.</summary>
	public static double Round(this double value, int decimals, RoundMode mode) {
		var scale = Math.Pow(10, decimals);
		return Round(value * scale, mode) / scale;
	}

	/// <summary>Returns the value, or zero when it is negative.</summary>
	public static double ClampToNonnegative(this double value) => value < 0 ? 0 : value;

	/// <summary>Returns the value, or zero when it is negative.</summary>
	public static int ClampToNonnegative(this int value) => value < 0 ? 0 : value;

	/// <summary>Clamps the value to the range 0 to 1.</summary>
	public static double ClampToPercentage(this double value) => ClampToRange(value, 0, 1);

	/// <summary>Clamps the value to the given range.</summary>
	public static double ClampToRange(this double value, double min, double max) => value < min ? min : value > max ? max : value;

	/// <summary>Clamps the value to the given range.</summary>
	public static int ClampToRange(this int value, int min, int max) => value < min ? min : value > max ? max : value;

	/// <summary>Returns whether two values are equal within a small tolerance.</summary>
	public static bool IsCloseTo(this double value, double other) {
		if (value == other)
			return true;
		var delta = value - other;
		return delta < Epsilon && delta > -Epsilon;
	}

	/// <summary>Returns whether the value is zero within a small tolerance.</summary>
	public static bool IsZero(this double value) => IsCloseTo(value, 0);

	/// <summary>Returns whether the value is greater than the other and not close to it.</summary>
	public static bool IsGreaterThan(this double value, double other) => value > other && !IsCloseTo(value, other);

	/// <summary>Returns whether the value is less than the other and not close to it.</summary>
	public static bool IsLessThan(this double value, double other) => value < other && !IsCloseTo(value, other);

	/// <summary>Returns whether the value is greater than or close to the other.</summary>
	public static bool IsGreaterThanOrCloseTo(this double value, double other) => value > other || IsCloseTo(value, other);

	/// <summary>Returns whether the value is less than or close to the other.</summary>
	public static bool IsLessThanOrCloseTo(this double value, double other) => value < other || IsCloseTo(value, other);

	/// <summary>Returns whether the value lies between the bounds.</summary>
	public static bool IsBetween(this double value, double min, double max, bool inclusive) => inclusive ? value >= min && value <= max : value > min && value < max;

	/// <summary>Returns whether the value lies between the bounds.</summary>
	public static bool IsBetween(this int value, int min, int max, bool inclusive) => inclusive ? value >= min && value <= max : value > min && value < max;

	/// <summary>Returns whether the value is zero or more (a property validation callback).</summary>
	public static bool IsNonnegative(double value) => value >= 0;

	/// <summary>Returns whether the value lies in the range 0 to 1.</summary>
	public static bool IsPercentage(this double value) => value >= 0 && value <= 1;

	/// <summary>Formats the number with the format, or in its shortest form when none is given.</summary>
	public static string FormatNumber(this double value, string? format) => value.ToString(format, CultureInfo.CurrentCulture);

	/// <summary>Formats the number with the format, or in its shortest form when none is given.</summary>
	public static string FormatNumber(this int value, string? format) => value.ToString(format, CultureInfo.CurrentCulture);
}
