namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Indicates how the title is displayed in a <see cref="UserPromptControl" /> displayed as an overlay.
/// </summary>
public enum UserPromptOverlayTitleMode
{
	/// <summary>
	/// Indicates that the overlay title will only be shown when the <see cref="UserPromptControl" /> has no header.
	/// </summary>
	ShowWhenNoHeader,

	/// <summary>
	/// Indicates that the overlay title will always be hidden.
	/// </summary>
	AlwaysHide,

	/// <summary>
	/// Indicates that the overlay title will always be shown, even if the <see cref="UserPromptControl" /> has a header.
	/// </summary>
	AlwaysShow,
}
