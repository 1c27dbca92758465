namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="RibbonGallery"/> element's scroll up button.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryScrollUpButton : RepeatButton
{
	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGalleryScrollUpButton"/> class.
	/// </summary>
	static RibbonGalleryScrollUpButton()
	{
		// Registers screen tip support for this scroll up button.
		ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryScrollUpButton>();
	}
}
