namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;

/// <summary>
/// Represents a panel that is used for overflow scenarios in a <see cref="RibbonQuickAccessToolBar"/> control.
/// </summary>
[ToolboxItem(false)]
public class RibbonQuickAccessToolBarOverflowPanel : OverflowingItemsControlOverflowPanel
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarOverflowPanel"/> class.
	/// </summary>
	public RibbonQuickAccessToolBarOverflowPanel() => ItemSpacing = 2;
}
