namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region TextStyleBarGalleryItemViewModel

/// <summary>
/// Represents a <see cref="TextStyleBarGalleryItemViewModel"/> that wraps a <see cref="TextStyle"/>.
/// </summary>
public class TextStyleBarGalleryItemViewModel : BarGalleryItemViewModel<TextStyle> {
	// Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyleBarGalleryItemViewModel"/> class.
	/// </summary>
	public TextStyleBarGalleryItemViewModel() : this(null, DefaultCategory) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyleBarGalleryItemViewModel"/> class.
	/// </summary>
	/// <param name="value">The <see cref="TextStyle"/> value.</param>
	public TextStyleBarGalleryItemViewModel(TextStyle value) : this(value, DefaultCategory) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyleBarGalleryItemViewModel"/> class.
	/// </summary>
	/// <param name="value">The <see cref="TextStyle"/> value.</param>
	/// <param name="category">The category the item belongs to.</param>
	public TextStyleBarGalleryItemViewModel(TextStyle value, string category) : this(value, category, null) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="TextStyleBarGalleryItemViewModel"/> class.
	/// </summary>
	/// <param name="value">The <see cref="TextStyle"/> value.</param>
	/// <param name="category">The category the item belongs to.</param>
	/// <param name="label">The optional label.</param>
	public TextStyleBarGalleryItemViewModel(TextStyle value, string category, string? label) : base(value, category, label) { }

	// Properties

	/// <summary>
	/// Gets the default category value.
	/// </summary>
	public static string DefaultCategory => Properties.Bars.Mvvm.SR.GetString(Properties.Bars.Mvvm.SRName.UIGalleryItemCategoryTextStylesText) ?? "Text Styles";
}

#endregion
