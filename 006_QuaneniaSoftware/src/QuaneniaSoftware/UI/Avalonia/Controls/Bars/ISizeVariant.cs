namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a variant that sets one item to a size.
/// </summary>
public interface ISizeVariant {
	/// <summary>Gets the variant size.</summary>
	VariantSize Size { get; }

	/// <summary>Gets the key of the target item.</summary>
	string? TargetKey { get; }
}
