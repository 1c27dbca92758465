using System;
using Avalonia;
using Avalonia.Animation;
using Avalonia.Animation.Easings;
using Avalonia.Layout;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Controls;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	class DockHostBoundsAnimationHandler : DragTargetAdorner
	{
		private readonly ToolWindowContainer toolWindowContainer;
		private readonly DockHost dockHost;
		private readonly Dock dock;
		private Double? maxDecrease;
		private Double? initialSize;
		private Double? maxIncrease;

		/// <summary>
		/// Initializes a new <see cref="DockHostBoundsAnimationHandler" /> instance.
		/// </summary>
		/// <param name="dockHost">The dock host.</param>
		/// <param name="splitter">The splitter.</param>
		/// <param name="dock">The dock.</param>
		/// <param name="animateOpacity">Indicates whether to animate opacity.</param>
		/// <param name="animateScale">Indicates whether to animate scale.</param>
		public DockHostBoundsAnimationHandler(DockHost dockHost, IDockHostOrientedElement splitter, Dock dock, Boolean animateOpacity, Boolean animateScale) : base(splitter, animateOpacity, animateScale)
		{
			// Ensure the dock host is valid
			if (dockHost == null)
				throw new ArgumentNullException("dockHost");

			// Store fields
			this.dockHost = dockHost;
			this.dock = dock;

			// The tool window container sits on either side of the splitter; the before side is
			// checked first.
			ToolWindowContainer container = (splitter.ElementBefore as ToolWindowContainer);
			if (container == null)
				container = (splitter.ElementAfter as ToolWindowContainer);
			if (container == null)
				throw new ArgumentException("Splitter is not properly configured with a ToolWindowContainer.", "splitter");
			this.toolWindowContainer = container;
		}

		private Double GetInitialSize()
		{
			this.CacheConstraints();
			// Constraints are measured lazily, on first use, so the sizes read are those in place
			// when the drag starts rather than when the handler was constructed.
			return this.initialSize!.Value;
		}

		private void CacheConstraints()
		{
			// No-op if constraint values are cached
			if (this.maxDecrease.HasValue)
				return;

			// Calculate initial size
			this.initialSize = GetSplitter().GetSizeExtent(GetBoundsSize(this.toolWindowContainer));

			// Cache max docking size
			Size maximumSize = GetBoundsSize(GetDragArea());
			Rect boundsAdjusted = GetSplitter().GetBounds();

			// Select tool window properly
			DockingWindow selectedWindow = toolWindowContainer.SelectedWindow;

			// Use the window's size constraints, or else the tool window container's
			Size minSize = (selectedWindow?.ContainerMinSizeResolved ?? toolWindowContainer.GetMinSize());
			Size maxSize = (selectedWindow?.ContainerMaxSizeResolved ?? toolWindowContainer.GetMaxSize());

			// Determine min and max allowed sizes
			Double minAllowed = Math.Min(GetSplitter().GetSizeExtent(maximumSize) - 15 - GetSplitter().GetSizeExtent(boundsAdjusted), GetSplitter().GetSizeExtent(minSize)).ClampToNonnegative();
			Double maxAllowed = Math.Min(GetSplitter().GetSizeExtent(maximumSize) - 15 - GetSplitter().GetSizeExtent(boundsAdjusted), GetSplitter().GetSizeExtent(maxSize)).ClampToNonnegative();

			// Determine direction based on orientation
			switch (this.dock)
			{
				case Dock.Left:
				case Dock.Top:
					// On the left and top a positive delta grows the container, so a decrease is
					// bounded by the minimum size.
					this.maxDecrease = (this.initialSize.Value - minAllowed).ClampToNonnegative();
					this.maxIncrease = (maxAllowed - this.initialSize.Value).ClampToNonnegative();
					break;

				case Dock.Right:
				case Dock.Bottom:
				default:
					// On the right and bottom the delta is reversed in ApplyDelta, so here a decrease is
					// bounded by the maximum size and an increase by the minimum.
					this.maxDecrease = (maxAllowed - this.initialSize.Value).ClampToNonnegative();
					this.maxIncrease = (this.initialSize.Value - minAllowed).ClampToNonnegative();
					break;
			}
		}

		private static Size GetBoundsSize(Control control)
		{
			return control.Bounds.Size;
		}

		private void UpdatePopupLayout()
		{
			Visual visual = this.toolWindowContainer.Parent as Visual;
			if (visual != null)
			{
				visual.FindAncestorOfType<DockHost>(false)?.InvalidateArrange();
			}
		}

		/// <summary>
		/// Changes the bounds to min or max by the specified delta value.
		/// </summary>
		/// <param name="delta">The change.</param>
		protected override void ApplyDelta(Double delta)
		{
			// Change sign if shrinking
			switch (this.dock)
			{
				// On the right and bottom, dragging toward a positive delta shrinks the container,
				// so the sign is flipped to express growth.
				case Dock.Bottom:
				case Dock.Right:
					delta *= -1;
					break;
			}

			// Get the extent of the bounds
			Double extentOfChildren = GetSplitter().GetSizeExtent(GetSplitter().GetBounds());

			// Pad adjustable component
			Double paddedSize = (this.GetInitialSize() + delta).ClampToNonnegative();

			// Update size
			this.toolWindowContainer.SetAutoHidePopupSize(GetSplitter().CreateSize(paddedSize, GetSplitter().GetSizeAscent(this.toolWindowContainer.GetAutoHidePopupSize())));

			// Update the size of the parent
			Layoutable parent;
			if ((parent = this.toolWindowContainer.Parent as Layoutable) != null)
			{
				// Update layout
				if (GetSplitter().Orientation == Orientation.Horizontal)
					parent.Width = extentOfChildren + paddedSize;
				else
					parent.Height = extentOfChildren + paddedSize;
				if (!UseHostedPopups)
					UpdatePopupLayout();
			}
		}

		/// <summary>
		/// Gets the maximum amount by which to decrease the bounds value.
		/// </summary>
		protected override Double GetMaxBackwardDelta()
		{
			// Ensure constraint values are cached
			this.CacheConstraints();
			return this.maxDecrease!.Value;
		}

		/// <summary>
		/// Gets the maximum amount by which to increase the bounds value.
		/// </summary>
		protected override Double GetMaxForwardDelta()
		{
			// Ensure constraint values are cached
			this.CacheConstraints();
			return this.maxIncrease!.Value;
		}

		/// <summary>
		/// Gets the defining panel.
		/// </summary>
		public override Control GetDragArea()
		{
			return this.dockHost.GetDocumentArea() ?? this.dockHost;
		}
	}
}
