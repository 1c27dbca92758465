/*
 * Contract for a dock target that exposes its host and site, and returns a state for a side that
 * may be null.
 */
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public interface IDockTarget
{
	DockHost DockHost { get; }
	DockSite DockSite { get; }
	DockingWindowState GetState(Dock? side);
}
