namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides data for a change of whether a floating window can be resized.
/// </summary>
internal sealed class ResizeModeChangedEventArgs : EventArgs
{
	/// <summary>Initializes a new instance of the <see cref="ResizeModeChangedEventArgs"/> class.</summary>
	public ResizeModeChangedEventArgs(bool canResize) => CanResize = canResize;

	/// <summary>Gets whether the window can be resized.</summary>
	public bool CanResize { get; }
}
