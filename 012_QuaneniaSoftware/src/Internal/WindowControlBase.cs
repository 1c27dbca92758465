using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The base of a floating window embedded in its dock site as a <see cref="FloatingWindowControl"/>.
/// </summary>
internal abstract class WindowControlBase : FloatingWindow
{
	/// <summary>Initializes a new instance of the <see cref="WindowControlBase"/> class.</summary>
	protected WindowControlBase(DockHost dockHost) : base(dockHost) { }

	/// <summary>Gets the control that shows the window.</summary>
	public abstract FloatingWindowControl FloatingWindow { get; }

	/// <summary>Shows or hides the window.</summary>
	public abstract void SetVisibility(bool isVisible, bool isActive, bool isFloating);

	/// <summary>Ends a drag of the window.</summary>
	public abstract void EndWindowDrag();

	/// <summary>Lets the dock site adjust the window's size before it opens.</summary>
	protected abstract void RaiseFloatingWindowOpening();

	/// <summary>Removes the window from its dock site.</summary>
	protected abstract void CloseWindow();

	/// <summary>Starts a drag of the window.</summary>
	protected abstract void ProcessWindowDragBegin(WindowDragEventArgs e);

	/// <summary>Brings the window's state up to date with its host as it opens.</summary>
	protected abstract void OpenWindow();

	/// <summary>Called when a size was given for the window.</summary>
	protected abstract void OnCustomSizeSpecified();

	/// <summary>Sets the window's minimum and maximum size from its host.</summary>
	protected abstract void UpdateStyleProperties();

	/// <summary>Moves the window onto the edges of its dock site when it is near them.</summary>
	protected abstract void MoveToScreenLocationFringes();

	/// <inheritdoc/>
	public override void Show(bool fSnapBack, bool fAllowFocus, bool isInitialDisplay)
	{
		UpdateStyleProperties();
		OpenWindow();
		SetVisibility(true, fAllowFocus, isInitialDisplay);
		if (fSnapBack && DockSite?.IsFloatingWindowSnapToScreenEnabled == true)
			MoveToScreenLocationFringes();
	}

	/// <inheritdoc/>
	public override void CloseAll() => CloseWindow();

	/// <inheritdoc/>
	public override void Activate(bool restoreFocus, bool validate, bool immediate) => FloatingWindow?.Activate();

	/// <inheritdoc/>
	public override void BeginDrag(PointerPressedEventArgs? pointerArgs) => ProcessWindowDragBegin(new WindowDragEventArgs { PointerPressedEventArgs = pointerArgs });

	/// <summary>
	/// Gets bounds moved onto the edges of an area: an edge within the threshold of the area's edge goes onto it.
	/// </summary>
	protected static Rect GetAdjustedBounds(Rect bounds, Rect area, double threshold)
	{
		var x = bounds.X;
		var y = bounds.Y;
		if (Math.Abs(bounds.Left - area.Left) <= threshold)
			x = area.Left;
		else if (Math.Abs(bounds.Right - area.Right) <= threshold)
			x = area.Right - bounds.Width;
		if (Math.Abs(bounds.Top - area.Top) <= threshold)
			y = area.Top;
		else if (Math.Abs(bounds.Bottom - area.Bottom) <= threshold)
			y = area.Bottom - bounds.Height;
		return new Rect(x, y, bounds.Width, bounds.Height);
	}
}

/// <summary>
/// A floating window the dock site drives.
/// </summary>
internal interface IInternalWindow
{
	/// <summary>Gets the control that shows the window.</summary>
	FloatingWindowControl FloatingWindow { get; }

	/// <summary>Ends a drag of the window.</summary>
	void EndWindowDrag();
}

/// <summary>
/// Follows the drag of an embedded floating window over its dock site: the dock target under the pointer.
/// </summary>
internal sealed class WindowDragMoveState
{
	/// <summary>Raised when the target under the pointer changes.</summary>
	public event EventHandler? Changed;

	/// <summary>Gets the dock target under the pointer, or <c>null</c>.</summary>
	public IDockHostControl? Target { get; private set; }

	/// <summary>Sets the dock target under the pointer.</summary>
	internal void SetTarget(IDockHostControl? target)
	{
		if (Target == target)
			return;
		Target = target;
		Changed?.Invoke(this, EventArgs.Empty);
	}
}
