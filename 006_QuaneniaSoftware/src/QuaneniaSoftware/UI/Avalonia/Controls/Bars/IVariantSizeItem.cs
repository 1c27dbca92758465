namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of an item whose size varies with the space its container has.
/// </summary>
public interface IVariantSizeItem {
	/// <summary>Gets the key that variants use to target the item.</summary>
	string Key { get; }

	/// <summary>Gets or sets the variant size.</summary>
	VariantSize VariantSize { get; set; }

	/// <summary>Gets or sets the step within the variant size.</summary>
	int VariantStepIndex { get; set; }

	/// <summary>Returns the number of steps the item has at the specified variant size.</summary>
	int GetVariantStepCount(VariantSize variantSize);

	/// <summary>Returns whether the item supports the specified variant size.</summary>
	bool IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize);

	/// <summary>Measures the item and returns its desired size.</summary>
	Size MeasureDesiredSize(IVariantSizeItemContainer container, Size availableSize);
}
