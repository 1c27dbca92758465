using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// A floating window that shows its host in one native <see cref="ChromedWindow"/>.
/// </summary>
internal abstract class SingleWindow : FloatingWindow
{
	private ChromedWindow? window;

	/// <summary>Initializes a new instance of the <see cref="SingleWindow"/> class.</summary>
	protected SingleWindow(DockHost dockHost) : base(dockHost) { }

	/// <summary>Gets the pointer position of the drag in progress.</summary>
	protected virtual PixelPoint? LastPosition => null;

	/// <summary>Creates the native window.</summary>
	protected abstract ChromedWindow OpenWindow();

	/// <summary>Gets the native window, creating it on first use.</summary>
	protected ChromedWindow? GetWindow()
	{
		if (window is null)
		{
			var newWindow = OpenWindow();
			newWindow.Closed += (_, _) => OnWindowClosed();
			OnUndocking(null!, newWindow);
			window = newWindow;
		}
		return window;
	}

	/// <summary>Called when the native window changes, to move event handlers from the old window to the new.</summary>
	protected virtual void OnUndocking(Window oldWindow, Window newWindow) { }

	/// <summary>Turns off the window buttons the host does not allow.</summary>
	protected virtual void OnDisableWindowButtons() { }

	/// <summary>Turns on the window buttons the host allows.</summary>
	protected virtual void OnEnableWindowButtons() { }

	/// <summary>Restores the window state after a show.</summary>
	protected virtual void OnUpdateMaximizeState() { }

	/// <summary>Refreshes whether the window shows in the taskbar.</summary>
	protected virtual void OnUpdateTaskbarVisibility() { }

	/// <summary>Refreshes the title bar.</summary>
	protected virtual void OnUpdateTitleBar() { }

	/// <summary>Refreshes the window state from the host.</summary>
	protected virtual void OnUpdateWindowState() { }

	/// <summary>Moves the window back onto the screen that holds most of it.</summary>
	protected void MoveWindowOnScreen()
	{
		if (window?.Screens.ScreenFromWindow(window) is not { } screen)
			return;
		var workArea = screen.WorkingArea;
		var size = PixelSize.FromSize(window.ClientSize, screen.Scaling);
		var x = Math.Max(workArea.X, Math.Min(window.Position.X, workArea.Right - size.Width));
		var y = Math.Max(workArea.Y, Math.Min(window.Position.Y, workArea.Bottom - size.Height));
		window.Position = new PixelPoint(x, y);
	}

	/// <summary>Sizes and places the window from the host's floating size and location.</summary>
	protected void UpdateWindowBoundsFromControl()
	{
		if (window is null)
			return;
		var size = DockHost.GetFloatingWindowSize();
		window.Width = size.Width;
		window.Height = size.Height;
		if (DockHost.GetFloatingWindowLocation() is { } location)
			window.Position = PixelPoint.FromPoint(location, 1.0);
	}

	/// <inheritdoc/>
	public override void CloseAll()
	{
		var closing = window;
		window = null;
		closing?.Close();
	}

	/// <inheritdoc/>
	public override void Activate(bool restoreFocus, bool validate, bool immediate) => window?.Activate();

	/// <inheritdoc/>
	public override void BeginDrag(PointerPressedEventArgs? pointerArgs)
	{
		if (pointerArgs is not null)
			GetWindow()?.DragWindow(pointerArgs, LastPosition);
	}

	private void OnWindowClosed()
	{
		if (window is { } closed)
		{
			DockHost.SetFloatingWindowLocation(closed.Position.ToPoint(1.0));
			window = null;
		}
	}
}
