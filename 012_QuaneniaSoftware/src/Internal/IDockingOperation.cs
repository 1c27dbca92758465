using System;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a docking operation.
/// </summary>
internal interface IDockingOperation : IDisposable
{
	/// <summary>
	/// Gets whether the operation has been canceled.
	/// </summary>
	bool Canceled { get; }

	/// <summary>
	/// Gets the current pointer screen position.
	/// </summary>
	PixelPoint? CurrentPointerScreenPosition { get; }

	/// <summary>
	/// Gets or sets the current window screen position.
	/// </summary>
	PixelPoint? CurrentWindowScreenPosition { get; set; }

	/// <summary>
	/// Gets whether the CTRL key is down.
	/// </summary>
	bool IsCtrlKeyDown { get; }

	/// <summary>
	/// Gets whether the shift key is down.
	/// </summary>
	bool IsShiftKeyDown { get; }

	/// <summary>
	/// Specifies a callback to raise when the drag is completed.
	/// </summary>
	IDockingOperation OnDragComplete(Action<IDockingOperation> callback);

	/// <summary>
	/// Specifies a callback to raise when the drag moves.
	/// </summary>
	IDockingOperation OnDragMove(Action<IDockingOperation> callback);
}
