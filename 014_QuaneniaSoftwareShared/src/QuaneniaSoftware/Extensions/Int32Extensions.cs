namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides checks on integers.
/// </summary>
public static class Int32Extensions {

	/// <summary>Returns whether the value is greater than zero (a property validation callback).</summary>
	public static bool IsPositive(int value) => value > 0;

	/// <summary>Returns whether the value is even.</summary>
	public static bool IsEven(this int value) => value % 2 == 0;
}
