using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The splitter on the inner edge of the auto-hide popup; dragging it resizes the popup's tool window container.
/// </summary>
public class AutoHideContainerSplitter : SplitterBase, IDockHostOrientedElement
{
	/// <summary>Gets or sets the container the popup shows.</summary>
	public ToolWindowContainer? ToolWindowContainer { get; set; }

	/// <summary>Gets or sets the side the popup slides out from.</summary>
	public Dock Placement { get; set; } = Dock.Left;

	/// <summary>Gets or sets the length of the document area the popup leaves free.</summary>
	public double NoTabDockSize { get; set; }

	/// <summary>Gets the container before the splitter (the popup's container, on the left or top).</summary>
	public Control? ElementBefore => Placement is Dock.Left or Dock.Top ? ToolWindowContainer : null;

	/// <summary>Gets the container after the splitter (the popup's container, on the right or bottom).</summary>
	public Control? ElementAfter => Placement is Dock.Right or Dock.Bottom ? ToolWindowContainer : null;

	/// <inheritdoc/>
	internal override DragTargetAdorner? CreateSplitDragProcessor() =>
		ToolWindowContainer?.DockHost is { } dockHost ? new DockHostBoundsAnimationHandler(dockHost, this, Placement, false, false) : null;

	bool IDockHostOrientedElement.CanVisuallyTranslate { get; set; }
	Rect IDockHostOrientedElement.GetBounds() => GetBounds();
	double IDockHostOrientedElement.TranslationOffset { get => GetElementOffset(); set => SetElementOffset(value); }
}
