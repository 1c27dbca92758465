namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kind of visual appearance for avatar text.
/// </summary>
public enum AvatarTextAppearanceKind
{
	/// <summary>
	/// Indicates that the appearance of the text will be automatically determined, and in a soft style.
	/// </summary>
	AutomaticSoft,

	/// <summary>
	/// Indicates that the appearance of the text will be automatically determined, and in a solid style.
	/// </summary>
	AutomaticSolid,

	/// <summary>
	/// Indicates that the colors will be manually determined using the BackgroundColor and ForegroundColor properties.
	/// </summary>
	Manual,
}
