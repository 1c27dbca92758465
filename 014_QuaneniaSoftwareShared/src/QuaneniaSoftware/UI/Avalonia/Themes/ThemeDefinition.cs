namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Defines the options of a <see cref="ModernTheme"/>.
/// </summary>
public class ThemeDefinition {

	/// <summary>Gets or sets the font family of barcode texts; <c>null</c> lets the barcode controls choose.</summary>
	public FontFamily? BarcodeFontFamily { get; set; }

	/// <summary>Gets or sets the density of the user interface.</summary>
	public UserInterfaceDensity UserInterfaceDensity { get; set; } = UserInterfaceDensity.Normal;

	/// <summary>Gets or sets the appearance of badges.</summary>
	public BadgeAppearanceKind BadgeAppearanceKind { get; set; }

	/// <summary>Gets or sets the appearance of cards.</summary>
	public CardAppearanceKind CardAppearanceKind { get; set; }

	/// <summary>Gets or sets the appearance of sliders.</summary>
	public SwitchAppearanceKind SliderAppearanceKind { get; set; }

	/// <summary>Gets or sets the appearance of segmented bars.</summary>
	public SegmentedBarAppearanceKind SegmentedBarAppearanceKind { get; set; }
}
