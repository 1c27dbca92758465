/*
 * Three window states: Docked, the default value 0, then Document and AutoHide.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public enum DockingWindowState
{
	Docked,
	Document,
	AutoHide
}
