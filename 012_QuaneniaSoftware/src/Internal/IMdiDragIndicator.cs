using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a visual that can be dragged to a new position.
/// </summary>
internal interface IMdiDragIndicator
{
	/// <summary>
	/// Starts repositioning at the specified point.
	/// </summary>
	void BeginReposition(Point point);

	/// <summary>
	/// Repositions to the specified point.
	/// </summary>
	void Reposition(Point point);

	/// <summary>
	/// Ends repositioning at the specified point.
	/// </summary>
	void EndReposition(Point point);

	/// <summary>
	/// Gets the drag element
	/// </summary>
	Control DragElement { get; }
}
