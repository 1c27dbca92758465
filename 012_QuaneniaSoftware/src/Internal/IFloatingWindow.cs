using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a <see cref="FloatingWindow"/>-like object that can be docked.
/// </summary>
internal interface IFloatingWindow
{
	/// <summary>
	/// Closes all items.
	/// </summary>
	void CloseAll();

	/// <summary>
	/// Returns the <see cref="DockHost"/>.
	/// </summary>
	DockHost DockHost { get; }

	/// <summary>
	/// Activates the window.
	/// </summary>
	void Activate(bool restoreFocus, bool validate, bool immediate);
}
