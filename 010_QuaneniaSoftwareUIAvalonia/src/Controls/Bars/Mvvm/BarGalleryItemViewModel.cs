namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Mvvm;

#region BarGalleryItemViewModel

/// <summary>
/// Represents a gallery item view model that wraps a value of type <typeparamref name="T"/>.
/// </summary>
/// <typeparam name="T">The type of the backing value.</typeparam>
public class BarGalleryItemViewModel<T> : ObservableObjectBase {
	// Constructors

	/// <summary>Initializes a new instance of the <see cref="BarGalleryItemViewModel{T}"/> class.</summary>
	/// <param name="value">The backing value of the item.</param>
	/// <param name="category">The category the item belongs to.</param>
	public BarGalleryItemViewModel(T value, string category) : this(value, category, null) { }

	/// <summary>Initializes a new instance of the <see cref="BarGalleryItemViewModel{T}"/> class.</summary>
	/// <param name="value">The backing value of the item.</param>
	/// <param name="category">The category the item belongs to.</param>
	/// <param name="label">The optional label.</param>
	public BarGalleryItemViewModel(T value, string category, string? label) {
		this.Value = value;
		this.Category = category;
		this.Label = label;
	}

	// Properties

	/// <summary>Gets the category the item belongs to.</summary>
	public string Category { get; }

	/// <summary>Gets the optional label.</summary>
	public string? Label { get; }

	/// <summary>Gets the backing value of the item.</summary>
	public T Value { get; }
}

#endregion
