namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Defines flags that specify the icons to display on a message box.
/// </summary>
public enum MessageBoxImage
{
	/// <summary>
	/// No icon is displayed.
	/// </summary>
	None,

	/// <summary>
	/// The message box contains an attention-seeking icon.
	/// </summary>
	Error,

	/// <summary>
	/// The message box contains an icon that consists of a lowercased letter i in a circle.
	/// </summary>
	Information,

	/// <summary>
	/// The message box contains a warning icon.
	/// </summary>
	Warning,

	/// <summary>
	/// The message box contains a question-mark icon.
	/// </summary>
	Question,
}
