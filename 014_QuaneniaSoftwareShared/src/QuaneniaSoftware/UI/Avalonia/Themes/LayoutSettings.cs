namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Provides the layout scale of the current user interface density.
/// </summary>
public class LayoutSettings {

	/// <summary>The scale unit of compact density.</summary>
	public const double CompactScaleUnit = 3;

	/// <summary>The scale unit of normal density.</summary>
	private const double NormalScaleUnit = 4;

	/// <summary>The scale unit of spacious density.</summary>
	public const double SpaciousScaleUnit = 5;

	/// <summary>Gets the settings.</summary>
	public static LayoutSettings Instance { get; } = new LayoutSettings();

	/// <summary>Gets the density of the current <see cref="ModernTheme"/>'s definition, else normal.</summary>
	public UserInterfaceDensity UserInterfaceDensity =>
		ModernTheme.TryGetCurrent(out var theme) && theme.Definition is { } definition ? definition.UserInterfaceDensity : UserInterfaceDensity.Normal;

	/// <summary>Gets the scale unit of the current density.</summary>
	public double ScaleUnit => this.UserInterfaceDensity switch {
		UserInterfaceDensity.Compact => CompactScaleUnit,
		UserInterfaceDensity.Spacious => SpaciousScaleUnit,
		_ => NormalScaleUnit,
	};

	/// <summary>Returns the length of the given number of scale units.</summary>
	public double ScaleDouble(double units) => units * this.ScaleUnit;
}
