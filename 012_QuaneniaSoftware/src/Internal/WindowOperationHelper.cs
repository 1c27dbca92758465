namespace QuaneniaSoftware.Internal;

/// <summary>
/// Snaps embedded floating windows to each other while they move or resize (through <see cref="MagnetismHelper"/>).
/// </summary>
internal static class WindowOperationHelper
{
	/// <summary>Gets the bounds of a moving window after snapping.</summary>
	public static Rect AdjustWhenMovingWindow(double gap, double snapDistance, IEnumerable<IMagnetizableFloatingWindow> windows, IMagnetizableFloatingWindow window, Rect bounds)
	{
		var (sources, source) = Adapt(windows, window);
		return MagnetismHelper.SnapWindow(gap, snapDistance, sources, source, bounds);
	}

	/// <summary>Gets the value of a resized edge after snapping.</summary>
	public static double AdjustWhenResizingWindow(double gap, double snapDistance, IEnumerable<IMagnetizableFloatingWindow> windows, IMagnetizableFloatingWindow window, Rect bounds, double edgeValue, Dock edge)
	{
		var (sources, source) = Adapt(windows, window);
		return MagnetismHelper.SnapEdge(gap, snapDistance, sources, source, bounds, edgeValue, edge);
	}

	private static (List<IMagnetSource> Sources, IMagnetSource Source) Adapt(IEnumerable<IMagnetizableFloatingWindow> windows, IMagnetizableFloatingWindow window)
	{
		var source = new MagnetSource(window);
		var sources = windows.Select(w => w == window ? source : (IMagnetSource)new MagnetSource(w)).ToList();
		return (sources, source);
	}

	private sealed class MagnetSource(IMagnetizableFloatingWindow window) : IMagnetSource
	{
		public Rect Bounds => window.Bounds;
	}
}
