using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents an object that holds breadcrumb entries.
/// </summary>
internal interface IBreadcrumbOwner
{
	/// <summary>
	/// Gets the <see cref="DockHost"/>.
	/// </summary>
	DockHost DockHost { get; }

	/// <summary>
	/// Removes a breadcrumb entry.
	/// </summary>
	void RemoveBreadcrumb(DockingWindowBreadcrumb breadcrumb);

	/// <summary>
	/// Gets the <see cref="DockingWindowState"/>.
	/// </summary>
	DockingWindowState State { get; }
}
