using System.Runtime.CompilerServices;
using Avalonia.Platform;

namespace QuaneniaSoftware.UI.Avalonia;

/// <summary>
/// The platform's theme settings as a visual's top level sees them.
/// </summary>
public class PlatformThemeSettings {

	private static readonly ConditionalWeakTable<IPlatformSettings, PlatformThemeSettings> Instances = new();

	private readonly IPlatformSettings platformSettings;

	private PlatformThemeSettings(IPlatformSettings platformSettings) {
		this.platformSettings = platformSettings;
		platformSettings.ColorValuesChanged += (_, _) => this.ColorValuesChanged?.Invoke(this, EventArgs.Empty);
	}

	/// <summary>Gets whether the platform asks for high contrast.</summary>
	public bool IsHighContrast => this.platformSettings.GetColorValues().ContrastPreference == ColorContrastPreference.High;

	/// <summary>Occurs when the platform's colors change.</summary>
	public event EventHandler? ColorValuesChanged;

	/// <summary>Returns the settings of the visual's top level, or <c>null</c> when it has none.</summary>
	public static PlatformThemeSettings? GetFor(Visual visual) =>
		visual.GetPlatformSettings() is { } settings ? Instances.GetValue(settings, s => new PlatformThemeSettings(s)) : null;
}
