namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies whether a toolbar item may collapse.
/// </summary>
public enum ItemCollapseBehavior {
	/// <summary>The item may collapse.</summary>
	Default,
	/// <summary>The item is always collapsed.</summary>
	Always,
	/// <summary>The item never collapses.</summary>
	Never,
}
