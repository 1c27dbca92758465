namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a container that sizes its variant size items to fit.
/// </summary>
public interface IVariantSizeItemContainer : IOrientedElement {
	/// <summary>Gets or sets whether items of the container overflowed.</summary>
	bool HasOverflowedItems { get; set; }

	/// <summary>Gets the variant size items.</summary>
	IEnumerable<IVariantSizeItem> Items { get; }

	/// <summary>Gets the variants that define the order in which items shrink.</summary>
	IEnumerable<IVariant>? Variants { get; }

	/// <summary>Applies variant sizes to the items and returns the resulting size.</summary>
	Size ApplyVariantSizing(Size availableSize);
}
