using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a <see cref="Window"/>-like object that can be docked.
/// </summary>
internal interface INativeFloatingWindow : IFloatingWindow
{
	/// <summary>
	/// Gets or sets the position.
	/// </summary>
	PixelPoint Position { get; set; }

	/// <summary>
	/// Returns the inner window.
	/// </summary>
	Window InnerWindow { get; }
}
