namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the layout of a ribbon.
/// </summary>
public enum RibbonLayoutMode {
	/// <summary>The classic multi-row layout.</summary>
	Classic,
	/// <summary>The compact layout.</summary>
	Compact,
	/// <summary>The simplified single-row layout.</summary>
	Simplified,
}
