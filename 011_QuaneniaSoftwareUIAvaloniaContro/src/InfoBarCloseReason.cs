namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the reason in which a <see cref="InfoBar" /> was closed.
/// </summary>
public enum InfoBarCloseReason
{
	/// <summary>
	/// Indicates that the <see cref="InfoBar" /> was closed by a UI interaction initiated by the user.
	/// </summary>
	CloseButton,

	/// <summary>
	/// Indicates that the <see cref="InfoBar" /> was closed as a result of <see cref="InfoBar.IsOpen" /> being set to <c>false</c> directly.
	/// </summary>
	Programmatic,
}
