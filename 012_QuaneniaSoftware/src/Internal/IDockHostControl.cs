using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Defines a <see cref="DockHost"/> <b>Control</b>.
/// </summary>
internal interface IDockHostControl : IDockTarget
{
	/// <summary>
	/// Gets whether the control has been arranged with any <see cref="IDockTarget"/> whose <see cref="DockSite">site</see> has at least one window.
	/// </summary>
	bool HasDockGuides { get; }

	/// <summary>
	/// Gets whether the dock host requires the window order to be reversed during insertion.
	/// </summary>
	bool RequiresReverseOrderInsertion { get; }

	/// <summary>
	/// Returns whether the host creates its own floating windows and requires the children be transferred to it.
	/// </summary>
	bool SupportsAttach(DockHost targetHost);

	/// <summary>
	/// Returns whether the host supports a dock site on the inner side.
	/// </summary>
	bool SupportsInnerSideDock(DockHost targetHost);

	/// <summary>
	/// Returns whether the host supports a dock site on the outer side.
	/// </summary>
	bool SupportsOuterSideDock(DockHost targetHost);
}
