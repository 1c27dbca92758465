namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;


/// <summary>
/// Represents a panel that is used to organize the buttons in a <see cref="RibbonQuickAccessToolBar"/> control.
/// </summary>
public class RibbonQuickAccessToolBarPanel : OverflowingItemsControlPanel
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarPanel"/> class.
	/// </summary>
	public RibbonQuickAccessToolBarPanel()
	{
	}
}
