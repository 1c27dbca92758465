namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the spacing a control suggests to its panel.
/// </summary>
[Flags]
public enum PanelSpacingSuggestion {
	/// <summary>No spacing.</summary>
	None = 0,
	/// <summary>Spacing before the control.</summary>
	Before = 0x1,
	/// <summary>Spacing after the control.</summary>
	After = 0x2,
	/// <summary>Spacing on both sides.</summary>
	Both = Before | After,
	/// <summary>Minimum spacing before the control.</summary>
	MinimumLeading = 0x4,
	/// <summary>Minimum spacing after the control.</summary>
	MinimumTrailing = 0x8,
	/// <summary>No spacing on either side.</summary>
	Zero = 0x10,
}
