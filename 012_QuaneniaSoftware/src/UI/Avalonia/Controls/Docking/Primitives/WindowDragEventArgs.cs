namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Provides data for a move of a window that is dragged.
/// </summary>
public class WindowDragEventArgs : EventArgs
{
	/// <summary>Gets or sets whether Ctrl is down.</summary>
	public bool IsCtrlKeyDown { get; init; }
	/// <summary>Gets or sets whether Shift is down.</summary>
	public bool IsShiftKeyDown { get; init; }
	/// <summary>Gets or sets the pointer position on the screen.</summary>
	public PixelPoint? PointerScreenPosition { get; init; }
	/// <summary>Gets or sets the window position on the screen; handlers may change it.</summary>
	public PixelPoint? WindowScreenPosition { get; set; }
	/// <summary>Gets or sets the pointer press that started the drag.</summary>
	public PointerPressedEventArgs? PointerPressedEventArgs { get; init; }

	/// <summary>Gets the left of the window on the screen.</summary>
	public double GetLeft() => WindowScreenPosition?.X ?? 0;
	/// <summary>Gets the top of the window on the screen.</summary>
	public double GetTop() => WindowScreenPosition?.Y ?? 0;
	/// <summary>Gets the point the pointer holds the window by, on the screen.</summary>
	public PixelPoint? GetWindowGrabPoint() => PointerScreenPosition;
	/// <summary>Gets the position the window moves to.</summary>
	public PixelPoint? GetWindowNextPosition() => WindowScreenPosition;
	/// <summary>Sets the position the window moves to.</summary>
	public void SetWindowNextPosition(PixelPoint position) => WindowScreenPosition = position;
}

/// <summary>
/// Provides data for the end of a window drag.
/// </summary>
public class WindowDragStoppedEventArgs : EventArgs
{
	/// <summary>Gets or sets whether the drag was cancelled.</summary>
	public bool Canceled { get; init; }
	/// <summary>Gets whether the drag was cancelled.</summary>
	public bool IsCanceled() => Canceled;
}
