using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kinds of situations in which a <see cref="RangeSlider"/> displays its value badges.
/// </summary>
[Flags]
public enum RangeSliderValueBadgeDisplayKinds
{
	/// <summary>
	/// Value badges are never displayed.
	/// </summary>
	None = 0,

	/// <summary>
	/// Value badges are always displayed.
	/// </summary>
	Always = 1,

	/// <summary>
	/// Value badges are displayed while a thumb is being dragged.
	/// </summary>
	Dragging = 2,

	/// <summary>
	/// Value badges are displayed when the <see cref="RangeSlider"/> is focused programmatically or from the keyboard.
	/// </summary>
	KeyboardFocused = 4,

	/// <summary>
	/// Value badges are displayed when the mouse is hovering over the <see cref="RangeSlider"/>.
	/// </summary>
	PointerOver = 8,

	/// <summary>
	/// Value badges are displayed while a thumb is being dragged or the slider is being focused programmatically or from keyboard.
	/// </summary>
	Interacting = KeyboardFocused | Dragging | PointerOver,
}
