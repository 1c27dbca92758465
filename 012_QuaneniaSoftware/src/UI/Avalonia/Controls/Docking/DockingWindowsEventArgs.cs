namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using global::Avalonia.Interactivity;
using global::QuaneniaSoftware.Internal;

/// <summary>
/// Provides data for events that relate to one or more <see cref="DockingWindow"/> instances together.
/// </summary>
public class DockingWindowsEventArgs : CancelRoutedEventArgs
{
	#region Fields

	private readonly DockHost dockHost;
	/// <summary>
	/// Not readonly because the dock host constructor leaves it null and Windows fills it in on
	/// first read.
	/// </summary>
	private IEnumerable<DockingWindow> windows;

	#endregion

	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowsEventArgs"/> class.
	/// </summary>
	/// <param name="windows">The windows affected by the event.</param>
	public DockingWindowsEventArgs(IEnumerable<DockingWindow> windows)
	{
		this.windows = windows ?? throw new ArgumentNullException(nameof(windows));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DockingWindowsEventArgs"/> class.
	/// </summary>
	/// <param name="dockHost">The dock host that contains windows affected by the event.</param>
	public DockingWindowsEventArgs(DockHost dockHost)
	{
		// Windows stays null here and is built from the host on first access.
		this.dockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the windows affected by the event.
	/// </summary>
	/// <value>The windows affected by the event.</value>
	public IEnumerable<DockingWindow> Windows
	{
		get
		{
			if (this.windows == null &&
				this.dockHost != null)
			{
				// Caches the query, not a snapshot. Select is deferred, so every enumeration
				// re-runs the projection against the host's current contents.
				this.windows = ArrangementHelper.GetNodes<DockingWindow>(this.dockHost, null).Select(r => r.GetNode());
			}

			// Never returns null, even when neither constructor argument produced a list.
			return this.windows ?? [];
		}
	}

	#endregion
}
