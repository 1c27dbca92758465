namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a variant that sets several items to their sizes at once.
/// </summary>
public interface IVariantSet {
	/// <summary>Gets the size variants of the set.</summary>
	IEnumerable<ISizeVariant> SizeVariants { get; }
}
