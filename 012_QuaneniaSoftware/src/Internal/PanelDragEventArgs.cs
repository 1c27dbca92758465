namespace QuaneniaSoftware.Internal;

internal class PanelDragEventArgs : RoutedEventArgs {
	// Fields
	private bool isCanceled;
	private bool isDragging;
	/// <summary>
	/// Both positions are nullable; null means no value was supplied, so readers must check before
	/// use.
	/// </summary>
	private PixelPoint? panelOffset;
	private PixelPoint? panelStartPosition;

	// Methods
	public PanelDragEventArgs() { }

	// Properties
	public bool IsCanceled() => isCanceled;
	public void SetIsCanceled(bool b) => isCanceled = b;
	public bool IsDragging() => isDragging;
	/// <summary>
	/// Dragging and cancel are independent flags; setting one never changes the other.
	/// </summary>
	public void SetIsDragging(bool b) => isDragging = b;
	/// <summary>
	/// Gets the offset of panel in the top-left corner when you started
	/// dragging the panel.
	/// </summary>
	public PixelPoint? GetPanelOffset() => panelOffset;

	public void SetPanelOffset(PixelPoint? b) => panelOffset = b;
	/// <summary>
	/// Gets the panel window start position.
	/// </summary>
	public PixelPoint? GetPanelStartPosition() => panelStartPosition;

	public void SetPanelStartPosition(PixelPoint? b) => panelStartPosition = b;
}
