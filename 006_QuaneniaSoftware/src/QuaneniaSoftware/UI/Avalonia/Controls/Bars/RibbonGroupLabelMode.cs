namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how ribbon group labels are shown.
/// </summary>
public enum RibbonGroupLabelMode {
	/// <summary>The default for the layout mode.</summary>
	Default,
}
