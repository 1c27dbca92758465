namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the layout panel that displays a <see cref="RibbonGallery"/>'s menu item children.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryPanel : AnimatedPanelBase
{
	/// <summary>
	/// Classic layout shows at most this many gallery rows; GetArrangedRowCount never returns more.
	/// </summary>
	private const int ClassicRowCount = 3;

	private bool isArrangeSizeCached;
	private Size arrangeSize;
	private int arrangedColumnCount = 1;
	private int arrangedRowCount = 1;

	/// <summary>
	/// Coercion only caps the upper end at MaxFirstRowIndex; Scroll is what keeps the index from
	/// going below zero.
	/// </summary>
	private static int CoerceFirstRowIndex(AvaloniaObject d, int baseValue)
	{
		var panel = (RibbonGalleryPanel)d;
		return Math.Min(baseValue, panel.MaxFirstRowIndex);
	}

	/// <summary>
	/// Returns at least 1 even with no children or no room, and never more than the owner's current
	/// column count. Example: width 100, item 30, spacing 5, 10 children gives 100-30=70, then 35
	/// and 0 left, so 3 columns.
	/// </summary>
	private int GetArrangedColumnCount(double availableWidth, double itemWidth, int actualChildCount)
	{
		var itemSpacing = ItemSpacing;

		// Calculate how many columns are visible
		var remainingWidth = (Math.Min(((actualChildCount * itemWidth) + ((actualChildCount - 1).ClampToNonnegative() * itemSpacing)), availableWidth) - itemWidth).ClampToNonnegative();
		var arrangedColumnCount = 1;
		var currentColumnCount = GetCurrentColumnCount();
		for (var index = 1; index < actualChildCount; index++)
		{
			if (index >= currentColumnCount)
				break;
			remainingWidth -= (itemSpacing + itemWidth);
			if (remainingWidth < 0)
				break;
			arrangedColumnCount++;
		}

		return arrangedColumnCount;
	}

	/// <summary>
	/// Only Classic layout stacks rows, fitting them within a fixed 70-unit height cap; any other
	/// mode always yields a single row.
	/// </summary>
	private int GetArrangedRowCount(double availableHeight, double itemHeight)
	{
		var arrangedRowCount = 1;
		if (GalleryOwner?.LayoutMode == RibbonLayoutMode.Classic)
		{
			var itemSpacing = ItemSpacing;

			// Calculate how many rows are visible
			var remainingHeight = (Math.Min(70, availableHeight) - itemHeight).ClampToNonnegative();
			for (var index = 1; index < ClassicRowCount; index++)
			{
				remainingHeight -= (itemSpacing + itemHeight);
				if (remainingHeight < 0)
					break;
				arrangedRowCount++;
			}
		}

		return arrangedRowCount;
	}

	private int GetCurrentColumnCount()
	{
		return (GalleryOwner?.GetCurrentColumnCount()) ?? 1;
	}

	/// <summary>
	/// Turns item spacing into inner padding while subtracting what the gallery's own padding
	/// already supplies. Example: spacing 4 and gallery padding 1 gives 3 on that side; never
	/// negative.
	/// </summary>
	private Thickness GetItemsPadding(double itemSpacing)
	{
		if (itemSpacing > 0)
		{
			var padding = GalleryOwner?.Padding ?? default;
			return new Thickness(
				(itemSpacing - padding.Left).ClampToNonnegative(),
				(itemSpacing - padding.Top).ClampToNonnegative(),
				(itemSpacing - padding.Right).ClampToNonnegative(),
				(itemSpacing - padding.Bottom).ClampToNonnegative()
			);
		}

		return default;
	}

	private Size ItemSize { get; set; }

	/// <summary>
	/// Gets the non-negative spacing between items of the owner gallery.
	/// </summary>
	private double ItemSpacing
	{
		get => GalleryOwner?.ItemSpacing.ClampToNonnegative() ?? 0;
	}

	/// <summary>
	/// Gets the <see cref="RibbonGallery"/> that owns the panel.
	/// </summary>
	private RibbonGallery? GalleryOwner
	{
		get => TemplatedParent as RibbonGallery;
	}

	/// <summary>
	/// Identifies the <see cref="FirstRowIndex"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> FirstRowIndexProperty =
		AvaloniaProperty.Register<RibbonGalleryPanel, int>(
			nameof(FirstRowIndex),
			0,
			defaultBindingMode: BindingMode.OneWay,
			coerce: CoerceFirstRowIndex);

	/// <summary>
	/// Identifies the <see cref="MaxFirstRowIndex"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> MaxFirstRowIndexProperty =
		AvaloniaProperty.Register<RibbonGalleryPanel, int>(
			nameof(MaxFirstRowIndex),
			0,
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGalleryPanel"/> class.
	/// </summary>
	static RibbonGalleryPanel()
	{
		// The gallery's scroll commands depend on both indexes, so they are refreshed whenever
		// either changes.
		FirstRowIndexProperty.Changed.AddClassHandler<RibbonGalleryPanel>((x, e) => { x.GalleryOwner?.UpdateScrollCommands(); });
		MaxFirstRowIndexProperty.Changed.AddClassHandler<RibbonGalleryPanel>((x, e) => { x.GalleryOwner?.UpdateScrollCommands(); });
		// Only FirstRowIndex needs a new arrange; MaxFirstRowIndex is itself an output of arrange.
		AffectsArrange<RibbonGalleryPanel>(FirstRowIndexProperty);
	}

	/// <summary>
	/// Arranges the content of the panel.
	/// </summary>
	/// <param name="finalSize">The final area within the parent into which the panel should arrange itself and its children.</param>
	/// <returns>The actual size that is used after the panel arranges its content.</returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// Animation is suppressed when the same size is arranged again, so only a new size or a
		// prior measure animates items into place.
		var wasArranged = (isArrangeSizeCached && (arrangeSize == finalSize));

		arrangeSize = finalSize;
		isArrangeSizeCached = true;

		var itemSpacing = ItemSpacing;
		var itemsPadding = GetItemsPadding(itemSpacing);

		var rect = new Rect(
			itemsPadding.Left,
			itemsPadding.Top,
			(finalSize.Width - itemsPadding.Left - itemsPadding.Right).ClampToNonnegative(),
			(finalSize.Height - itemsPadding.Top - itemsPadding.Bottom).ClampToNonnegative()
		);

		var children = Children.Where(c => c.IsVisible).ToArray();
		var itemSize = ItemSize;

		var arrangedRowCount = GetArrangedRowCount(rect.Height, itemSize.Height);
		var arrangedColumnCount = GetArrangedColumnCount(rect.Width, itemSize.Width, children.Length);
		var requestedHeight = (arrangedRowCount * itemSize.Height) + (((arrangedRowCount - 1).ClampToNonnegative()) * itemSpacing);
		// Half of the unused height, used to center the visible rows vertically when scrolled to
		// the top.
		var extraHeight = (Math.Ceiling(rect.Height - requestedHeight) / 2).ClampToNonnegative();

		// Rows scrolled off the visible area are pushed at least 2 units further out so their
		// edges don't bleed into view.
		var gutter = Math.Max(2, extraHeight);
		var x = rect.Left;
		var y = rect.Top;

		// Calculate max first row index
		var maxFirstRowIndex = (Math.Max(1, (int)Math.Ceiling(children.Length / (double)arrangedColumnCount)) - (arrangedRowCount - 1) - 1).ClampToNonnegative();
		if (MaxFirstRowIndex != maxFirstRowIndex)
		{
			MaxFirstRowIndex = maxFirstRowIndex;
			// Recoerce so a shrinking row count immediately clamps a FirstRowIndex that now points
			// past the end.
			CoerceValue(FirstRowIndexProperty);
		}
		var firstRowIndex = FirstRowIndex;
		var lastRowIndex = firstRowIndex + (arrangedRowCount - 1);

		// Adjust virtual y for first row index
		y -= (firstRowIndex * (itemSize.Height + itemSpacing));
		if (firstRowIndex == 0)
			y += extraHeight;
		else
			y -= gutter;

		var currentRowIndex = 1;
		// Every visible child is arranged, including off-screen rows; the panel relies on clipping
		// to hide them.
		for (var index = 0; index < children.Length; index++)
		{
			if ((index > 0) && ((index % arrangedColumnCount) == 0))
			{
				// Adds the gap after the hidden rows above and after the last visible row, keeping
				// hidden rows clear of the visible band.
				if (firstRowIndex == currentRowIndex)
					y += gutter + extraHeight;
				else if (lastRowIndex == currentRowIndex - 1)
					y += extraHeight + gutter;

				x = rect.Left;
				y += itemSpacing + itemSize.Height;
				currentRowIndex++;
			}

			if (x > rect.Left)
				x += itemSpacing;

			var child = children[index];
			var childRect = new Rect(new Point(x, y), itemSize);

			this.ArrangeChildWithAnimation(child, childRect, !wasArranged);

			x += itemSize.Width;
		}

		// Stored as at least 1 so consumers can divide by these counts.
		ArrangedRowCount = Math.Max(1, arrangedRowCount);
		ArrangedColumnCount = Math.Max(1, arrangedColumnCount);

		return finalSize;
	}

	/// <summary>
	/// Gets/sets the current first row index.
	/// </summary>
	public int FirstRowIndex
	{
		get => GetValue(FirstRowIndexProperty);
		internal set => SetValue(FirstRowIndexProperty, value);
	}

	/// <summary>
	/// Gets the number of columns that were arranged during the previous layout cycle.
	/// </summary>
	internal int ArrangedColumnCount
	{
		get => arrangedColumnCount;
		private set => arrangedColumnCount = value;
	}

	/// <summary>
	/// Gets the number of rows that were arranged during the previous layout cycle.
	/// </summary>
	internal int ArrangedRowCount
	{
		get => arrangedRowCount;
		private set => arrangedRowCount = value;
	}

	/// <summary>
	/// Gets/sets the max first row index.
	/// </summary>
	public int MaxFirstRowIndex
	{
		get => GetValue(MaxFirstRowIndexProperty);
		internal set => SetValue(MaxFirstRowIndexProperty, value);
	}

	/// <summary>
	/// Measures the layout size that is required for a panel.
	/// </summary>
	/// <param name="availableSize">The available size that the control can give to its child elements.</param>
	/// <returns>The size that the panel request based on its sizing logic.</returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		// Invalidate the cached arrange size so the next arrange animates children.
		isArrangeSizeCached = false;

		var itemSpacing = ItemSpacing;
		var itemsPadding = GetItemsPadding(itemSpacing);
		var availableHeight = (availableSize.Height - itemsPadding.Top - itemsPadding.Bottom).ClampToNonnegative();
		var minItemWidth = GalleryOwner?.MinItemWidth.ClampToNonnegative() ?? 0;
		var minItemHeight = GalleryOwner?.MinItemHeight.ClampToNonnegative() ?? 0;

		// Measure children
		var children = Children.Where(c => c.IsVisible).ToArray();
		foreach (var child in children)
		{
			// Children get unbounded width so each reports its natural width; all items then share
			// the largest width and height.
			child.Measure(new Size(Double.PositiveInfinity, availableHeight));
			minItemWidth = Math.Max(minItemWidth, child.DesiredSize.Width);
			minItemHeight = Math.Max(minItemHeight, child.DesiredSize.Height);
		}

		ItemSize = new Size(minItemWidth, minItemHeight);

		// Calculate how many rows are visible
		var arrangedRowCount = GetArrangedRowCount(availableHeight, minItemHeight);

		// Calculate how many columns are visible
		var currentColumnCount = GetCurrentColumnCount();
		var requestedWidth = itemsPadding.Left + minItemWidth + itemsPadding.Right;
		for (var index = 1; index < children.Length; index++)
		{
			if (index >= currentColumnCount)
				break;
			// Columns are added while they fit, up to the owner's current column count, always
			// keeping at least one.
			if (requestedWidth + itemSpacing + minItemWidth > availableSize.Width)
				break;
			requestedWidth += (itemSpacing + minItemWidth);
		}

		var requestedHeight = itemsPadding.Top + (minItemHeight * arrangedRowCount) + (itemSpacing * ((arrangedRowCount - 1).ClampToNonnegative())) + itemsPadding.Bottom;

		var result = new Size(
			Math.Round(requestedWidth, MidpointRounding.AwayFromZero),
			Math.Round(requestedHeight, MidpointRounding.AwayFromZero)
		);

		// Ribbon galleries use a height that is a multiple of 6 in compact layout mode
		if (
			(GalleryOwner is { LayoutMode: RibbonLayoutMode.Compact })
			&& ((GalleryOwner.VariantSize is VariantSize.Large or VariantSize.Extended))
		)
		{
			// Example: a height of 64 has remainder 4, so it grows to 66.
			var remainder = (result.Height % 6);
			if (remainder > 0)
				result = result.WithHeight(result.Height + (6 - remainder));
		}

		return result;
	}

	/// <summary>
	/// Scrolls the panel's <see cref="FirstRowIndex"/> by the specified number of rows.
	/// </summary>
	/// <param name="rows">The number of rows to scroll.</param>
	internal void Scroll(int rows)
	{
		// Clamped to 0..MaxFirstRowIndex so repeated scroll clicks at either end do nothing.
		FirstRowIndex = Math.Max(0, Math.Min(MaxFirstRowIndex, FirstRowIndex + rows));
	}
}
