using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a <see cref="FloatingWindow"/>-like object that can be docked.
/// </summary>
internal interface IEmbeddedFloatingWindow : IFloatingWindow
{
	/// <summary>
	/// Gets or sets the position.
	/// </summary>
	Point Position { get; set; }

	/// <summary>
	/// Returns the inner window.
	/// </summary>
	FloatingWindowControl InnerWindow { get; }
}
