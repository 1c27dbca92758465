using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Activates embedded floating windows.
/// </summary>
internal static class WindowActivationHelper
{
	/// <summary>Brings an embedded floating window to the front of its dock site and focuses it; returns whether focus moved into it.</summary>
	public static bool RequestActivateFloatingWindow(HostWindowControlBase window)
	{
		if (window.FindAncestorOfType<DockSite>() is { } dockSite && window is FloatingWindowControl floatingWindowControl)
			dockSite.BringFloatingWindowToFront(floatingWindowControl);
		var target = window.GetFirstFocusableVisualDescendant() as InputElement ?? window;
		return target.Focus();
	}
}
