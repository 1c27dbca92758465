namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region TextBarGalleryItemViewModel

/// <summary>
/// Represents a <see cref="TextBarGalleryItemViewModel"/> that contains text.
/// </summary>
public class TextBarGalleryItemViewModel : BarGalleryItemViewModel<string> {
	// Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="TextBarGalleryItemViewModel"/> class.
	/// </summary>
	/// <param name="text">The text value of the item.</param>
	public TextBarGalleryItemViewModel(string text) : base(text, null) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextBarGalleryItemViewModel"/> class.
	/// </summary>
	/// <param name="text">The text value of the item.</param>
	/// <param name="category">The category for the item.</param>
	public TextBarGalleryItemViewModel(string text, string category) : base(text, category) { }
}

#endregion
