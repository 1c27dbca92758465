namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a separator appears in a standalone toolbar.
/// </summary>
public enum StandaloneToolBarSeparatorMode {
	/// <summary>A separator line.</summary>
	Default,
	/// <summary>An empty spacer.</summary>
	Spacer,
}
