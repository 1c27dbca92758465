namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the size of a variant size item; the values are ordered from smallest to largest.
/// </summary>
public enum VariantSize {
	/// <summary>The item is not shown.</summary>
	None,
	/// <summary>The item is collapsed.</summary>
	Collapsed,
	/// <summary>The smallest visible size.</summary>
	Smallest,
	/// <summary>The small size.</summary>
	Small,
	/// <summary>The compact size.</summary>
	Compact,
	/// <summary>The medium size.</summary>
	Medium,
	/// <summary>The large size.</summary>
	Large,
	/// <summary>The extended size.</summary>
	Extended,
	/// <summary>The size is chosen automatically.</summary>
	Automatic,
}
