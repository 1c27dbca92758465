namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a collection of variants.
/// </summary>
public class VariantCollection : ObservableCollection<VariantBase> {
	/// <summary>
	/// Initializes a new instance of the <see cref="VariantCollection" /> class.
	/// </summary>
	public VariantCollection() {
	}
}
