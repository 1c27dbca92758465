namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Indicates how the title is displayed in a <see cref="UserPrompt" /> displayed as an overlay.
/// </summary>
public enum UserPromptOverlayTitleMode
{
	/// <summary>
	/// Indicates that the overlay title will only be shown when the <see cref="UserPrompt.IsHeaderVisible" /> property is set to <c>false</c>.
	/// </summary>
	ShowWhenNoHeader,

	/// <summary>
	/// Indicates that the overlay title will always be hidden.
	/// </summary>
	AlwaysHide,

	/// <summary>
	/// Indicates that the overlay title will always be shown, even if <see cref="UserPrompt.IsHeaderVisible" /> is set to <c>true</c>.
	/// </summary>
	AlwaysShow,
}
