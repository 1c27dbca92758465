namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using global::Avalonia.Interactivity;

/// <summary>
/// Provides data for events that relate to a <see cref="DockingWindow"/>.
/// </summary>
public class DockingWindowEventArgs : CancelRoutedEventArgs
{
	#region Fields

	private readonly DockingWindow window;

	#endregion

	#region Properties

	/// <summary>
	/// Gets the affected <see cref="DockingWindow"/>.
	/// </summary>
	/// <value>The affected <see cref="DockingWindow"/>.</value>
	public DockingWindow Window
	{
		get => window;
		// Init-only, so the window cannot change after initialization. There is no null check, so
		// Window is null if never set.
		init => window = value;
	}

	#endregion
}
