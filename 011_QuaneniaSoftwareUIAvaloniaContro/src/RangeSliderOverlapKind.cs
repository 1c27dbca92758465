namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kind of overlap to use when dragging thumbs in range slider control.
/// </summary>
public enum RangeSliderOverlapKind
{
	/// <summary>
	/// Thumbs stop moving when they are as close to each other as the value of <see cref="RangeSlider.MinDifference" /> property.
	/// </summary>
	None,

	/// <summary>
	/// Thumb closer to an origin of a movement pushes the other one.
	/// </summary>
	Push,

	/// <summary>
	/// Thumbs freely overlap each other.
	/// </summary>
	Overlap,
}
