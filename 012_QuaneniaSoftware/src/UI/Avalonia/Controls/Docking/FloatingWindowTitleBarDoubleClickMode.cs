/*
 * Title bar double-click action: ToggleMaximized, the default value 0, or Dock.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum FloatingWindowTitleBarDoubleClickMode
{
	ToggleMaximized,
	Dock
}
