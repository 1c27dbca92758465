/*
 * Taskbar display modes: Default, which is 0, then Never and Always.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum FloatingWindowShowInTaskBarMode
{
	Default,
	Never,
	Always
}
