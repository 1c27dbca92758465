namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// The data of an event raised before a menu opens: handlers may replace the menu or cancel it.
/// </summary>
public class MenuEventArgs : RoutedEventArgs {

	/// <summary>Gets or sets the menu to open.</summary>
	public MenuFlyout? Menu { get; set; }

	/// <summary>Gets or sets whether the menu is not opened.</summary>
	public bool Cancel { get; set; }
}
