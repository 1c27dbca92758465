namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Provides data for the request of a default location for a docking window that is opening.
/// </summary>
public class DockingWindowDefaultLocationEventArgs : EventArgs
{
	/// <summary>Initializes a new instance of the <see cref="DockingWindowDefaultLocationEventArgs"/> class.</summary>
	public DockingWindowDefaultLocationEventArgs(DockingWindow window, DockingWindowState state)
	{
		Window = window;
		State = state;
	}

	/// <summary>Gets the window being placed.</summary>
	public DockingWindow Window { get; }

	/// <summary>Gets the state the window opens in.</summary>
	public DockingWindowState State { get; }

	/// <summary>Gets or sets the target to attach to or dock next to.</summary>
	public IDockTarget? Target { get; set; }

	/// <summary>Gets or sets the side of <see cref="Target"/> to dock on; <c>null</c> attaches.</summary>
	public Dock? Side { get; set; }

	/// <summary>Gets or sets whether the window floats.</summary>
	public bool ShouldFloat { get; set; }

	/// <summary>Gets or sets the location of a floating window.</summary>
	public Point? FloatingLocation { get; set; }
}
