namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where the overflowed children of a ribbon group go.
/// </summary>
public enum RibbonGroupChildOverflowTarget {
	/// <summary>To the group's own overflow menu.</summary>
	Group,
	/// <summary>To the tab's overflow menu.</summary>
	Tab,
}
