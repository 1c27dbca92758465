namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using global::Avalonia.Controls;

/// <summary>
/// Provides a specialized <see cref="DockingWindowsEventArgs"/> that can be canceled.
/// </summary>
public class DockingWindowsAutoHidingEventArgs : DockingWindowsEventArgs
{
	#region Fields

	/// <summary>
	/// Defaults to Dock.Left, the zero value of Dock, until a caller assigns a side.
	/// </summary>
	private Dock side;

	#endregion

	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowsAutoHidingEventArgs"/> class.
	/// </summary>
	/// <param name="windows">The windows affected by the event.</param>
	public DockingWindowsAutoHidingEventArgs(IEnumerable<DockingWindow> windows)
		: base(windows)
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the side of the dock host the windows have been sent to.
	/// </summary>
	/// <value>The side of the dock host.</value>
	public Dock Side
	{
		get => side;
		// Publicly settable, unlike the window list, so any handler can overwrite the side.
		set => side = value;
	}

	#endregion
}
