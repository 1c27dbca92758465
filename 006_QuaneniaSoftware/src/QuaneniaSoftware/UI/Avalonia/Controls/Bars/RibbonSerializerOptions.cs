namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies which parts of a ribbon's customization are serialized.
/// </summary>
[Flags]
public enum RibbonSerializerOptions {
	/// <summary>Nothing.</summary>
	None = 0,
	/// <summary>The layout mode.</summary>
	LayoutMode = 0x1,
	/// <summary>The minimized state.</summary>
	MinimizedState = 0x2,
	/// <summary>Whether quick access toolbar items show labels.</summary>
	QuickAccessToolBarAllowLabels = 0x4,
	/// <summary>The quick access toolbar items.</summary>
	QuickAccessToolBarItems = 0x8,
	/// <summary>The quick access toolbar location.</summary>
	QuickAccessToolBarLocation = 0x10,
	/// <summary>The quick access toolbar mode.</summary>
	QuickAccessToolBarMode = 0x20,
	/// <summary>Everything.</summary>
	All = LayoutMode | MinimizedState | QuickAccessToolBarAllowLabels | QuickAccessToolBarItems | QuickAccessToolBarLocation | QuickAccessToolBarMode,
}
