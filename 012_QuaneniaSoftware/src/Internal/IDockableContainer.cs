using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a <see cref="ToolWindowContainer"/>-like object that can be docked.
/// </summary>
internal interface IDockableContainer : IDockHostControl, IDockTarget, IOrientedElement
{
	/// <summary>
	/// Gets whether the specified point, in the same coordinate space of the container's bounds, is over a tab strip.
	/// </summary>
	bool IsOverTabStrip(Point point);

	/// <summary>
	/// Gets whether the specified point, in the same coordinate space of the container's bounds, is over a caption.
	/// </summary>
	bool IsOverTitleBar(Point point);

	/// <summary>
	/// Gets the <see cref="TabPanel"/> size.
	/// </summary>
	Size TabPanelSize { get; }

	/// <summary>
	/// Gets the placement of the tab strip.
	/// </summary>
	Dock TabStripPlacement { get; }
}
