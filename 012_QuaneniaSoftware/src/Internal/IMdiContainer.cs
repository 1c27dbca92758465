using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a MDI container.
/// </summary>
internal interface IMdiContainer
{
	/// <summary>
	/// Returns the <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/>.
	/// </summary>
	DockHost DockHost { get; }

	/// <summary>
	/// Gets or sets whether the window is active.
	/// </summary>
	bool IsActive { get; set; }

	/// <summary>
	/// Removes the specified <see cref="DockingWindow"/>.
	/// </summary>
	bool RemoveWindow(DockingWindow dockingWindow);

	/// <summary>
	/// Gets or sets the selected <see cref="DockingWindow"/>.
	/// </summary>
	DockingWindow? SelectedWindow { get; set; }

	/// <summary>
	/// Gets the docking windows.
	/// </summary>
	IEnumerable<DockingWindow> Windows { get; }
}
