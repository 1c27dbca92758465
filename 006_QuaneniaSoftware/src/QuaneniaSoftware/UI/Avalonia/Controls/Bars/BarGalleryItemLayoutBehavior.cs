namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a gallery item is laid out among its neighbors.
/// </summary>
public enum BarGalleryItemLayoutBehavior {
	/// <summary>The item stands alone.</summary>
	Default,
	/// <summary>The item starts a group.</summary>
	GroupStart,
	/// <summary>The item is inside a group.</summary>
	GroupInner,
	/// <summary>The item ends a group.</summary>
	GroupEnd,
	/// <summary>The item is shown like a menu item.</summary>
	MenuItem,
}
