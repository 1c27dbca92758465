using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="RibbonMultiRowControlGroup"/> panel with multiple rows.
/// </summary>
[ToolboxItem(false)]
public class RibbonMultiRowControlGroupPanel : AnimatedPanelBase, IRenderingControl {
	
	// Private members
	private static readonly AttachedProperty<int> RowIndexProperty = AvaloniaProperty.RegisterAttached<Visual, int>("RowIndex", typeof(RibbonMultiRowControlGroupPanel));

	/// <summary>
	/// Separator bars recorded by the last arrange pass and drawn by Render; null means none were
	/// recorded, so nothing is drawn.
	/// </summary>
	private List<Rect>? rtlSeparatorRects;

	/// <summary>
	/// Specifies the separator state before an item.
	/// </summary>
	private enum RibbonSeparatorState {
		/// <summary>
		/// No space at all before the item: it is first, first visible, or sits on a different row
		/// than the previous visible item.
		/// </summary>
		None,
		/// <summary>
		/// Plain gap between neighbors with no separator line.
		/// </summary>
		Spacer,
		/// <summary>
		/// A separator line is drawn, widening the gap before the item.
		/// </summary>
		Shown,
	}
	
	/// <summary>
	/// Renders the separators.
	/// </summary>
	/// <param name="context">The drawing context to draw with.</param>
	void IRenderingControl.Render(DrawingContext context) {
		// Draw the separators if any were collected during arrangement
		var rects = this.rtlSeparatorRects;
		// Nothing is drawn before the first arrange, or when one-row mode found no separators.
		if (rects is not null) {
			var separatorBrush = this.Owner?.SeparatorBrush;
			// Without an owner or a brush, the collected rects stay undrawn but keep their layout
			// space.
			if (separatorBrush is not null) {
				foreach (var rect in rects)
					context.DrawRectangle(separatorBrush, null, rect);
			}
		}
	}
	
	/// <summary>
	/// Arranges the content in one-row mode.
	/// </summary>
	/// <param name="availableSize">The available size that parent can give to the child.  This is soft constraint.</param>
	/// <param name="mode">The layout mode.</param>
	/// <returns>The extent of the arranged content.</returns>
	private Size ArrangeLayoutIn1RowMode(Size availableSize, RibbonGroupPanelLayoutMode mode) {
		// Clear member state
		this.rtlSeparatorRects = null;
		
		// These running values must follow the same steps as GetDesiredSizeIn1RowMode, or the
		// arranged extent will not match the measured width.
		var left = 0d;          // The left position of the item within the panel
		var originCount = 0;    // The current origin item count
		var lastSpacerRight = 0d;
		var isStacking = mode == RibbonGroupPanelLayoutMode.Stacking;
		var children = this.Children.Where(delegate(Control c) { return c.IsVisible; }).ToList();
		for (var index = 0; index < children.Count; index++) {
			var child = children[index];
			BarsHelper.GetSpacerExtentAroundChild(child, out var spacerLeft, out var spacerRight);

			// Increase origin for spacers
			if (originCount++ > 0) {
				if (child.DesiredSize.Width > 0) {
					// Separator gap example: with neighbor spacers of 3, the spacer is max(6, 3) =
					// 6, the line sits 6 past the previous item, and left moves 1 + 2*6 = 13.
					if ((isStacking) && (GetSeparatorState(children, index) == RibbonSeparatorState.Shown)) {
						var spacer = Math.Max(6d, Math.Max(lastSpacerRight, spacerLeft));
						this.rtlSeparatorRects ??= [];
						// The separator line is inset 7 from top and bottom, so a 66-high panel
						// gets a 52-high line; shorter panels clamp to zero height.
						this.rtlSeparatorRects.Add(new Rect(left + spacer, 7d, 1d, (availableSize.Height - 14d).ClampToNonnegative()));
						left += 1d + 2d * spacer;
					}
					else
						left += Math.Max(2d, Math.Max(lastSpacerRight, spacerLeft));
				}
			}
			// Items are centered vertically, rounded to whole pixels so they stay crisp.
			var rect = new Rect(left, ((availableSize.Height - child.DesiredSize.Height) / 2d).Round(), child.DesiredSize.Width, child.DesiredSize.Height);
			this.ArrangeChildWithAnimation(child, rect);
			left += child.DesiredSize.Width;
			lastSpacerRight = spacerRight;
		}

		// Round the extent
		left = Math.Ceiling(left);

		// The width is reported so an enclosing ScrollableOverflowPresenter can size its scroll
		// extent.
		return new Size(left, availableSize.Height);
	}
	
