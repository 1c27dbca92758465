/*
 * Seven tab highlight kinds numbered 0 to 6, with None first as the default.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum TabHighlightKind
{
	None,
	Preview,
	PointerOver,
	PreviewPointerOver,
	ActiveSelected,
	PreviewActiveSelected,
	InactiveSelected
}
