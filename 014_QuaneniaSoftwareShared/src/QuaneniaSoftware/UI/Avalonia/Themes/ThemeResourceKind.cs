namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Identifies a theme resource; <see cref="ThemeResourceKindExtensions.ToResourceKey"/> gives its resource key.
/// </summary>
public enum ThemeResourceKind {
	BarButtonCheckedBorder,
	BarButtonForeground,
	BarButtonPointerOverBorder,
	BarButtonPressedBorder,
	BarMenuSeparatorBackground,
	ContentBackgroundColor,
	ContentBackgroundHoverColor,
	ContentBackgroundPressedColor,
	DefaultBorderBeamGradientStops,
	MenuFlyoutOverlayDismissEventPassThrough,
	ScrollBarThickness,
	TextForegroundMutedColor,
}

/// <summary>
/// Turns a <see cref="ThemeResourceKind"/> into its resource key.
/// </summary>
public static class ThemeResourceKindExtensions {

	/// <summary>Returns the resource key of the theme resource: the member itself, one stable key per member.</summary>
	public static object ToResourceKey(this ThemeResourceKind kind) => kind;
}
