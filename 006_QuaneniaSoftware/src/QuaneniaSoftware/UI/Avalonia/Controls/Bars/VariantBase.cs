namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Identifies a base for a variant that can be applied to an element.
/// </summary>
public abstract class VariantBase : AvaloniaObject, IVariant {
	/// <summary>
	/// Initializes a new instance of the <see cref="VariantBase" /> class.
	/// </summary>
	protected VariantBase() {
	}
}
