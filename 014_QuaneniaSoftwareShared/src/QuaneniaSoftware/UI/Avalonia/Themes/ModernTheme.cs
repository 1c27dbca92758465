namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// The suite's theme: added to the application's styles, it carries the <see cref="ThemeDefinition"/> and the control themes of the suite.
/// </summary>
public class ModernTheme : Styles {

	/// <summary>Gets or sets the options of the theme.</summary>
	public ThemeDefinition? Definition { get; set; }

	/// <summary>Finds the <see cref="ModernTheme"/> among the current application's styles.</summary>
	public static bool TryGetCurrent([NotNullWhen(true)] out ModernTheme? theme) {
		theme = Application.Current is { } application ? Find(application.Styles) : null;
		return theme is not null;
	}

	/// <summary>Finds the control theme the theme holds for the kind.</summary>
	public bool TryGetControlTheme(ControlThemeKind kind, [NotNullWhen(true)] out ControlTheme? controlTheme) {
		controlTheme = this.TryGetResource(kind, null, out var value) ? value as ControlTheme : null;
		return controlTheme is not null;
	}

	private static ModernTheme? Find(IEnumerable<IStyle> styles) {
		foreach (var style in styles) {
			if (style is ModernTheme theme)
				return theme;
			if (style is Styles nested && Find(nested) is { } found)
				return found;
		}
		return null;
	}
}
