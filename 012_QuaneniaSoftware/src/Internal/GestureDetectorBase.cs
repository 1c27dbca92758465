using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The base of an operation that moves a native window with the pointer: it reports
/// each move (<see cref="GestureChanged"/>) and the end (<see cref="Completed"/>).
/// </summary>
internal abstract class GestureDetectorBase : IDockingOperation
{
	/// <summary>The pointer press that started the gesture.</summary>
	protected readonly PointerPressedEventArgs originalPressedEventArgs;

	/// <summary>Initializes a new instance of the <see cref="GestureDetectorBase"/> class.</summary>
	protected GestureDetectorBase(Window? window, PointerPressedEventArgs e)
	{
		Window = window;
		originalPressedEventArgs = e ?? throw new ArgumentNullException(nameof(e));
	}

	/// <summary>Raised when the window moves or a modifier key changes.</summary>
	protected Action<GestureDetectorBase>? GestureChanged;

	/// <summary>Raised when the gesture ends.</summary>
	protected Action<GestureDetectorBase>? Completed;

	/// <summary>Gets the window that moves.</summary>
	protected Window? Window { get; }

	/// <inheritdoc/>
	public bool Canceled { get; protected set; }

	/// <inheritdoc/>
	public abstract PixelPoint? CurrentPointerScreenPosition { get; }

	/// <inheritdoc/>
	public PixelPoint? CurrentWindowScreenPosition { get; set; }

	/// <inheritdoc/>
	public abstract bool IsCtrlKeyDown { get; }

	/// <inheritdoc/>
	public abstract bool IsShiftKeyDown { get; }

	/// <summary>Adds a callback for each move.</summary>
	public GestureDetectorBase OnDragMove(Action<GestureDetectorBase> callback)
	{
		GestureChanged += callback;
		return this;
	}

	/// <summary>Adds a callback for the end.</summary>
	public GestureDetectorBase OnDragComplete(Action<GestureDetectorBase> callback)
	{
		Completed += callback;
		return this;
	}

	IDockingOperation IDockingOperation.OnDragMove(Action<IDockingOperation> callback) => OnDragMove(g => callback(g));

	IDockingOperation IDockingOperation.OnDragComplete(Action<IDockingOperation> callback) => OnDragComplete(g => callback(g));

	/// <summary>Gets the pointer position of an event on the screen.</summary>
	protected PixelPoint? GetPositionFromPointerEventArgs(PointerEventArgs e) => Window is { } window ? window.PointToScreen(e.GetPosition(window)) : null;

	/// <inheritdoc/>
	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>Ends the gesture when disposing.</summary>
	protected virtual void Dispose(bool disposing) { }
}

/// <summary>
/// Starts the gesture that moves a chromed window with the pointer.
/// </summary>
internal static class DragEventStateFactory
{
	/// <summary>Starts moving a window with the pointer that was pressed.</summary>
	public static GestureDetectorBase Create(ChromedWindow window, PointerPressedEventArgs e, PixelPoint? startPosition) => new TouchGestureDetector(window, e, startPosition);
}
