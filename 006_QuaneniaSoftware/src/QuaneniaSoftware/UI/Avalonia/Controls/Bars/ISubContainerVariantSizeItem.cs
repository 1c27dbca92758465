namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a variant size item that holds other variant size items.
/// </summary>
public interface ISubContainerVariantSizeItem {
	/// <summary>Gets whether the item currently acts as a sub-container.</summary>
	bool IsSubContainer { get; }

	/// <summary>Gets whether the item shows its own overflowed items.</summary>
	bool OverflowsToSelf { get; }

	/// <summary>Gets or sets whether items of the sub-container overflowed.</summary>
	bool HasOverflowedItems { get; set; }
}