	/// <summary>
	/// Arranges the content in 2-row or 3-row mode.
	/// </summary>
	/// <param name="availableSize">The size available.</param>
	/// <param name="children">The children to arrange.</param>
	/// <param name="elementHeights">An array of element heights for each row (0, 1, and 2 if three-row mode).</param>
	private Size ArrangeLayoutInMultiRowMode(Size availableSize, List<Control> children, double[] elementHeights) {
		// Clear member state
		this.rtlSeparatorRects = [];
		
		// Determine whether any of the items have variable sizing
		var widths = new double[elementHeights.Length];
		// Only the first star-sizing item on each row that allows it takes that row's spare width.
		var starSizingItems = new ISupportsStarSizing[elementHeights.Length];
		// This unrounded row height differs slightly from the ceiling-rounded one the two-row and
		// three-row callers use to place rows.
		var elementHeight = (availableSize.Height - 4d) / 3d;
		var isThreeRow = elementHeights.Length == 3;
		for (var itemIndex = 0; itemIndex < children.Count; itemIndex++) {
			var child = children[itemIndex];
			var rowIndex = GetRowIndex(child);
			var spacerWidth = GetSpacerWidth(children, itemIndex, isThreeRow, out var separatorState);
			// Row widths are counted with the same spacer rules as GetDesiredSizes, so they match
			// the measured widths.
			widths[rowIndex] += spacerWidth + child.DesiredSize.Width;
			if ((child is ISupportsStarSizing starSizingLayout) && (starSizingLayout.IsStarSizingAllowed) && (starSizingItems[rowIndex] is null))
				starSizingItems[rowIndex] = starSizingLayout;
		}

		// Every row is padded out to the widest row's width, rounded up.
		var elementWidth = Math.Ceiling(widths.Max());

		var left = new double[elementHeights.Length];
		for (var itemIndex = 0; itemIndex < children.Count; itemIndex++) {
			var child = children[itemIndex];
			var rowIndex = GetRowIndex(child);
			var spacerWidth = GetSpacerWidth(children, itemIndex, isThreeRow, out var separatorState);
			// Separator lines start 2 into the 5-wide spacer, leaving a 1-wide line with 2 on each
			// side.
			if (separatorState==RibbonSeparatorState.Shown)
				this.rtlSeparatorRects.Add(new Rect(left[rowIndex] + 2d, elementHeights[rowIndex] + 2d, 1d, (elementHeight - 4d).ClampToNonnegative()));
			left[rowIndex] += spacerWidth;
			var top = Math.Ceiling(elementHeights[rowIndex] + (elementHeight - child.DesiredSize.Height) / 2);
			var rect = new Rect(left[rowIndex], top, child.DesiredSize.Width, child.DesiredSize.Height);
			left[rowIndex] += child.DesiredSize.Width;
			
			// Size any star sizing items to fit properly
			if (starSizingItems[rowIndex] == child) {
				// Example: rows 80 and 100 wide give the star item on the 80 row 20 extra, and
				// later items shift right by 20.
				var gap = (elementWidth - widths[rowIndex]).ClampToNonnegative();
				if (gap > 0) {
					rect = rect.WithWidth(rect.Width + gap);
					left[rowIndex] += gap;
				}
			}

			this.ArrangeChildWithAnimation(child, rect);
		}

		return new Size(elementWidth, availableSize.Height);
	}
	
