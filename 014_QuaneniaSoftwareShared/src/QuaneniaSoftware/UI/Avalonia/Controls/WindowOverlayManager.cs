using System.Runtime.CompilerServices;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Shows overlay hosts in a top level's overlay layer and keeps track of them.
/// </summary>
public class WindowOverlayManager {

	private static readonly ConditionalWeakTable<TopLevel, WindowOverlayManager> Managers = new();

	private readonly List<Control> overlays = new();

	/// <summary>Gets the overlays shown, oldest first.</summary>
	public IEnumerable<Control> Overlays => this.overlays;

	/// <summary>Shows the overlay host over the top level's content.</summary>
	public static void Show(TopLevel topLevel, OverlayHost overlayHost) {
		var layer = OverlayLayer.GetOverlayLayer(topLevel) ?? throw new InvalidOperationException("The top level has no overlay layer.");
		var manager = Managers.GetValue(topLevel, _ => new WindowOverlayManager());
		if (manager.overlays.Contains(overlayHost))
			return;
		layer.Children.Add(overlayHost);
		manager.overlays.Add(overlayHost);
	}

	/// <summary>Removes the overlay host from the top level.</summary>
	public static void Hide(TopLevel topLevel, OverlayHost overlayHost) {
		if (!Managers.TryGetValue(topLevel, out var manager) || !manager.overlays.Remove(overlayHost))
			return;
		OverlayLayer.GetOverlayLayer(topLevel)?.Children.Remove(overlayHost);
	}

	/// <summary>Finds the manager of the owner's top level, if that top level has shown an overlay.</summary>
	public static bool TryFind(Visual owner, [NotNullWhen(true)] out WindowOverlayManager? manager) {
		manager = null;
		return TopLevel.GetTopLevel(owner) is { } topLevel && Managers.TryGetValue(topLevel, out manager);
	}
}
