using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The base class of the window that shows a floating <see cref="UI.Avalonia.Controls.Docking.DockHost"/>.
/// </summary>
internal abstract class FloatingWindow : IFloatingWindow
{
	private DockHost? dockHost;

	/// <summary>Initializes a new instance of the <see cref="FloatingWindow"/> class.</summary>
	protected FloatingWindow(DockHost dockHost) => this.dockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));

	/// <summary>Gets or sets the host the window shows.</summary>
	public DockHost DockHost { get => dockHost!; protected set => dockHost = value; }

	/// <summary>Gets the dock site of the host.</summary>
	public DockSite? DockSite => dockHost?.DockSite;

	/// <summary>Shows the window.</summary>
	/// <param name="fSnapBack">Whether the window moves back onto the screen.</param>
	/// <param name="fAllowFocus">Whether the window takes focus.</param>
	/// <param name="isInitialDisplay">Whether the window sizes to its content.</param>
	public abstract void Show(bool fSnapBack, bool fAllowFocus, bool isInitialDisplay);

	/// <summary>Closes the window.</summary>
	public abstract void CloseAll();

	/// <summary>Activates the window.</summary>
	public abstract void Activate(bool restoreFocus, bool validate, bool immediate);

	/// <summary>Starts moving the window with the pointer.</summary>
	public abstract void BeginDrag(PointerPressedEventArgs? pointerArgs);
}