	/// <summary>
	/// Arranges the content in two-row mode.
	/// </summary>
	/// <param name="availableSize">The available size that parent can give to the child.  This is soft constraint.</param>
	/// <returns>The extent of the arranged content.</returns>
	private Size ArrangeLayoutInTwoRowMode(Size availableSize) {
		var children = this.GetOrderedVisibleChildren();
		// The panel height is split into three rows plus 4 spare; e.g. 66 high gives rows of
		// ceil(62/3) = 21.
		var elementHeight = Math.Ceiling((availableSize.Height - 4d) / 3d);
		// Two rows are pulled in from the edges; with a 21 row height the offset is ceil(21/2.5) =
		// 9, so rows start at 9 and 66 - 9 - 21 = 36.
		var offset = Math.Ceiling(elementHeight / 2.5).ClampToNonnegative();
		var point1 = Math.Round(offset);
		var point2 = Math.Round(availableSize.Height - offset - elementHeight);
		return this.ArrangeLayoutInMultiRowMode(availableSize, children, [point1, point2]);
	}
	
	/// <summary>
	/// Arranges the content in three-row mode.
	/// </summary>
	/// <param name="availableSize">The available size that parent can give to the child.  This is soft constraint.</param>
	/// <returns>The extent of the arranged content.</returns>
	private Size ArrangeLayoutInThreeRowMode(Size availableSize) {
		var children = this.GetOrderedVisibleChildren(true);
		var elementHeight = Math.Ceiling((availableSize.Height - 4d) / 3d);
		// Three rows sit at the top, the middle and the bottom; with 66 high and 21 rows they
		// start at 0, 23 and 45.
		var point1 = Math.Round((availableSize.Height - elementHeight) / 2);
		var point2 = Math.Round(availableSize.Height - elementHeight);
		return this.ArrangeLayoutInMultiRowMode(availableSize, children, [0, point1, point2]);
	}

	/// <summary>
	/// Returns the layout mode of the owner.
	/// </summary>
	private RibbonGroupPanelLayoutMode GetLayoutMode() => this.Owner?.PanelLayoutMode ?? RibbonGroupPanelLayoutMode.Stacking;

	/// <summary>
	/// Returns the <see cref="RibbonMultiRowControlGroup"/> owner.
	/// </summary>
	internal RibbonMultiRowControlGroup? Owner => this.TemplatedParent as RibbonMultiRowControlGroup;

	/// <summary>
	/// Gets the row index of the specified object.
	/// </summary>
	/// <param name="obj">The object to examine.</param>
	private static int GetRowIndex(AvaloniaObject obj) => obj.GetValue(RowIndexProperty);

	/// <summary>
	/// Sets the row index of the specified object.
	/// </summary>
	/// <param name="obj">The object to update.</param>
	/// <param name="value">The row index.</param>
	private static void SetRowIndex(AvaloniaObject obj, int value) => obj.SetValue(RowIndexProperty, value);
	
	/// <summary>
	/// Measures children in one row, unlimited in width; the gap steps must match
	/// ArrangeLayoutIn1RowMode.
	/// </summary>
	private Size GetDesiredSizeIn1RowMode(Size availableSize, RibbonGroupPanelLayoutMode mode) {
		var width = 0d;         // The width of the panel
		var height = 0d;        // The height of the panel
		var originCount = 0;    // The current origin item count
		var lastSpacerRight = 0d;
		var isStacking = mode == RibbonGroupPanelLayoutMode.Stacking;
		var children = this.Children.Where(delegate(Control c) { return c.IsVisible; }).ToList();
		for (var index = 0; index < children.Count; index++) {
			var child = children[index];
			child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
			// Zero-width children get no gap and do not count toward the first-item check, unlike
			// in arrange.
			if (child.DesiredSize.Width > 0) {
				BarsHelper.GetSpacerExtentAroundChild(child, out var spacerLeft, out var spacerRight);

				// Increase width for spacers
				if (originCount++ > 0) {
					if ((isStacking) && (GetSeparatorState(children, index) == RibbonSeparatorState.Shown))
						width += 1d + 2d * Math.Max(6d, Math.Max(lastSpacerRight, spacerLeft));
					else
						width += Math.Max(2d, Math.Max(lastSpacerRight, spacerLeft));
				}

				// Increase width/height for child
				width += child.DesiredSize.Width;
				height = Math.Max(height, child.DesiredSize.Height);
				lastSpacerRight = spacerRight;
			}
		}

		// Round the desired size
		width = Math.Ceiling(width);

		return new Size(width, height);
	}
	
