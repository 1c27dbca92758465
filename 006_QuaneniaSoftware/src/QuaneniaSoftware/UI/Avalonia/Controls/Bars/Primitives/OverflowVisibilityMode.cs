namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Specifies when an item is visible depending on the overflow state of its panel.
/// </summary>
public enum OverflowVisibilityMode {
	/// <summary>Always visible.</summary>
	Default,
	/// <summary>Collapsed when the panel is overflowed.</summary>
	CollapsedWhenOverflowed,
	/// <summary>Never visible.</summary>
	NeverVisible,
	/// <summary>Visible only when the panel is overflowed.</summary>
	VisibleWhenOverflowed,
}
