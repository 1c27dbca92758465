using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.VisualTree;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>
	/// Represents the panel used for <see cref="BarMenuGallery"/> items.
	/// </summary>
	[ToolboxItem(false)]
	public class BarMenuGalleryPanel : Panel, IRenderingControl
	{
		private Size itemSize;
		private List<double> separatorYOffsets;
		
		void IRenderingControl.Render(DrawingContext context)
		{
			if (separatorYOffsets != null)
			{
				IBrush separatorBrush = this.GetAutomation()?.BorderBrush;
				if (separatorBrush != null)
				{
					foreach (double yOffset in separatorYOffsets)
						context.DrawRectangle(separatorBrush, null, new Rect(0d, yOffset, this.Bounds.Width, 1));
				}
			}
		}
		
		/// <summary>
		/// Arranges the children of a panel based on a specified item size.
		/// </summary>
		/// <param name="size">The available area.</param>
		/// <returns>The size that the panel actually used to arrange its child elements.</returns>
		private Size ArrangeGrid(Size size)
		{
			double itemSpacing = this.ItemSpacing;
			var rootPadding = this.GetResolvedPadding(itemSpacing);
			
			// Used to determine the layout width
			var children = this.Children.Where(c => c.IsVisible).ToArray();
			bool isFirstItemMenuItem = IsMenuItemLayoutBehavior(GetLayoutBehavior(children.FirstOrDefault()));
			bool isLastItemMenuItem = IsMenuItemLayoutBehavior(GetLayoutBehavior(children.LastOrDefault()));
			
			// Determine starting offsets
			double xOffset = rootPadding.Left;
			double yOffset = isFirstItemMenuItem ? 0 : rootPadding.Top;
			
			// Columns are one plus how many further items fit after the first. Each extra column
			// costs one spacing plus one item width, and the leftover width is clamped to zero so
			// a narrow panel still gets one column. For example, width 200, padding 4 each side
			// and items 40 wide with spacing 4 leave 112 after the first item, 112 / 44 gives 2,
			// so 3 columns. With a zero item width this falls back to a single column.
			int computedColumnCount = 1 + ((itemSize.Width > 0) ? (int)((Math.Ceiling(size.Width) - rootPadding.Left - itemSize.Width - rootPadding.Right).ClampToNonnegative() / (itemSpacing + itemSize.Width)) : 0);
			// This is capped by MaxColumnCount but not raised to MinColumnCount, so arrange can
			// pick fewer columns than measure did when the final width is narrower.
			computedColumnCount = Math.Min(computedColumnCount, this.MaxColumnCount);
			
			// Reset
			this.separatorYOffsets = null;
			
			int groupCount = 0;
			int groupItemCount = 0;
			BarGalleryItemLayoutBehavior? prevBehavior = null;
			
			foreach (var genericChild in children)
			{
				var behavior = GetLayoutBehavior(genericChild);
				// Spacing goes in only where the run switches between full-width and tiled items,
				// never before the first child.
				if (WillBehaviorChange(prevBehavior, behavior))
					yOffset += itemSpacing;
				prevBehavior = behavior;
				
				// Check if we need to move to the next row
				if (IsMenuItemLayoutBehavior(behavior))
				{
					// Ensure no overlap with an earlier full-width item
					if (groupItemCount > 0)
						yOffset += itemSize.Height;
					
					// Account for group separator
					if (genericChild is GroupItem)
					{
						// The first group gets no separator, so lines only fall between groups.
						if (groupCount++ > 0)
						{
							if (separatorYOffsets == null)
								separatorYOffsets = new List<double>();
							// The line is drawn 1 pixel into a 3-pixel gap, leaving a pixel of
							// space on each side. MeasureGrid reserves the same 3 pixels, so both
							// passes must change together.
							separatorYOffsets.Add(yOffset + 1);
							yOffset += 3;
						}
					}
					
					// Full-width items span the whole width from x = 0 and ignore the side
					// padding, unlike the single-column stack.
					var arrangeItemRect = new Rect(0, yOffset, size.Width, genericChild.DesiredSize.Height);
					genericChild.Arrange(arrangeItemRect);
					
					groupItemCount = 0;
					xOffset = rootPadding.Left;
					yOffset += genericChild.DesiredSize.Height;
				}
				else
				{
					// The counter increments before the check, so inside the block it is the
					// 1-based index of this tile. An index that leaves remainder 1 begins a row:
					// with 3 columns, tiles 4 and 7 wrap. A single column always gives remainder
					// 0, so it is tested on its own.
					if (groupItemCount++ > 0)
					{
						// Check if we need to wrap columns
						if ((computedColumnCount == 1) || ((groupItemCount % computedColumnCount) == 1))
						{
							// Wrap to start of new row
							xOffset = rootPadding.Left;
							// The gap before a new row depends on the incoming child: a normal
							// spacing, three spacings for a GroupStart, or none otherwise.
							yOffset += itemSize.Height + GetSeparatorHeight(genericChild, itemSpacing);
						}
					}
					
					if (xOffset > rootPadding.Left)
						xOffset += itemSpacing;
					
					var arrangeItemRect = new Rect(xOffset, yOffset, itemSize.Width, itemSize.Height);
					genericChild.Arrange(arrangeItemRect);
					xOffset += itemSize.Width;
				}
			}
			
			// Account for last row if incomplete
			if (groupItemCount > 0)
				yOffset += itemSize.Height;
			
			// The running yOffset is not returned. The panel always reports the full size it was
			// given.
			yOffset += isLastItemMenuItem ? 0 : rootPadding.Bottom;
			
			return size;
		}
		
		/// <summary>
		/// Arranges the children of a panel as a vertical stack for single-column mode.
		/// </summary>
		/// <param name="size">The available area.</param>
		/// <returns>The size that the panel actually used to arrange its child elements.</returns>
		private Size ArrangeSingleColumnStack(Size size)
		{
			double itemSpacing = this.ItemSpacing;
			var rootPadding = this.GetResolvedPadding(itemSpacing);
			double yOffset = rootPadding.Top;
			
			// Reset
			this.separatorYOffsets = null;
			
			int groupCount = 0;
			int itemCount = 0;
			
			// This mode does no column math. Every visible child gets its own row inside the side
			// padding.
			foreach (var genericChild in this.Children.Where(c => c.IsVisible))
			{
				var behavior = GetLayoutBehavior(genericChild);
				
				// Add spacing between items (not before first or after menu items)
				if ((itemCount++ > 0) && ShouldAddSpacingBefore(behavior))
					yOffset += itemSpacing;
				
				// Account for group separator
				if (genericChild is GroupItem)
				{
					if (groupCount++ > 0)
					{
						if (separatorYOffsets == null)
							separatorYOffsets = new List<double>();
						separatorYOffsets.Add(yOffset + 1);
						yOffset += 3;
					}
				}
				
				// Full-width layout for each item
				var arrangeItemRect = new Rect(
					rootPadding.Left, 
					yOffset, 
					(size.Width - rootPadding.Left - rootPadding.Right).ClampToNonnegative(), 
					genericChild.DesiredSize.Height);
				
				genericChild.Arrange(arrangeItemRect);
				yOffset += arrangeItemRect.Height;
			}
			
			yOffset += rootPadding.Bottom;
			
			return size;
		}

		/// <summary>
		/// Non-gallery children are full-width if they are GroupItems and tiles otherwise.
		/// </summary>
		private static BarGalleryItemLayoutBehavior GetLayoutBehavior(Control genericChild)
		{
			return (genericChild as BarGalleryItem)?.LayoutBehavior ?? ((genericChild is GroupItem) ? BarGalleryItemLayoutBehavior.MenuItem : BarGalleryItemLayoutBehavior.Default);
		}

		private int GetComputedColumnCount(Size availableSize, int childCount, double itemWidth, double itemSpacing)
		{
			// With unbounded width, the guess starts at MinColumnCount and grows toward the
			// gallery's minimum width. With a bounded width, it starts at the child count and can
			// only shrink.
			int computedColumnCount = double.IsPositiveInfinity(availableSize.Width) ? this.MinColumnCount : childCount;

			if (double.IsPositiveInfinity(availableSize.Width))
			{
				var menuMinWidth = this.GetAutomation()?.GetResolvedGalleryMinWidth();
				if ((menuMinWidth ?? 0) > 0)
				{
					var minColumnCount = computedColumnCount;
					var totalItemWidth = menuMinWidth + itemSpacing;
					var singleItemWidth = itemWidth + itemSpacing;
					
					// This fits as many columns as the minimum width allows. For example, a
					// minimum width of 300 with spacing 4 and items 48 wide gives 304 / 52, which
					// is 5 columns.
					computedColumnCount = Math.Max(minColumnCount, (int)(totalItemWidth / singleItemWidth));
				}

				computedColumnCount = Math.Min(computedColumnCount, childCount);
			}

			// Spacing is added to both sides because n columns need only n - 1 gaps. For example,
			// width 100 with items 30 wide and spacing 5 gives 105 / 35, which is 3 columns.
			if (!double.IsPositiveInfinity(availableSize.Width))
				computedColumnCount = Math.Min(computedColumnCount, (int)((availableSize.Width + itemSpacing) / (itemWidth + itemSpacing)));

			// The final clamp wins over everything before it. Even zero children or a too-narrow
			// width yield at least MinColumnCount.
			computedColumnCount = Math.Max(MinColumnCount, Math.Min(computedColumnCount, MaxColumnCount));

			return computedColumnCount;
		}

		private Thickness GetResolvedPadding(double itemSpacing)
		{
			var gallery = this.GetAutomation();
			var padding = gallery?.Padding ?? default;
			var useMenuItemIndent = gallery?.UseMenuItemIndent == true;
			// The spacing acts as a floor on every side. The menu-item indent drops the side
			// padding entirely so items line up with regular menu items.
			return new Thickness(
				(useMenuItemIndent ? 0d : Math.Max(itemSpacing, padding.Left)).ClampToNonnegative(),
				Math.Max(itemSpacing, padding.Top).ClampToNonnegative(),
				(useMenuItemIndent ? 0d : Math.Max(itemSpacing, padding.Right)).ClampToNonnegative(),
				Math.Max(itemSpacing, padding.Bottom).ClampToNonnegative());
		}

		private static double GetSeparatorHeight(Control genericChild, double itemSpacing)
		{
			var behavior = (genericChild as BarGalleryItem)?.LayoutBehavior ?? BarGalleryItemLayoutBehavior.Default;
			return behavior switch
			{
				BarGalleryItemLayoutBehavior.Default => itemSpacing,
				BarGalleryItemLayoutBehavior.GroupStart => itemSpacing * 3,
				_ => 0
			};
		}

		private bool ShouldAddSpacingBefore(BarGalleryItemLayoutBehavior behavior)
		{
			return !IsMenuItemLayoutBehavior(behavior);
		}
		
		private bool IsMenuItemLayoutBehavior(BarGalleryItemLayoutBehavior behavior)
		{
			// When the gallery uses the menu-item appearance, every child counts as full-width.
			// The grid then becomes a stack of full-width rows.
			return (behavior == BarGalleryItemLayoutBehavior.MenuItem) || (this.GetAutomation()?.UseMenuItemAppearance == true);
		}

		private bool WillBehaviorChange(BarGalleryItemLayoutBehavior? oldBehavior, BarGalleryItemLayoutBehavior newBehavior)
		{
			if (oldBehavior != null)
				return IsMenuItemLayoutBehavior(oldBehavior.Value) != IsMenuItemLayoutBehavior(newBehavior);
			return false;
		}

		private double ItemSpacing => (this.GetAutomation()?.ItemSpacing ?? 0).ClampToNonnegative();

		/// <summary>
		/// This can never fall below MinColumnCount, and it is unbounded when the gallery is absent
		/// or sets no limit.
		/// </summary>
		private int MaxColumnCount => Math.Max(MinColumnCount, this.GetAutomation()?.MaxColumnCount ?? int.MaxValue);

		/// <summary>
		/// Measures the child elements of a <see cref="Panel"/> in anticipation of arranging them during the <see cref="Panel.ArrangeOverride(Size)"/> pass.
		/// </summary>
		/// <param name="constraint">The available size.</param>
		/// <returns>The desired size of the panel, based on the child elements' sizes and the layout implementation.</returns>
		private Size MeasureGrid(Size constraint)
		{
			var gallery = this.GetAutomation();
			var itemMinWidth = (gallery?.MinItemWidth ?? 0).ClampToNonnegative();
			var itemMinHeight = (gallery?.MinItemHeight ?? 0).ClampToNonnegative();
			double maxRequiredSubItemWidth = 0;
			var itemSpacing = this.ItemSpacing;
			var rootPadding = this.GetResolvedPadding(itemSpacing);

			// Measure children
			int maxColumnCount = 0;
			int columnCount = 0;
			var children = this.Children.Where(c => c.IsVisible).ToArray();
			foreach (var genericChild in children)
			{
				var behavior = GetLayoutBehavior(genericChild);
				if (IsMenuItemLayoutBehavior(behavior))
				{
					// Provide a fixed width using last known child size
					genericChild.Measure(new Size(constraint.Width, double.PositiveInfinity));
					maxRequiredSubItemWidth = Math.Max(maxRequiredSubItemWidth, 
						Math.Round(genericChild.DesiredSize.Width, MidpointRounding.AwayFromZero));
					
					// A full-width item ends the current run of tiles.
					maxColumnCount = Math.Max(maxColumnCount, columnCount);
					columnCount = 0;
				}
				else
				{
					genericChild.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					itemMinWidth = Math.Max(itemMinWidth,
						Math.Round(genericChild.DesiredSize.Width, MidpointRounding.AwayFromZero));
					itemMinHeight = Math.Max(itemMinHeight, 
						Math.Round(genericChild.DesiredSize.Height, MidpointRounding.AwayFromZero));
					columnCount++;
				}
			}
			// The tile width is never below 16, even when there are no tiles, so later divisions
			// by the item width stay finite.
			itemMinWidth = Math.Max(16, itemMinWidth);

			// Calculate item size
			this.itemSize = new Size(itemMinWidth, itemMinHeight);

			// Compute column count
			maxColumnCount = Math.Max(maxColumnCount, columnCount);
			int computedColumnCount = this.GetComputedColumnCount(constraint, maxColumnCount, itemMinWidth, itemSpacing);

			// Compute dimensions
			var computedWidth = Math.Round(Math.Max(rootPadding.Left + (computedColumnCount * itemMinWidth) + ((computedColumnCount - 1).ClampToNonnegative() * itemSpacing) + rootPadding.Right, maxRequiredSubItemWidth), 
				MidpointRounding.AwayFromZero);
			
			// If we are measured as auto-sizing a child resizable panel, communicate the desired width to it as a minimum
			if (double.IsPositiveInfinity(constraint.Width))
			{
				var resizablePanel = this.FindAncestorOfType<BarMenuGalleryResizablePanel>();
				if (resizablePanel != null)
					resizablePanel.MinimumMeasureWidth = Math.Max(resizablePanel.MinimumMeasureWidth, computedWidth);
			}

			double computedHeight = 0;
			int groupCount = 0;
			int groupItemCount = 0;
			BarGalleryItemLayoutBehavior? prevBehavior = null;
			
			// This loop mirrors the row logic of ArrangeGrid step by step. Any change to wrapping,
			// spacing or separators must be made in both places, or the measured height will
			// disagree with the arranged layout.
			foreach (var genericChild in children)
			{
				var behavior = GetLayoutBehavior(genericChild);
				if (WillBehaviorChange(prevBehavior, behavior))
					computedHeight += itemSpacing;
				prevBehavior = behavior;
				
				if (IsMenuItemLayoutBehavior(behavior))
				{
					// Ensure no overlap
					if (groupItemCount > 0)
						computedHeight += itemMinHeight;
					
					// Account for group separator
					if (genericChild is GroupItem)
					{
						if (groupCount++ > 0)
							computedHeight += 3;
					}

					groupItemCount = 0;
					computedHeight += Math.Round(genericChild.DesiredSize.Height, MidpointRounding.AwayFromZero);
				}
				else if (groupItemCount++ > 0 && ((computedColumnCount == 1) || (groupItemCount % computedColumnCount) == 1))
					computedHeight += GetSeparatorHeight(genericChild, itemSpacing) + itemMinHeight;
			}
			
			// Account for last row if incomplete
			if (groupItemCount > 0)
				computedHeight += itemMinHeight;
			
			computedHeight = Math.Round(computedHeight, MidpointRounding.AwayFromZero);
			var isFirstItemMenuItem = IsMenuItemLayoutBehavior(GetLayoutBehavior(children.FirstOrDefault()));
			var isLastItemMenuItem = IsMenuItemLayoutBehavior(GetLayoutBehavior(children.LastOrDefault()));
			// Top and bottom padding are dropped where a full-width item touches that edge,
			// matching ArrangeGrid.
			computedHeight += (isFirstItemMenuItem ? 0 : rootPadding.Top) + (isLastItemMenuItem ? 0 : rootPadding.Bottom);
			
			// Constrain width
			if (!double.IsPositiveInfinity(constraint.Width))
				computedWidth = Math.Min(constraint.Width, computedWidth);
			if (!double.IsPositiveInfinity(constraint.Height))
				computedHeight = Math.Min(constraint.Height, computedHeight);

			return new Size(computedWidth, computedHeight);
		}
		
		/// <summary>
		/// Measures the child elements of a <see cref="Panel"/> in anticipation of arranging them during the <see cref="Panel.ArrangeOverride(Size)"/> pass,
		/// and calculates a desired size for the panel using a single column for children.
		/// </summary>
		/// <param name="constraint">The available size.</param>
		/// <returns>The desired size of the panel, based on the child elements' sizes and the layout implementation.</returns>
		private Size MeasureSingleColumnStack(Size constraint)
		{
			var gallery = this.GetAutomation();
			var itemMinWidth = (gallery?.MinItemWidth ?? 0).ClampToNonnegative();
			var itemMinHeight = (gallery?.MinItemHeight ?? 0).ClampToNonnegative();
			double maxChildWidth = 0;
			double totalHeight = 0;
			var itemSpacing = this.ItemSpacing;
			var rootPadding = this.GetResolvedPadding(itemSpacing);
			
			// Measure children
			int itemCount = 0;
			int groupCount = 0;
			foreach (var genericChild in this.Children.Where(c => c.IsVisible).ToArray())
			{
				var behavior = GetLayoutBehavior(genericChild);

				// Account for spacing between items
				if ((itemCount++ > 0) && ShouldAddSpacingBefore(behavior))
					totalHeight += itemSpacing;
					
				// Account for group separator
				if (genericChild is GroupItem)
				{
					if (groupCount++ > 0)
					{
						totalHeight += 3;
					}
				}

				// Measure with the available size
				genericChild.Measure(constraint);
				
				// Track maximum width and minimum dimensions
				itemMinWidth = Math.Max(itemMinWidth,
					Math.Round(genericChild.DesiredSize.Width, MidpointRounding.AwayFromZero));
				itemMinHeight = Math.Max(itemMinHeight, 
					Math.Round(genericChild.DesiredSize.Height, MidpointRounding.AwayFromZero));
				
				// Accumulate sizes for layout calculation
				maxChildWidth = Math.Max(maxChildWidth, genericChild.DesiredSize.Width);
				totalHeight += genericChild.DesiredSize.Height;
			}

			// Calculate item size
			this.itemSize = new Size(itemMinWidth, itemMinHeight);
			
			// Calculate total required dimensions
			double computedWidth = Math.Round(rootPadding.Left + maxChildWidth + rootPadding.Right, MidpointRounding.AwayFromZero);
			double computedHeight = Math.Round(rootPadding.Top + totalHeight + rootPadding.Bottom, MidpointRounding.AwayFromZero);
			
			// Constrain to available space
			if (!double.IsPositiveInfinity(constraint.Width))
				computedWidth = Math.Min(constraint.Width, computedWidth);
			if (!double.IsPositiveInfinity(constraint.Height))
				computedHeight = Math.Min(constraint.Height, computedHeight);

			return new Size(computedWidth, computedHeight);
		}

		/// <summary>
		/// Gets the minimum number of columns.
		/// </summary>
		private int MinColumnCount
		{
			get
			{
				int minColumnCount = 1;
				var gallery = this.GetAutomation();
				if (gallery != null)
					minColumnCount = Math.Max(1, gallery.MinColumnCount);
				
				return minColumnCount;
			}
		}
		
		private BarMenuGallery GetAutomation()
		{
			return this.FindAncestorOfType<BarMenuGallery>();
		}
		
		private bool IsSingleColumnMode()
		{
			return MaxColumnCount == 1;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			return IsSingleColumnMode() ? ArrangeSingleColumnStack(finalSize) : ArrangeGrid(finalSize);
		}
		
		protected override Size MeasureOverride(Size constraint)
		{
			// If we are communicating a requested size, let it expand for a nicer layout during measurement
			if (this.GetAutomation()?.HasRequestedSize != true)
				constraint = constraint.WithWidth(double.PositiveInfinity);
			
			return IsSingleColumnMode() ? MeasureSingleColumnStack(constraint) : MeasureGrid(constraint);
		}
	} // Class

} // Namespace
