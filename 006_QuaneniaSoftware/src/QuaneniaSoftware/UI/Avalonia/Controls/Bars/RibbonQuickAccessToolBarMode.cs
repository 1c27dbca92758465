namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies whether the quick access toolbar is shown.
/// </summary>
public enum RibbonQuickAccessToolBarMode {
	/// <summary>The toolbar is not available.</summary>
	None,
	/// <summary>The toolbar is hidden.</summary>
	Hidden,
	/// <summary>The toolbar is visible.</summary>
	Visible,
}
