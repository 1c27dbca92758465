namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>The density of the user interface: how much space controls take.</summary>
public enum UserInterfaceDensity {
	Compact,
	Normal,
	Spacious,
}

/// <summary>The appearance of badges.</summary>
public enum BadgeAppearanceKind {
	Default = 0,
	Primary,
	Secondary,
}

/// <summary>The appearance of cards.</summary>
public enum CardAppearanceKind {
	Outlined = 0,
	Raised,
	Flat,
	InsetWell,
}

/// <summary>The appearance of switch-like controls such as sliders.</summary>
public enum SwitchAppearanceKind {
	Standard = 0,
	Flyout,
}

/// <summary>The appearance of segmented bars.</summary>
public enum SegmentedBarAppearanceKind {
	Default = 0,
	Pill,
	Flat,
	Outline,
	Underline,
}
