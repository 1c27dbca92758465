namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kind of overflow behavior of an <see cref="AvatarGroup"/>.
/// </summary>
public enum AvatarGroupOverflowKind
{
	/// <summary>
	/// Displays avatars overlapping one another, sometimes called "Facepile", but without overflow and not showing the overflow remaining count.
	/// </summary>
	None,
	
	/// <summary>
	/// Overflowing avatars are available in a button popup.
	/// </summary>
	Popup,
}