	/// <summary>
	/// Returns the desired size for two-row mode.
	/// </summary>
	/// <param name="availableSize">The size available.</param>
	private Size GetDesiredSizeIn2RowMode(Size availableSize) {
		var children = this.GetOrderedVisibleChildren();
		MeasureChildrenInfinitely(availableSize, children, 1);
		
		var sizes = GetDesiredSizes(children, false);

		MeasureChildrenInStarSizingMode(availableSize, children, sizes);

		var finalWidth = Math.Max(sizes[0].Width, sizes[1].Width);
		// The height is three tallest-item heights plus 4, matching how arrange divides the height
		// back into row bands.
		var finalHeight = Math.Max(sizes[0].Height, sizes[1].Height) * 3d + 4d;
	 	return new Size(Math.Ceiling(finalWidth), finalHeight);
	}
	
	/// <summary>
	/// Returns the desired size for three-row mode.
	/// </summary>
	/// <param name="availableSize">The size available.</param>
	private Size GetDesiredSizeIn3RowMode(Size availableSize) {
		var children = this.GetOrderedVisibleChildren(true);
		// Items first fill only the top and bottom rows; the middle row is then filled by
		// balancing.
		_ = MeasureChildrenInfinitely(availableSize, children, 2);
		var sizes = GetDesiredSizes(children, true);

		// Balance the middle row by moving items into it from the outer rows
		var firstMiddleRowVisibleIndex = -1;
		for (var index = 0; index < children.Count; index++) {
			if (GetRowIndex(children[index]) > 0) {
				firstMiddleRowVisibleIndex = index;
				break;
			}
		}
		if (firstMiddleRowVisibleIndex != -1) {
			var lowerIndex = firstMiddleRowVisibleIndex - 1;
			var upperIndex = firstMiddleRowVisibleIndex;
			while ((lowerIndex >= 0) && (upperIndex < children.Count)) {
				int index;
				// The top row gives an item only while it is wider than the bottom row, and never
				// gives its very first item.
				if ((lowerIndex > 0) && (sizes[0].Width > sizes[2].Width))
					index = lowerIndex--;
				else {
					// The bottom row never gives its last item, so it keeps at least one.
					if (upperIndex >= children.Count - 1)
						break;
					index = upperIndex++;
				}
				var child = children[index];
				if (GetRowIndex(child) == 0) {
					var availableWidth = sizes[0].Width - child.DesiredSize.Width;
					// An item moves only if the giving row stays wider than the middle row after
					// losing it; the first refusal ends all balancing.
					if (availableWidth > sizes[1].Width) {
						// Spacer widths are estimates taken around the moved item's neighbors, not
						// a full recount.
						var paddingWidth = GetSpacerWidth(children, index, true, out var _);
						sizes[0] = sizes[0].WithWidth(sizes[0].Width - (child.DesiredSize.Width + paddingWidth));
						SetRowIndex(child, 1);
						var middleRowPaddingWidth = GetSpacerWidth(children, index + 1, true, out _);
						sizes[1] = sizes[1].WithWidth(sizes[1].Width + (child.DesiredSize.Width + middleRowPaddingWidth));
						continue;
					}
				}
				else if (GetRowIndex(child) == 2) {
					var availableWidth = sizes[2].Width - child.DesiredSize.Width;
					if (availableWidth > sizes[1].Width) {
						var paddingWidth = GetSpacerWidth(children, index + 1, true, out var _);
						sizes[2] = sizes[2].WithWidth(sizes[2].Width - (child.DesiredSize.Width + paddingWidth));
						SetRowIndex(child, 1);
						var middleRowPaddingWidth = GetSpacerWidth(children, index, true, out _);
						sizes[1] = sizes[1].WithWidth(sizes[1].Width + (child.DesiredSize.Width + middleRowPaddingWidth));
						continue;
					}
				}
				break;
			}
		}

		MeasureChildrenInStarSizingMode(availableSize, children, sizes);
		var finalWidth = Math.Max(sizes[0].Width, Math.Max(sizes[1].Width, sizes[2].Width));
		var finalHeight = Math.Max(Math.Max(sizes[0].Height, sizes[1].Height), sizes[2].Height) * 3d + 4d;
		return new Size(Math.Ceiling(finalWidth), finalHeight);
	}
	
