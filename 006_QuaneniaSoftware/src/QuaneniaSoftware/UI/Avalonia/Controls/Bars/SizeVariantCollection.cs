namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a collection of size variants.
/// </summary>
public class SizeVariantCollection : ObservableCollection<SizeVariant> {

	/// <summary>
	/// Initializes a new instance of the <see cref="SizeVariantCollection"/> class.
	/// </summary>
	public SizeVariantCollection() {
	}
}
