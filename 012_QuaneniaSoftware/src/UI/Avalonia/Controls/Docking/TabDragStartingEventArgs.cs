namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
/// Provides data for a tab that starts to be dragged out of an <see cref="AdvancedTabControl"/>.
/// </summary>
public class TabDragStartingEventArgs : EventArgs
{
	/// <summary>Gets or sets the pointer press that started the drag.</summary>
	public PointerPressedEventArgs? PointerPressedEventArgs { get; init; }
	/// <summary>Gets or sets the tab being dragged.</summary>
	public AdvancedTabItem? TabItem { get; init; }
	/// <summary>Gets or sets how far the pointer moved before the drag started.</summary>
	public Vector DragDelta { get; init; }
	/// <summary>Gets or sets the pointer position on the screen.</summary>
	public PixelPoint? ScreenPoint { get; init; }
	/// <summary>Gets or sets whether the drag is cancelled.</summary>
	public bool Cancel { get; set; }
	/// <summary>Gets or sets the action that takes the drag over, instead of the tab reorder.</summary>
	public Action? DragAction { get; set; }
	/// <summary>Gets or sets whether the tab control releases the pointer capture.</summary>
	public bool ReleasePointerCapture { get; set; }
}
