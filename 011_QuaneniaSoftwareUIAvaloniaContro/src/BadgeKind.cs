namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kind of appearance for a <see cref="Badge" />.
/// </summary>
public enum BadgeKind
{
	/// <summary>
	/// Indicates a default system badge.
	/// </summary>
	Default,
	
	/// <summary>
	/// Indicates a framed badge featuring a label, and optional icon.
	/// </summary>
	Content,
	
	/// <summary>
	/// Indicates an indicator dot badge.
	/// </summary>
	Dot,
}
