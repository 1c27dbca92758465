/*
 * Single-tab layout choice: Hide, the default value 0, or Show.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum SingleTabLayoutBehavior
{
	Hide,
	Show
}
