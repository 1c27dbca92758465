using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Indicates an element supporting orientation that is part of a <see cref="DockHost"/> container.
/// </summary>
internal interface IDockHostOrientedElement : IOrientedElement
{
	/// <summary>
	/// Gets or sets whether the element can be positioned by the drag and drop mechanism.
	/// </summary>
	bool CanVisuallyTranslate { get; set; }

	/// <summary>
	/// Gets the element after this element.
	/// </summary>
	Control? ElementAfter { get; }

	/// <summary>
	/// Gets the element before this element.
	/// </summary>
	Control? ElementBefore { get; }

	/// <summary>
	/// Returns the element's bounds.
	/// </summary>
	Rect GetBounds();

	/// <summary>
	/// Gets or sets whether the element is highlighted.
	/// </summary>
	bool IsHighlighted { get; set; }

	/// <summary>
	/// Gets or sets the translation offset.
	/// </summary>
	double TranslationOffset { get; set; }
}
