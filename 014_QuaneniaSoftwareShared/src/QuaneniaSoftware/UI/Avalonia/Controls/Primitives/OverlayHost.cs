namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// A templated host of content shown in a top level's overlay layer; it sees pointer presses before its content does.
/// </summary>
public class OverlayHost : ContentControl {

	/// <summary>Initializes a new instance of the <see cref="OverlayHost"/> class.</summary>
	public OverlayHost() {
		this.AddHandler(PointerPressedEvent, (sender, e) => this.OnPreviewPointerPressed(sender, e), RoutingStrategies.Tunnel);
	}

	/// <summary>Called when a pointer is pressed on the host or its content, before the content handles it.</summary>
	protected virtual void OnPreviewPointerPressed(object? sender, PointerPressedEventArgs e) {
	}
}
