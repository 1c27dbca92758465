namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Helpers for docking windows.
/// </summary>
internal static class DockingWindowHelper
{
	/// <summary>Gets whether the keyboard focus is in a window, or in the element it last focused.</summary>
	public static bool IsFocusWithin(DockingWindow window) =>
		window.IsFocusWithin() || (window.LastFocusedElement is Visual visual && visual.IsFocusWithin() && window.IsVisualAncestorOf(visual));
}
