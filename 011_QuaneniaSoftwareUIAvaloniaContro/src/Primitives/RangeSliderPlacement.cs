namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Specifies a placement of range slider ticks and thumb value badges.
/// </summary>
public enum RangeSliderPlacement
{
	/// <summary>
	/// Place on a top side for horizontal range slider and on a left side for vertical range slider.
	/// </summary>
	TopLeft,

	/// <summary>
	/// Place on a bottom side for horizontal range slider and on a right side for vertical range slider.
	/// </summary>
	BottomRight,
}
