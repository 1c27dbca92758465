namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="RibbonGallery"/> element's scroll down button.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryScrollDownButton : RepeatButton
{
	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGalleryScrollDownButton"/> class.
	/// </summary>
	static RibbonGalleryScrollDownButton()
	{
		// Registers screen tip support so the scroll down button can show a tip.
		ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryScrollDownButton>();
	}
}
