using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Represents an <see cref="AdvancedTabStrip"/> event argument.
/// </summary>
public class AdvancedTabItemEventArgs : CancelRoutedEventArgs {
	/// <summary>
	/// Gets the <see cref="AdvancedTabItem"/> that the event has occurred for.
	/// </summary>
	public AdvancedTabItem TabItem {
		// Set only when the event data is created, so handlers cannot redirect the event to
		// another tab.
		get;
		init;
	}
}
