using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A floating window handler that shows its <see cref="UI.Avalonia.Controls.Docking.DockHost"/> in an embedded
/// <see cref="WindowControl"/>. The window control's constructor checks the licence: an invalid licence stops construction.
/// </summary>
internal abstract class FloatingWindowControlHandlerBase : FloatingWindowHandler
{
	private readonly WindowControl windowControl = new WindowControl();

	/// <summary>Initializes a new instance of the <see cref="FloatingWindowControlHandlerBase"/> class.</summary>
	protected FloatingWindowControlHandlerBase(DockHost dockHost) : base(dockHost) { }

	/// <summary>Gets the window control that shows the host.</summary>
	protected WindowControl? GetWindowControl() => windowControl;

	/// <summary>Brings the window control's title bar and buttons up to date with the host.</summary>
	protected abstract void UpdateWindowControl();

	/// <inheritdoc/>
	protected override void DockHostContentChanged() => UpdateWindowControl();

	/// <inheritdoc/>
	public override void FixLayout() => windowControl.InvalidateMeasure();

	/// <inheritdoc/>
	protected override void DockHostDocumentWellVisibilityChanged() => UpdateWindowControl();

	/// <inheritdoc/>
	protected override void DockHostResizeModeChanged(ResizeModeChangedEventArgs e) => windowControl.CanResize = e.CanResize;

	/// <inheritdoc/>
	protected override void DockHostTitleChanged() => windowControl.Title = DockHost?.Title;

	/// <summary>An embedded window has no taskbar entry, so nothing changes.</summary>
	protected override void DockHostShowInWindowsTaskbarChanged() { }

	/// <inheritdoc/>
	protected override void DockHostScreenPositionChanged()
	{
		if (DockHost?.FloatingWindowLocation is { } location)
		{
			windowControl.Left = location.X;
			windowControl.Top = location.Y;
		}
	}

	/// <inheritdoc/>
	public override void ChildDockHostSizeChanged(bool toolWindowsResized, bool documentWindowsResized, bool tabbedDocumentHostsResized) => windowControl.InvalidateMeasure();

	/// <inheritdoc/>
	protected override void DockHostWindowStateChanged()
	{
		if (DockHost is { } dockHost)
			windowControl.WindowState = dockHost.WindowState;
	}
}
