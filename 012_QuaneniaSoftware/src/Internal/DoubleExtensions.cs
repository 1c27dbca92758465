namespace QuaneniaSoftware.Internal;

using System;

/// <summary>
/// Provides useful helpers for numeric values.
/// </summary>
internal static class DoubleExtensions
{
	/// <summary>
	/// Returns the specified decimal value clamped to the given range.
	/// </summary>
	/// <param name="value">The decimal value to clamp.</param>
	/// <param name="min">The minimum value.</param>
	/// <param name="max">The maximum value.</param>
	/// <returns>A decimal value that is between <paramref name="min"/> and <paramref name="max"/>.</returns>
	public static decimal ClampToRange(decimal value, decimal min, decimal max)
	{
		// If min exceeds max, the result is min. Example: value 5, min 10, max 0 returns 10.
		return Math.Max(min, Math.Min(max, value));
	}
	/// <summary>
	/// Returns the specified double value clamped to the given range.
	/// </summary>
	/// <param name="value">The double value to clamp.</param>
	/// <param name="min">The minimum value.</param>
	/// <param name="max">The maximum value.</param>
	/// <returns>A double value that is between <paramref name="min"/> and <paramref name="max"/>.</returns>
	public static double ClampToRange(double value, double min, double max)
	{
		// A NaN argument gives NaN, because Math.Min and Math.Max propagate NaN.
		return Math.Max(min, Math.Min(max, value));
	}
	/// <summary>
	/// Returns the specified integer value clamped to the given range.
	/// </summary>
	/// <param name="value">The integer value to clamp.</param>
	/// <param name="min">The minimum value.</param>
	/// <param name="max">The maximum value.</param>
	/// <returns>A integer value that is between <paramref name="min"/> and <paramref name="max"/>.</returns>
	public static int ClampToRange(int value, int min, int max)
	{
		// Example: ClampToRange(15, 0, 10) returns 10 and ClampToRange(-3, 0, 10) returns 0.
		return Math.Max(min, Math.Min(max, value));
	}
	/// <summary>
	/// Returns the specified double value rounded using the given mode.
	/// </summary>
	/// <param name="mode">The <see cref="RoundMode"/>.</param>
	/// <param name="d">The value to round.</param>
	/// <returns>A double value representing <paramref name="d"/> rounded.</returns>
	public static double Round(RoundMode mode, double d)
	{
		// Argument order is swapped for the shared implementation, which takes the value first and
		// the mode second.
		return QuaneniaSoftware.Extensions.DoubleExtensions.Round(d, mode);
	}
}
