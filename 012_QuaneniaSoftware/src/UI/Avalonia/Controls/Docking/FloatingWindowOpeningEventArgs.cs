namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Provides data for a floating window that is opening.
/// </summary>
public class FloatingWindowOpeningEventArgs : EventArgs
{
	/// <summary>Initializes a new instance of the <see cref="FloatingWindowOpeningEventArgs"/> class.</summary>
	public FloatingWindowOpeningEventArgs(DockHost dockHost) => DockHost = dockHost;

	/// <summary>Gets the host that floats.</summary>
	public DockHost DockHost { get; }

	/// <summary>Gets or sets the size of the floating window.</summary>
	public Size Size { get; set; }
}
