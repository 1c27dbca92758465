namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Provides the members of the root control of a bar, such as a ribbon or a standalone toolbar.
/// </summary>
public interface IRootBarControl {
	/// <summary>Notifies that a menu item's submenu is opening; returns <c>false</c> to cancel it.</summary>
	bool NotifyMenuOpening(BarMenuItem menuItem);

	/// <summary>Notifies that a popup button's menu is opening; returns <c>false</c> to cancel it.</summary>
	bool NotifyMenuOpening(BarPopupButtonBase popupButton);

	/// <summary>Opens the context menu for the specified element; returns whether one opened.</summary>
	bool OpenContextMenuForElement(Control? sourceObj);
}
