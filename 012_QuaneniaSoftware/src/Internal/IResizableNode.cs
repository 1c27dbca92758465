using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines an object that can be resized.
/// </summary>
internal interface IResizableNode : IHierarchyNode
{
	/// <summary>
	/// Gets whether the node contains docking windows.
	/// </summary>
	bool ContainsDockingWindows { get; }

	/// <summary>
	/// Gets whether the node contains a workspace.
	/// </summary>
	bool ContainsWorkspace { get; }

	/// <summary>
	/// Gets or sets the docked size.
	/// </summary>
	Size DockedSize { get; set; }

	/// <summary>
	/// Returns the <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/>.
	/// </summary>
	DockHost DockHost { get; set; }

	/// <summary>
	/// Gets the maximum size.
	/// </summary>
	Size MaxSize { get; }

	/// <summary>
	/// Gets the minimum size.
	/// </summary>
	Size MinSize { get; }

	/// <summary>
	/// Returns how many tool window containers in this node are visible. Unlike
	/// ContainsDockingWindows, which only reports whether any docking windows exist, this gives a
	/// count.
	/// </summary>
	int GetVisibleToolWindowContainerCount();
}