	/// <summary>
	/// Measures the children and distributes them between the first and the last row.
	/// </summary>
	/// <param name="availableSize">The size available.</param>
	/// <param name="children">The children to measure.</param>
	/// <param name="lastRowIndex">The index of the last row.</param>
	private static Size[] MeasureChildrenInfinitely(Size availableSize, List<Control> children, int lastRowIndex) {
		// Children are measured with the real available size despite the method name.
		foreach (var child in children)
			child.Measure(availableSize);

		var sizes = new Size[lastRowIndex + 1];
		var firstIndex = 0;
		var lastIndex = children.Count - 1;
		while (firstIndex <= lastIndex) {
			// Greedy split: the next item goes to whichever outer row is narrower, taken from the
			// front for the first row and from the back for the last; ties go to the first row.
			var isFirstRow = sizes[0].Width <= sizes[lastRowIndex].Width;
			var child = isFirstRow ? children[firstIndex++] : children[lastIndex--];
			var rowIndex = isFirstRow ? 0 : lastRowIndex;
			SetRowIndex(child, rowIndex);
			sizes[rowIndex] = new Size(sizes[rowIndex].Width + child.DesiredSize.Width, Math.Max(sizes[rowIndex].Height, child.DesiredSize.Height));
		}
		return sizes;
	}

	/// <summary>
	/// Measures the star sizing children so that they fill the widest row.
	/// </summary>
	/// <param name="availableSize">The size available.</param>
	/// <param name="children">The children to measure.</param>
	/// <param name="sizes">The desired size of each row.</param>
	private static void MeasureChildrenInStarSizingMode(Size availableSize, List<Control> children, Size[] sizes) {
		var starSizingItems = new ISupportsStarSizing[sizes.Length];
		for (var itemIndex = 0; itemIndex < children.Count; itemIndex++) {
			var child = children[itemIndex];
			var rowIndex = GetRowIndex(child);
			if ((child is ISupportsStarSizing starSizingLayout) && (starSizingLayout.IsStarSizingAllowed) && (starSizingItems[rowIndex] is null))
				starSizingItems[rowIndex] = starSizingLayout;
		}

		// Star items are measured wider by their row's shortfall, so their desired width matches
		// the padding arrange will add.
		var maxWidth = Math.Ceiling(sizes.Max(s => s.Width));
		for (var rowIndex = 0; rowIndex < sizes.Length; rowIndex++) {
			if (starSizingItems[rowIndex] is Control starSizingChild) {
				var gap = (maxWidth - sizes[rowIndex].Width).ClampToNonnegative();
				if (gap > 0)
					starSizingChild.Measure(new Size(starSizingChild.DesiredSize.Width + gap, availableSize.Height));
			}
		}
	}
	
	/// <summary>
	/// Gets the desired size of each row in the layout.
	/// </summary>
	/// <param name="children">The children to measure.</param>
	/// <param name="isThreeRow">Indicates whether we are three-row mode.</param>
	private static Size[] GetDesiredSizes(List<Control> children, bool isThreeRow) {
		var sizes = new Size[isThreeRow ? 3 : 2];

		for (var itemIndex = 0; itemIndex < children.Count; itemIndex++) {
			var child = children[itemIndex];
			var rowIndex = GetRowIndex(child);
			var currentSize = sizes[rowIndex];
			var spacerWidth = GetSpacerWidth(children, itemIndex, isThreeRow, out _);
			sizes[rowIndex] = new Size(currentSize.Width + spacerWidth + child.DesiredSize.Width, Math.Max(currentSize.Height, child.DesiredSize.Height));
		}

		return sizes;
	}
	
