namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the mode of how a <see cref="UserPromptControl" /> should be displayed.
/// </summary>
public enum UserPromptDisplayMode
{
	/// <summary>
	/// The <see cref="UserPromptControl" /> should be displayed as a dialog if the anchor is located inside an owner <see cref="Window" /> with enough space; otherwise, it should use a modal overlay.
	/// </summary>
	DialogPreferred,

	/// <summary>
	/// The <see cref="UserPromptControl" /> should be displayed as a dialog; otherwise, it is not possible to display.
	/// </summary>
	Dialog,

	/// <summary>
	/// The <see cref="UserPromptControl" /> should be displayed as a modal overlay, even if it's possible to be displayed as a dialog.
	/// </summary>
	Overlay,
}
