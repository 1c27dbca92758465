namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a ribbon group panel arranges its children.
/// </summary>
public enum RibbonGroupPanelLayoutMode {
	/// <summary>Children are stacked in columns.</summary>
	Stacking,
	/// <summary>Children are stacked in a single row.</summary>
	HorizontalStacking,
	/// <summary>Children are arranged in two rows.</summary>
	TwoRow,
	/// <summary>Children are arranged in three rows.</summary>
	ThreeRow,
}