	/// <summary>
	/// Gets the spacer width before the child at the specified index.
	/// </summary>
	/// <param name="children">The children.</param>
	/// <param name="index">The zero-based index.</param>
	/// <param name="isThreeRow">Indicates whether we are three-row mode.</param>
	/// <param name="separatorState">The separator state before the child.</param>
	private static double GetSpacerWidth(List<Control> children, int index, bool isThreeRow, out RibbonSeparatorState separatorState) {
		// Row changes and the first item get no spacing; spacing must match between measuring and
		// arranging.
		separatorState = GetSeparatorState(children, index, isThreeRow);
		switch (separatorState) {
			case RibbonSeparatorState.None:
				// No spacing
				return 0;
			case RibbonSeparatorState.Shown:
				// Width for the separator
				return 5d;
			default:
				// Spacing between items
				if (index > 0) {
					var previousChild = children[index - 1];
					var child = children[index];
					BarsHelper.GetSpacerExtentAroundChild(previousChild, out _, out var previousSpacerRight);
					BarsHelper.GetSpacerExtentAroundChild(child, out var spacerLeft, out _);
					// The gap is at least 2, or the larger of the facing spacer extents of the two
					// neighbors.
					return Math.Max(2d, Math.Max(previousSpacerRight, spacerLeft));
				}
				return 0d;
		}
	}
	
	/// <summary>
	/// Gets the separator state for the child at the specified index.
	/// </summary>
	/// <param name="children">The children.</param>
	/// <param name="index">The zero-based index.</param>
	/// <param name="isThreeRow">Indicates whether we are three-row mode.</param>
	private static RibbonSeparatorState GetSeparatorState(List<Control> children, int index, bool isThreeRow) {
		// Check if spacing between items
		if ((0 < index) && (index < children.Count)) {
			var lastVisibleChild = default(Control);
			// Walks back to the nearest visible earlier child, since lists may still hold hidden
			// items.
			for (var lastChildIndex = index - 1; lastVisibleChild is null && lastChildIndex >= 0; lastChildIndex--) {
				var lastChild = children[lastChildIndex];
				if (lastChild.IsVisible)
					lastVisibleChild = lastChild;
			}
			if (lastVisibleChild is not null) {
				var child = children[index];
				// Items on different rows never get separators or gaps between them.
				if (GetRowIndex(lastVisibleChild) == GetRowIndex(child)) {
					var showLastChildSeparator = true;
					var showSeparatorForLastChild = true;

					if (lastVisibleChild is RibbonControlGroup lastVisibleChildGroup) {
						switch (lastVisibleChildGroup.SeparatorMode) {
							case RibbonControlGroupSeparatorMode.Never:
								showLastChildSeparator = false;
								break;

							case RibbonControlGroupSeparatorMode.MultiRowThreeRowOnly:
								showLastChildSeparator = isThreeRow;
								break;

							case RibbonControlGroupSeparatorMode.MultiRowTwoRowOnly:
								showLastChildSeparator = !isThreeRow;
								break;
						}
					}

					// Both neighbors must allow a separator; other modes, such as Always, leave it
					// allowed.
					if (showLastChildSeparator) {
						if (child is RibbonControlGroup childGroup) {
							switch (childGroup.SeparatorMode) {
								case RibbonControlGroupSeparatorMode.Never:
									showSeparatorForLastChild = false;
									break;

								case RibbonControlGroupSeparatorMode.MultiRowThreeRowOnly:
									showSeparatorForLastChild = isThreeRow;
									break;

								case RibbonControlGroupSeparatorMode.MultiRowTwoRowOnly:
									showSeparatorForLastChild = !isThreeRow;
									break;
							}
						}

						if (showSeparatorForLastChild) {
							return RibbonSeparatorState.Shown;
						}
						else {
							return RibbonSeparatorState.Spacer;
						}
					}

					return RibbonSeparatorState.Spacer;
				}
			}
		}
		return RibbonSeparatorState.None;
	}

	/// <summary>
	/// Gets the separator state for the child at the specified index in stacking mode.
	/// </summary>
	/// <param name="children">The children.</param>
	/// <param name="index">The zero-based index.</param>
	private static RibbonSeparatorState GetSeparatorState(List<Control> children, int index) {
		// In stacking mode at least one neighbor must ask for a separator and neither may refuse
		// one; children that are not groups have no say.
		if ((0 < index) && (index < children.Count)) {
			var lastVisibleChild = default(Control);
			for (var lastChildIndex = index - 1; lastVisibleChild is null && lastChildIndex >= 0; lastChildIndex--) {
				var lastChild = children[lastChildIndex];
				if (lastChild.IsVisible)
					lastVisibleChild = lastChild;
			}
			if (lastVisibleChild is not null) {
				var child = children[index];
				var showLastChildSeparator = default(bool?);
				var showSeparatorForLastChild = default(bool?);

				if (lastVisibleChild is RibbonControlGroup lastVisibleChildGroup)
					showLastChildSeparator = GetStackingSeparatorVisibility(lastVisibleChildGroup.SeparatorMode, lastVisibleChild, child);

				if (showLastChildSeparator != false) {
					if (child is RibbonControlGroup childGroup)
						showSeparatorForLastChild = GetStackingSeparatorVisibility(childGroup.SeparatorMode, lastVisibleChild, child);

					if ((showSeparatorForLastChild != false) && ((showLastChildSeparator == true) || (showSeparatorForLastChild == true)))
						return RibbonSeparatorState.Shown;
				}
			}
		}
		return RibbonSeparatorState.None;
	}

