namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies which variant sizes a toolbar item may take.
/// </summary>
public enum ItemVariantBehavior {
	/// <summary>Only the small size.</summary>
	AlwaysSmall,
	/// <summary>Only the medium size.</summary>
	AlwaysMedium,
	/// <summary>Only the large size.</summary>
	AlwaysLarge,
	/// <summary>Every size but the small one.</summary>
	NeverSmall,
	/// <summary>Every size but the medium one.</summary>
	NeverMedium,
	/// <summary>Every size but the large one.</summary>
	NeverLarge,
}
