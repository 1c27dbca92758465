namespace QuaneniaSoftware;

/// <summary>
/// Specifies how a value is rounded by <see cref="Extensions.DoubleExtensions.Round(double, RoundMode)"/>.
/// </summary>
public enum RoundMode {
	/// <summary>Rounds to the nearest integer; halves go to the even neighbour.</summary>
	Round = 0,
	/// <summary>Rounds to the nearest integer; halves go away from zero.</summary>
	AwayFromZero,
	/// <summary>Rounds to the nearest integer; halves go away from zero.</summary>
	MidpointAwayFromZero,
	/// <summary>Rounds to the nearest integer; halves go up.</summary>
	HalfToPositiveInfinity,
	/// <summary>Rounds to the nearest integer; halves go towards positive infinity.</summary>
	ToPositiveInfinity,
	/// <summary>Rounds up.</summary>
	Ceiling,
	/// <summary>Rounds down.</summary>
	Floor,
}