	/// <summary>
	/// Returns whether a separator mode requests a separator between two stacked children.
	/// </summary>
	/// <param name="mode">The separator mode.</param>
	/// <param name="lastChild">The previous visible child.</param>
	/// <param name="child">The child.</param>
	private static bool GetStackingSeparatorVisibility(RibbonControlGroupSeparatorMode mode, Control lastChild, Control child) {
		return mode switch {
			RibbonControlGroupSeparatorMode.Always => true,
			RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize => BarControlService.GetVariantSize(lastChild) != BarControlService.GetVariantSize(child),
			RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize => BarControlService.GetVariantSize(lastChild) == BarControlService.GetVariantSize(child),
			_ => false,
		};
	}
	
	/// <summary>
	/// Gets the visible children, optionally in the three-row sort order.
	/// </summary>
	private List<Control> GetOrderedVisibleChildren(bool useSortOrder=false) {
		var childrenCount = this.Children.Count;
		var childrenSortOrders = default(List<int>);
		if (useSortOrder) {
			childrenSortOrders = [];
			var threeRowItemSortOrder = this.Owner?.ThreeRowItemSortOrder;
			if (threeRowItemSortOrder is not null) {
				foreach (var childIndex in threeRowItemSortOrder) {
					// Sort-order indexes out of range or repeated are skipped; children left out
					// follow in their normal order.
					if ((0 <= childIndex) && (childIndex < childrenCount) && (!childrenSortOrders.Contains(childIndex)))
						childrenSortOrders.Add(childIndex);
				}
			}
			for (var childIndex = 0; childIndex < childrenCount; childIndex++) {
				if (!childrenSortOrders.Contains(childIndex))
					childrenSortOrders.Add(childIndex);
			}
		}
		
		var newChildren = new List<Control>(childrenCount);
		for (var index = 0; index < childrenCount; index++) {
			var childIndex = useSortOrder ? childrenSortOrders![index] : index;
			var child = this.Children[childIndex];
			if (child.IsVisible)
				newChildren.Add(child);
		}
		
		return newChildren;
	}
	
	/// <summary>
	/// Arranges the content of the panel.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var mode = this.GetLayoutMode();
		var preferredSize = mode switch {
			RibbonGroupPanelLayoutMode.TwoRow => this.ArrangeLayoutInTwoRowMode(finalSize),
			RibbonGroupPanelLayoutMode.ThreeRow => this.ArrangeLayoutInThreeRowMode(finalSize),
			_ => this.ArrangeLayoutIn1RowMode(finalSize, mode),
		};

		// The presenter gets the content extent while the panel itself reports the full final
		// size.
		var presenter = this.FindAncestorOfType<ScrollableOverflowPresenter>(false);
		if (presenter is not null)
			presenter.ChildExtent = preferredSize.Width;
	 	
		return finalSize;
	}
	
	/// <summary>
	/// Measures the panel.
	/// </summary>
	/// <param name="availableSize">The available size that the parent object can give to this object.</param>
	/// <returns>The size that the panel determines it needs during layout.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var mode = this.GetLayoutMode();
		return mode switch {
			RibbonGroupPanelLayoutMode.TwoRow => this.GetDesiredSizeIn2RowMode(availableSize),
			RibbonGroupPanelLayoutMode.ThreeRow => this.GetDesiredSizeIn3RowMode(availableSize),
			_ => this.GetDesiredSizeIn1RowMode(availableSize, mode),
		};
	}
}
