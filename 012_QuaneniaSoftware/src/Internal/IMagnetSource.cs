namespace QuaneniaSoftware.Internal;

/// <summary>
/// A window that floating windows snap to.
/// </summary>
internal interface IMagnetSource
{
	/// <summary>Gets the bounds of the window on the screen.</summary>
	Rect Bounds { get; }
}

/// <summary>
/// An embedded floating window that other floating windows snap to.
/// </summary>
internal interface IMagnetizableFloatingWindow
{
	/// <summary>Gets the bounds of the window in its dock site.</summary>
	Rect Bounds { get; }
}

/// <summary>
/// A container that holds the selected window of a group.
/// </summary>
internal interface IWindowContainer
{
	/// <summary>Gets the host of the container.</summary>
	UI.Avalonia.Controls.Docking.DockHost? DockHost { get; }

	/// <summary>Gets or sets whether the container holds the active window.</summary>
	bool IsActive { get; set; }
}
