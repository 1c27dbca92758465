using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines an object that has a bounding rectangle.
/// </summary>
internal interface IBoundedElement
{
	/// <summary>
	/// Gets the bounds.
	/// </summary>
	Rect Bounds { get; }
}
