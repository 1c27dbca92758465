namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the levels of drawn decorations a window should display.
/// </summary>
public enum ChromedDecorations
{
	/// <summary>
	/// All decorations are hidden.
	/// </summary>
	None,
	
	/// <summary>
	/// Only the title bar or tab headers row is visible with control boxes.
	/// </summary>
	TitleBarOnly,
	
	/// <summary>
	/// The title bar or tab headers row is shown if there's a title or tab headers; otherwise, all decorations are hidden.
	/// </summary>
	TitleBarOnlyPreferred,
	
	/// <summary>
	/// All decorations are fully visible.
	/// </summary>
	Full,
}
