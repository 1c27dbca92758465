namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region SymbolBarGalleryItemViewModel

/// <summary>
/// Represents a <see cref="SymbolBarGalleryItemViewModel"/> that wraps a symbol.
/// </summary>
public class SymbolBarGalleryItemViewModel : BarGalleryItemViewModel<string> {
	// Constructors

	/// <summary>Initializes a new instance of the <see cref="SymbolBarGalleryItemViewModel"/> class.</summary>
	public SymbolBarGalleryItemViewModel() : this(null, DefaultCategory, null) { }

	/// <summary>Initializes a new instance of the <see cref="SymbolBarGalleryItemViewModel"/> class.</summary>
	/// <param name="value">The backing value of the item.</param>
	public SymbolBarGalleryItemViewModel(string value) : this(value, DefaultCategory) { }

	/// <summary>Initializes a new instance of the <see cref="SymbolBarGalleryItemViewModel"/> class.</summary>
	/// <param name="value">The backing value of the item.</param>
	/// <param name="category">The category the item belongs to.</param>
	public SymbolBarGalleryItemViewModel(string value, string category) : this(value, category, null) { }

	/// <summary>Initializes a new instance of the <see cref="SymbolBarGalleryItemViewModel"/> class.</summary>
	/// <param name="value">The backing value of the item.</param>
	/// <param name="category">The category the item belongs to.</param>
	/// <param name="label">The optional label.</param>
	public SymbolBarGalleryItemViewModel(string value, string category, string? label) : base(value, category, label) { }

	// Properties

	/// <summary>
	/// Gets the default category value.
	/// </summary>
	public static string DefaultCategory => Properties.Bars.Mvvm.SR.GetString(Properties.Bars.Mvvm.SRName.UIGalleryItemCategorySymbols) ?? "Symbols";
}

#endregion
