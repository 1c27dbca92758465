using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents a panel of elements that may be resized where the last element will automatically stretch to fill the remaining space.
/// </summary>
[ToolboxItem(false)]
public class SplitContainerPanel : Panel, IOrientedElement
{
	/// <summary>The style property for the <see cref="Orientation"/> property.</summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<SplitContainerPanel, Orientation>(
		nameof(Orientation),
		defaultValue: Orientation.Horizontal);

	/// <summary>The attached property for the <see cref="GetSlotLength"/> and <see cref="SetSlotLength"/> methods.</summary>
	public static readonly AttachedProperty<double> SlotLengthProperty = AvaloniaProperty.RegisterAttached<Control, double>(
		"SlotLength",
		typeof(SplitContainerPanel),
		200d);

	private readonly List<SplitContainerSplitter> splitterCollection = [];
	private readonly DeferrableObservableCollection<Control> slotElements = new DeferrableObservableCollection<Control>(null, false);

	static SplitContainerPanel()
	{
		OrientationProperty.Changed.AddClassHandler<SplitContainerPanel>((x, _) => x.OnOrientationChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SplitContainerPanel"/> class. 
	/// </summary>
	public SplitContainerPanel()
	{
		SlotElements.CollectionChanged += OnSlotElementsCollectionChanged;
	}

	/// <summary>
	/// A nested container without a splitter panel yet is measured first. Measuring applies its
	/// template, so its panel can exist before slot lengths are computed.
	/// </summary>
	private void ApplySlotMinMaxFromRoot(Size availableSize)
	{
		foreach (SplitContainer splitContainerChild in SlotElements.OfType<SplitContainer>())
		{
			if (splitContainerChild.SplitterPanel == null)
			{
				splitContainerChild.Measure(availableSize);
			}
		}
	}

	internal SplitContainer? GetParentSplitContainer()
	{
		return this.FindAncestorOfType<SplitContainer>();
	}

	internal int GetSplitterCount()
	{
		// n visible slots need n - 1 splitters, and none when nothing is visible.
		return (GetVisibleSlotCount() - 1).ClampToNonnegative();
	}

	internal double GetAverageSplitterSize()
	{
		// Whole units and at least 1, with 5 when no dock site supplies a size. For example, 3.6
		// gives 4 and 0.4 gives 1.
		return Math.Round(Math.Max(1, GetParentSplitContainer()?.DockSite?.SplitterSize ?? 5));
	}

	/// <summary>
	/// Sum of the docked lengths plus the splitters along the axis. Across the axis it is the
	/// largest docked size, but at least 50. For example, docked widths of 300 and 200 with a
	/// 5-unit splitter give 505. It is 200 by 200 when nothing is visible.
	/// </summary>
	internal Size GetDesiredSize()
	{
		var elements = GetVisibleElements().ToArray();
		if (elements.Length == 0)
			return new Size(200, 200);

		var splitterSize = GetAverageSplitterSize();
		var extentSum = GetSplitterCount() * splitterSize;
		var ascentMax = 50.0;
		foreach (IResizableNode element in elements.OfType<IResizableNode>())
		{
			var size = element.DockedSize;

			extentSum += this.GetSizeExtent(size);
			ascentMax = Math.Max(ascentMax, this.GetSizeAscent(size));
		}

		return this.CreateSize(extentSum, ascentMax);
	}

	/// <summary>
	/// Across the axis, the smallest maximum applies. The result is unbounded when nothing is
	/// visible.
	/// </summary>
	internal Size GetMaximumSize()
	{
		var elements = GetVisibleElements().ToArray();
		if (elements.Length == 0)
			return new Size(double.PositiveInfinity, double.PositiveInfinity);

		var splitterSize = GetAverageSplitterSize();
		var extentSum = GetSplitterCount() * splitterSize;
		var ascentMin = double.PositiveInfinity;
		foreach (IResizableNode element in elements.OfType<IResizableNode>())
		{
			var size = element.MaxSize;

			extentSum += this.GetSizeExtent(size);
			ascentMin = Math.Min(ascentMin, this.GetSizeAscent(size));
		}

		return this.CreateSize(extentSum, ascentMin);
	}

	/// <summary>
	/// It is zero in both directions when nothing is visible.
	/// </summary>
	internal Size GetMinimumSize()
	{
		var elements = GetVisibleElements().ToArray();
		if (elements.Length == 0)
			return default;

		var splitterSize = GetAverageSplitterSize();
		var extentSum = GetSplitterCount() * splitterSize;
		var ascentMax = 0.0;
		foreach (IResizableNode element in elements.OfType<IResizableNode>())
		{
			var size = element.MinSize;

			extentSum += this.GetSizeExtent(size);
			ascentMax = Math.Max(ascentMax, this.GetSizeAscent(size));
		}

		return this.CreateSize(extentSum, ascentMax);
	}

	private int GetVisibleSlotCount()
	{
		return GetVisibleElements().Count();
	}

	internal IEnumerable<Control> GetVisibleElements()
	{
		return SlotElements.Where(IsVisibleElement);
	}

	private static bool IsVisibleElement(Control element)
	{
		// Elements that hold neither docking windows nor the workspace take no space, get no
		// splitter and are not arranged.
		return element is IResizableNode splitElement && (splitElement.ContainsDockingWindows || splitElement.ContainsWorkspace);
	}

	private void OnOrientationChanged()
	{
		foreach (SplitContainerSplitter splitter in splitterCollection)
			splitter.Orientation = Orientation;

		// A change of axis alters both the desired size and every child's rectangle.
		InvalidateMeasure();
		InvalidateArrange();
	}

	private void OnSlotElementsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
	{
		// Manage child controls
		if (e.Action == NotifyCollectionChangedAction.Reset)
		{
			// Clear all children and re-add the slot items
			Children.Clear();
			foreach (Control? slotElement in SlotElements)
			{
				if (slotElement != null)
					Children.Add(slotElement);
			}

			foreach (SplitContainerSplitter splitter in splitterCollection)
				Children.Add(splitter);
		}
		else
		{
			if (e.OldItems != null)
			{
				foreach (Control control in e.OldItems.OfType<Control>())
					_ = Children.Remove(control);
			}

			if (e.NewItems != null)
			{
				foreach (Control control in e.NewItems.OfType<Control>())
				{
					// Slot controls go to the front of Children, ahead of the splitters, which are
					// appended. Splitters are therefore drawn over the slots. The Contains check
					// keeps a control from being added twice.
					if (!Children.Contains(control))
						Children.Insert(0, control);
				}
			}
		}

		// Manage splitters
		var expectedSplitterCount = (SlotElements.Count - 1).ClampToNonnegative();
		while (splitterCollection.Count > expectedSplitterCount)
		{
			// Surplus splitters are taken from the front of the list.
			var splitter = splitterCollection[0];
			Children.Remove(splitter);
			splitterCollection.Remove(splitter);
		}

		while (splitterCollection.Count < expectedSplitterCount)
		{
			var splitter = new SplitContainerSplitter
			{
				Orientation = Orientation,
			};
			Children.Add(splitter);
			splitterCollection.Add(splitter);
		}
	}

	internal void PrepareDockWindow()
	{
		foreach (IResizableNode orientedElement in GetVisibleElements().ToArray().OfType<IResizableNode>())
		{
			// The computed slot length becomes the docked size along this axis, and the cross-axis
			// size is kept.
			orientedElement.DockedSize = this.CreateSize(GetSlotLength((Control)orientedElement), this.GetSizeAscent(orientedElement.DockedSize));

			// Update the other axis if the nested container has a different orientation
			if (orientedElement is SplitContainer nestedContainer && nestedContainer.Orientation != Orientation)
			{
				var nestedSplitterPanel = nestedContainer.SplitterPanel;
				if (nestedSplitterPanel != null)
				{
					// A nested container with a different orientation lays its children out across
					// this axis. Their size on this axis follows the outer slot's length.
					var extent2 = this.GetSizeExtent(orientedElement.DockedSize);
					foreach (IResizableNode orientedElement2 in nestedSplitterPanel.GetVisibleElements().ToArray().OfType<IResizableNode>())
						orientedElement2.DockedSize = this.CreateSize(extent2, this.GetSizeAscent(orientedElement2.DockedSize));
				}
			}
		}
	}

	private void UpdateSlotLength(double panelSize, bool includeSlotLengths)
	{
		var averageSplitterSize = GetAverageSplitterSize();

		var visibleElements = GetVisibleElements().ToArray();
		if (visibleElements.Length == 0)
		{
			// With nothing visible, the splitters are disabled only in the arrange pass. The
			// measure pass leaves them untouched.
			if (includeSlotLengths)
			{
				foreach (SplitContainerSplitter splitter in splitterCollection)
					splitter.IsHitTestVisible = false;
			}
			return;
		}

		var splitterSizeTotal = GetSplitterCount() * averageSplitterSize;
		// Splitters take their space first, and the slots share what remains. This is never
		// negative.
		var targetPanelSize = (panelSize - splitterSizeTotal).ClampToNonnegative();

		var slotMetrics = new List<LayoutMetrics>();
		var dockWindowLengthTotal = 0.0;
		var dockWindowMinLengthTotal = 0.0;
		var dockWindowMaxLengthTotal = 0.0;

		IResizableNode? workspaceContainer = null;
		Control? workspaceSlot = null;

		// Determine metrics for each slot
		foreach (Control slot in visibleElements)
		{
			if (slot is IResizableNode splitContainerItem)
			{
				if (splitContainerItem.ContainsWorkspace)
				{
					// Record but skip the workspace container for now.  We don't want to alter its size at the moment.  
					// If the space isn't consumed by its siblings, it will consume what space is left.
					workspaceContainer = splitContainerItem;
					workspaceSlot = slot;
				}
				else
				{
					var minExtent = Math.Ceiling(this.GetSizeExtent(splitContainerItem.MinSize));
					var maxExtent = Math.Ceiling(this.GetSizeExtent(splitContainerItem.MaxSize));
					// The docked length is clamped to the range from minimum to maximum and is
					// never below 1. If the minimum exceeds the maximum, the minimum wins. The
					// result is rounded up to whole units.
					var dockedExtent = Math.Ceiling(
						Math.Max(1,
						Math.Max(minExtent,
						Math.Min(maxExtent, this.GetSizeExtent(splitContainerItem.DockedSize)))));
					dockWindowLengthTotal += dockedExtent;
					dockWindowMinLengthTotal += minExtent;
					dockWindowMaxLengthTotal += maxExtent;
					slotMetrics.Add(new LayoutMetrics(slot)
					{
						MinLength = minExtent,
						MaxLength = maxExtent,
						DesiredLength = dockedExtent,
						ActualLength = dockedExtent,
					});
				}
			}
		}

		// Special case when a workspace container is present
		if (workspaceContainer != null && workspaceSlot != null)
		{
			// Adjust the size of the workspace slot
			var workspaceMinExtent = Math.Ceiling(this.GetSizeExtent(workspaceContainer.MinSize));
			// The workspace gets all the remaining length only if the docked slots at their
			// current lengths still leave it its minimum. For example, a target of 1000 with
			// docked slots of 300 and 200 and a workspace minimum of 100 gives the workspace 500.
			if (dockWindowLengthTotal <= (targetPanelSize - workspaceMinExtent))
				SetSlotLength(workspaceSlot, targetPanelSize - dockWindowLengthTotal);
			else if (dockWindowMinLengthTotal <= (targetPanelSize - workspaceMinExtent))
			{
				// Set workspace slot to min extent and adjust docking slots
				SetSlotLength(workspaceSlot, workspaceMinExtent);
				if (slotMetrics.Count > 0)
				{
					var targetDockWindowLengthTotal = targetPanelSize - workspaceMinExtent;
					// This is how far the docked slots overshoot once the workspace is held at its
					// minimum. For example, a target of 1000, a workspace minimum of 200 and
					// docked slots totalling 900 leaves 100 to take off.
					var unrestedTotal = Math.Ceiling((dockWindowLengthTotal - targetDockWindowLengthTotal).ClampToNonnegative());
					while (unrestedTotal > 0)
					{
						// The query is lazy, so it is filtered again on every pass. Slots that
						// reached their minimum in the previous pass drop out, and the loop ends
						// when none are left or a pass removes nothing.
						var slotMetricsAtRestOrGrowable = slotMetrics.Where(x => x.ActualLength > x.MinLength);
						var slotMetricsAtRestOrGrowableCount = slotMetricsAtRestOrGrowable.Count();
						if (slotMetricsAtRestOrGrowableCount == 0)
							break;

						// The parcel is an even, rounded-up share of what is left to remove. Each
						// slot gives up at most its slack above its minimum. For example, 100 to
						// remove over 3 slots gives a parcel of 34, removed as 34, 34 and then 32.
						var parcelSize = Math.Ceiling(unrestedTotal / slotMetricsAtRestOrGrowableCount);
						var unrestedSum = 0.0;
						foreach (LayoutMetrics metrics in slotMetricsAtRestOrGrowable)
						{
							var decrease = Math.Min((metrics.ActualLength - metrics.MinLength).ClampToNonnegative(), Math.Min(parcelSize, unrestedTotal));
							metrics.ActualLength -= decrease;
							unrestedSum += decrease;
							unrestedTotal -= decrease;
						}

						// If we haven't made any progress, bail out
						if (unrestedSum == 0)
							break;
					}
				}
			}
			else
			{
				// Grow docking slots at equal parts while favoring the workspace container
				var slotLength = Math.Floor(targetPanelSize / visibleElements.Length);
				// Even the docked minimums do not fit, so minimums are ignored. Every visible
				// slot, the workspace included, gets floor(target / count), and the workspace also
				// takes the rounding remainder. For example, 1000 over 3 slots gives 333, 333 and
				// 334 for the workspace.
				SetSlotLength(workspaceSlot, targetPanelSize - (slotMetrics.Count * slotLength));
				foreach (var metrics in slotMetrics)
					metrics.ActualLength = slotLength;
			}
		}
		else
		{
			foreach (var metric in slotMetrics)
				metric.DesiredLengthRatio = Math.Max(metric.DesiredLength, metric.MinLength) / dockWindowLengthTotal;

			if (dockWindowMinLengthTotal <= targetPanelSize)
			{
				if (slotMetrics.Count > 0)
				{
					// Extra space available and we need to consume it
					LayoutMetrics? lastMetrics = null;
					// A positive value means the docked slots are too long and must shrink. A
					// negative value means there is space left over that they must grow into.
					var unrestedTotal = dockWindowLengthTotal - targetPanelSize;
					if (unrestedTotal > 0)
					{
						unrestedTotal = Math.Ceiling(unrestedTotal);
						while (unrestedTotal > 0)
						{
							var slotMetricsAtRestOrGrowable = slotMetrics.Where(x => x.ActualLength > x.MinLength);
							if (!slotMetricsAtRestOrGrowable.Any())
								break;

							// Get the total of all desired length ratios which may differ from the total that's currently desired; we need this for
							// scaling along with unrestedTotal
							var desiredLengthTotal = slotMetricsAtRestOrGrowable.Sum(x => x.DesiredLengthRatio);

							// Use each element's relative ratio to its siblings so they rest as close as possible to their minimum, clamping to an integer value
							var unrestedSum = 0.0;
							foreach (LayoutMetrics metrics in slotMetricsAtRestOrGrowable)
							{
								// The proportional share is taken among the slots that can still
								// move. It is rounded, and it is at least 1 so every pass makes
								// progress. It is capped by the slot's slack. For example,
								// removing 100 with ratios 0.75 and 0.25 takes 75 and 25.
								var delta = Math.Min(
									(metrics.ActualLength - metrics.MinLength).ClampToNonnegative(),
									Math.Max(1, Math.Round(metrics.DesiredLengthRatio / desiredLengthTotal * unrestedTotal)));
								metrics.ActualLength -= delta;
								unrestedSum += delta;
								lastMetrics = metrics;
								// Stop as soon as the overflow is covered, so that later slots
								// keep their length.
								if ((unrestedTotal - unrestedSum) <= 0)
									break;
							}

							// If we haven't made any progress, bail out
							if (unrestedSum == 0)
								break;

							unrestedTotal -= unrestedSum;
						}
					}
					else if (unrestedTotal < 0)
					{
						unrestedTotal = Math.Ceiling(Math.Abs(unrestedTotal));
						while (unrestedTotal > 0)
						{
							var slotMetricsAtRestOrGrowable = slotMetrics.Where(x => x.ActualLength < x.MaxLength);
							if (!slotMetricsAtRestOrGrowable.Any())
								break;

							// Get the total of all desired length ratios which may differ from the total that's currently desired; we need this for
							// scaling along with unrestedTotal
							var desiredLengthTotal = slotMetricsAtRestOrGrowable.Sum(x => x.DesiredLengthRatio);

							// Use each element's relative ratio to its siblings so they stretch as close as possible to their maximum, clamping to an integer value
							var unrestedSum = 0.0;
							foreach (LayoutMetrics metrics in slotMetricsAtRestOrGrowable)
							{
								var delta = Math.Min(
									(metrics.MaxLength - metrics.ActualLength).ClampToNonnegative(),
									Math.Max(1, Math.Round(metrics.DesiredLengthRatio / desiredLengthTotal * unrestedTotal)));
								metrics.ActualLength += delta;
								unrestedSum += delta;
								lastMetrics = metrics;
							}

							// If we haven't made any progress, bail out
							if (unrestedSum == 0)
								break;

							unrestedTotal -= unrestedSum;
						}
					}

					// Rounding in the grow loop can overshoot. For example, needing 10 but adding
					// 11 leaves -1, and the last slot adjusted is shortened by 1.
					if (unrestedTotal < 0 && lastMetrics != null)
					{
						// The last element may be off by just a little bit, only because of rounding issues; clamp it, if so
						lastMetrics.ActualLength = (lastMetrics.ActualLength + unrestedTotal).ClampToNonnegative();
					}
				}
			}
			else
			{
				// Make each metric a parcel and distribute a portion of the extra space to each one
				var remainingLength = targetPanelSize;
				// The docked minimums do not fit, so minimums are ignored and the space is split
				// evenly. Here every visible element has a metric. For example, 1000 over 3 gives
				// 333, 333 and 334, with the last slot taking the remainder.
				var parcelSize = Math.Floor(remainingLength / visibleElements.Length);
				for (var metricIndex = 0; metricIndex < slotMetrics.Count; metricIndex++)
				{
					var metrics = slotMetrics[metricIndex];
					if (metricIndex < slotMetrics.Count - 1)
					{
						// Assign a parcel and subtract it
						metrics.ActualLength = parcelSize;
						remainingLength = (remainingLength - parcelSize).ClampToNonnegative();
					}
					else
					{
						// Assign remainder
						metrics.ActualLength = remainingLength;
						remainingLength = 0;
					}
				}
			}
		}

		// Docked slots get their computed lengths. The workspace slot was already set above.
		foreach (var metric in slotMetrics)
			SetSlotLength(metric.Element, metric.ActualLength);

		if (includeSlotLengths)
		{
			// Each splitter starts right after its preceding slot plus the earlier splitters. For
			// example, slots of 300 and 200 with 5-unit splitters place the splitters at 300 and
			// 505.
			var runningPos = 0.0;
			for (var splitterIndex = 0; splitterIndex < splitterCollection.Count; splitterIndex++)
			{
				// The splitter count follows every slot element, including hidden ones. Splitters
				// beyond the visible count minus one are disabled and arranged to an empty
				// rectangle.
				if (splitterIndex < visibleElements.Length - 1)
				{
					runningPos += GetSlotLength(visibleElements[splitterIndex]);
					splitterCollection[splitterIndex].SetStart(runningPos);
					splitterCollection[splitterIndex].ElementBefore = visibleElements[splitterIndex];
					splitterCollection[splitterIndex].ElementAfter = visibleElements[splitterIndex + 1];
					splitterCollection[splitterIndex].IsHitTestVisible = true;

					runningPos += averageSplitterSize;
				}
				else
					splitterCollection[splitterIndex].IsHitTestVisible = false;
			}
		}
	}

	/// <summary>Arranges the content of the <see cref="SplitContainerPanel"/>.</summary>
	/// <param name="finalSize">The size that this <see cref="SplitContainerPanel"/> should use to arrange its child elements.</param>
	/// <returns>The actual size that is used after the panel is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// Whole units, so the rounded slot lengths add up exactly.
		var extentTotal = Math.Floor(this.GetSizeExtent(finalSize));
		var ascentTotal = Math.Floor(this.GetSizeAscent(finalSize));

		// Update slot lengths
		UpdateSlotLength(extentTotal, true);

		// Arrange
		var runningPos1 = 0.0;
		var splitterSize = GetAverageSplitterSize();
		var orientation = Orientation;
		// This follows the same order as the visible elements used for splitter positions. Each
		// visible slot is followed by one splitter's width.
		for (var slotIndex = 0; slotIndex < SlotElements.Count; slotIndex++)
		{
			var slotElement = SlotElements[slotIndex];
			if (IsVisibleElement(slotElement))
			{
				Rect finalRect;
				var length = GetSlotLength(slotElement);
				if (orientation == Orientation.Horizontal)
					finalRect = new Rect(runningPos1, 0, length, ascentTotal);
				else
					finalRect = new Rect(0, runningPos1, ascentTotal, length);

				slotElement.Arrange(finalRect);
				runningPos1 += length + splitterSize;
			}
		}

		foreach (SplitContainerSplitter splitter in splitterCollection)
		{
			if (splitter.IsHitTestVisible)
			{
				if (orientation == Orientation.Horizontal)
					splitter.Arrange(new Rect(splitter.GetStart(), 0, splitterSize, ascentTotal));
				else
					splitter.Arrange(new Rect(0, splitter.GetStart(), ascentTotal, splitterSize));
			}
			else
				splitter.Arrange(default);
		}

		return finalSize;
	}

	/// <summary>Measures the control.</summary>
	/// <param name="availableSize">The available size that was given by the layout system.</param>
	/// <returns>The desired size of the control, in layout units.</returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		var averageSplitterSize = GetAverageSplitterSize();

		// Initialize based on the total size of the splitters
		var splitterSizeTotal = GetSplitterCount() * averageSplitterSize;
		var desiredSize = this.CreateSize(splitterSizeTotal, 0d);

		// Update slot restrictions based on any root split parent
		ApplySlotMinMaxFromRoot(availableSize);

		// Measure children elements and accumulate their desired sizes
		var extentTotal = Math.Floor(this.GetSizeExtent(availableSize));
		var ascentTotal = Math.Floor(this.GetSizeAscent(availableSize));
		// This pass computes lengths only, and splitter positions are set during arrange.
		UpdateSlotLength(extentTotal, false);
		foreach (var child in SlotElements)
		{
			if (child != null)
			{
				var slotLength = GetSlotLength(child);
				// Every non-null child is measured, but only visible ones count toward the desired
				// size.
				child.Measure(this.CreateSize(slotLength, ascentTotal));

				if (IsVisibleElement(child))
				{
					// Accumulate the desired size, depending upon the orientation
					desiredSize = this.CreateSize(
						this.GetSizeExtent(desiredSize) + this.GetSizeExtent(child.DesiredSize),
						Math.Max(this.GetSizeAscent(desiredSize), this.GetSizeAscent(child.DesiredSize)));
				}
			}
		}

		// Measure splitters
		foreach (var splitter in splitterCollection)
			splitter.Measure(this.CreateSize(averageSplitterSize, ascentTotal));

		return desiredSize;
	}

	/// <summary>
	/// Gets or sets the orientation used to position child items.
	/// </summary>
	/// <value>
	/// An <see cref="Orientation"/> value.  The default is <see cref="Orientation.Horizontal"/>.
	/// </value>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Gets the collection of the panel's splittable elements.
	/// </summary>
	/// <value>A <see cref="DeferrableObservableCollection{Control}"/> containing <see cref="Control"/> instances.</value>
	/// <remarks>
	/// This collection may be updated concurrently and will trigger notifications when modified.  Use
	/// <see cref="DeferrableObservableCollection{T}.BeginDefer"/> to improve performance when adding or removing a large number of items.
	/// </remarks>
	public DeferrableObservableCollection<Control> SlotElements => slotElements;

	/// <summary>
	/// Returns the allotted slot length of the specified <see cref="AvaloniaObject"/>.
	/// </summary>
	/// <param name="obj">The <see cref="AvaloniaObject"/> from which to read the property value.</param>
	/// <returns>The allotted slot length of the specified <see cref="AvaloniaObject"/>.</returns>
	public static double GetSlotLength(AvaloniaObject obj)
	{
		return obj.GetValue(SlotLengthProperty);
	}

	/// <summary>
	/// Sets the allotted slot length of the specified <see cref="AvaloniaObject"/>.
	/// </summary>
	/// <param name="obj">The <see cref="AvaloniaObject"/> to which to attach the property value.</param>
	/// <param name="value">A <see cref="double"/> value indicating the length of the splittable <see cref="Control"/>, in device-independent units.</param>
	public static void SetSlotLength(AvaloniaObject obj, double value)
	{
		obj.SetValue(SlotLengthProperty, value);
	}

	private class LayoutMetrics
	{
		private double desiredLength;    // The ideal desired length for the element, bounded by its min/max values
		private double desiredLengthRatio;    // The element's desired ratio, relative to its siblings
		private readonly Control element;        // The element/slot the metrics are associated with
		private double maxLength;        // The element's maximum length
		private double minLength;        // The element's minimum length
		private double actualLength;          // The length which the element will be sized to after the update

		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutMetrics"/> class.
		/// </summary>
		/// <exception cref="ArgumentNullException"><c>element</c> is <c>null</c>.</exception>
		public LayoutMetrics(Control element)
		{
			this.element = element ?? throw new ArgumentNullException(nameof(element));
		}

		/// <summary>Base layout size for the element.</summary>
		public double ActualLength
		{
			get => actualLength;
			set => actualLength = value;
		}

		public double DesiredLength
		{
			get => desiredLength;
			set => desiredLength = value;
		}

		public double DesiredLengthRatio
		{
			get => desiredLengthRatio;
			set => desiredLengthRatio = value;
		}

		public Control Element => element;

		public double MaxLength
		{
			get => maxLength;
			set => maxLength = value;
		}

		public double MinLength
		{
			get => minLength;
			set => minLength = value;
		}
	}
}
