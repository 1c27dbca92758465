/*
 * Six tab overflow behaviors numbered 0 to 5, with None as the default.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum TabOverflowBehavior
{
	None,
	Menu,
	Shrink,
	ShrinkWithMenu,
	Scroll,
	ScrollWithMenu
}
