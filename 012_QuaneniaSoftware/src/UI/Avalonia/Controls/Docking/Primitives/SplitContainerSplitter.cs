using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// The splitter between two children of a <see cref="SplitContainer"/>; dragging it moves length from one child to the other.
/// </summary>
public class SplitContainerSplitter : SplitterBase, IDockHostOrientedElement
{
	private double start;

	/// <summary>Gets or sets the child before the splitter.</summary>
	public Control? ElementBefore { get; internal set; }

	/// <summary>Gets or sets the child after the splitter.</summary>
	public Control? ElementAfter { get; internal set; }

	/// <summary>Gets the offset of the splitter in its panel.</summary>
	internal double GetStart() => start;

	/// <summary>Sets the offset of the splitter in its panel.</summary>
	internal void SetStart(double value) => start = value;

	/// <inheritdoc/>
	internal override DragTargetAdorner? CreateSplitDragProcessor() =>
		ElementBefore is IResizableNode && ElementAfter is IResizableNode ? new SplitContainerSplitterAdorner(this) : null;

	bool IDockHostOrientedElement.CanVisuallyTranslate { get; set; }
	Rect IDockHostOrientedElement.GetBounds() => GetBounds();
	double IDockHostOrientedElement.TranslationOffset { get => GetElementOffset(); set => SetElementOffset(value); }

	/// <summary>Moves length between the two children of a splitter when the drag ends.</summary>
	private sealed class SplitContainerSplitterAdorner : DragTargetAdorner
	{
		private readonly SplitContainerSplitter splitter;

		public SplitContainerSplitterAdorner(SplitContainerSplitter splitter) : base(splitter, false, false) => this.splitter = splitter;

		private static double Extent(Orientation orientation, Size size) => orientation == Orientation.Horizontal ? size.Width : size.Height;

		protected override void ApplyDelta(double delta)
		{
			if (splitter.ElementBefore is not IResizableNode before || splitter.ElementAfter is not IResizableNode after)
				return;
			var orientation = splitter.Orientation;
			var beforeLength = Extent(orientation, splitter.ElementBefore.Bounds.Size) + delta;
			var afterLength = Extent(orientation, splitter.ElementAfter.Bounds.Size) - delta;
			before.DockedSize = orientation == Orientation.Horizontal ? before.DockedSize.WithWidth(beforeLength) : before.DockedSize.WithHeight(beforeLength);
			after.DockedSize = orientation == Orientation.Horizontal ? after.DockedSize.WithWidth(afterLength) : after.DockedSize.WithHeight(afterLength);
			SplitContainerPanel.SetSlotLength(splitter.ElementBefore, beforeLength);
			SplitContainerPanel.SetSlotLength(splitter.ElementAfter, afterLength);
			(splitter.GetVisualParent() as Layoutable)?.InvalidateMeasure();
		}

		protected override double GetMaxBackwardDelta() => splitter.ElementBefore is { } e ? (Extent(splitter.Orientation, e.Bounds.Size) - Extent(splitter.Orientation, ((IResizableNode)e).MinSize)).ClampToNonnegative() : 0;

		protected override double GetMaxForwardDelta() => splitter.ElementAfter is { } e ? (Extent(splitter.Orientation, e.Bounds.Size) - Extent(splitter.Orientation, ((IResizableNode)e).MinSize)).ClampToNonnegative() : 0;
	}
}
