/*
 * Lays out an InfoBar template's parts, found by name among the visible children, either on one
 * row or stacked in lines. MeasureOverride finds the parts and measures them. It then stores
 * shared values in fields: row height, vertical offsets, padding and close margin. It tries the
 * single-row size when allowed and otherwise falls back to the stacked size, writing the choice to
 * the templated InfoBar's IsWrapped. ArrangeOverride finds the parts again and reads IsWrapped to
 * pick ArrangeBothLines or ArrangeEachLine, both of which reuse the stored fields, so a measure
 * pass must come before arrange.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

using System;
using System.Collections.Generic;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Controls;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;

/// <summary>
/// Lays out controls hosted within an <see cref="InfoBar"/>.
/// </summary>
public class InfoBarPanel : Panel
{
	/// <summary>Identifies the <see cref="HorizontalSpacing"/> property.</summary>
	public static readonly StyledProperty<double> HorizontalSpacingProperty = AvaloniaProperty.Register<InfoBarPanel, double>(nameof(HorizontalSpacing), 10.0);

	/// <summary>Identifies the <see cref="IsSingleLineAllowed"/> property.</summary>
	public static readonly StyledProperty<bool> IsSingleLineAllowedProperty = AvaloniaProperty.Register<InfoBar, bool>(nameof(IsSingleLineAllowed), true);

	/// <summary>Identifies the <see cref="VerticalSpacing"/> property.</summary>
	public static readonly StyledProperty<double> VerticalSpacingProperty = AvaloniaProperty.Register<InfoBarPanel, double>(nameof(VerticalSpacing), 10.0);

	/// <summary>
	/// Layout values computed in MeasureOverride and read by both arrange paths.
	/// </summary>
	private Thickness padding;
	private double closeMargin;
	private double closeOffset;
	private double iconOffset;
	private double maxHeight;
	private double actualTitleHeight;
	private double singleTitleOffset;
	/// <summary>
	/// Part references cleared and refilled by RetrieveAndStoreParts on every measure and arrange;
	/// null when the part is absent or not visible.
	/// </summary>
	private Control? iconPresenter;
	private Control? closeButton;
	private Control? titleElement;
	private Control? messageElement;
	private Control? actionPresenter;
	private Control? contentPresenter;

	static InfoBarPanel()
	{
		// Changing any of these re-runs measure, which also re-decides IsWrapped.
		AffectsMeasure<InfoBarPanel>(
			HorizontalSpacingProperty,
			IsSingleLineAllowedProperty,
			VerticalSpacingProperty);
	}

	/// <summary>
	/// Puts icon, title, message and action on one row, each centered vertically in the row height,
	/// and puts the content presenter below that row. The row height is the stored maxHeight or the
	/// tallest of the five row parts, whichever is larger.
	/// </summary>
	private Size ArrangeBothLines(Size finalSize)
	{
		var children = new[] { this.titleElement, this.messageElement, this.actionPresenter };
		var totalChildren = children.Concat(new[] { this.iconPresenter, this.closeButton });

		var maxHeight = Math.Max(this.maxHeight, totalChildren.Max(x => x?.DesiredSize.Height ?? 0));
		// The last present text part stretches to the right-side limit instead of taking only its
		// desired width.
		var lastChild = children.LastOrDefault(x => x is not null);

		// iconWidth
		var iconWidth = 0.0;
		var iconSize = iconPresenter?.DesiredSize ?? default;

		if (iconSize.Width > 0)
		{
			iconPresenter!.Arrange(new(0, (maxHeight - iconSize.Height) / 2, iconSize.Width, iconSize.Height));
			// iconWidth includes padding.Left, so text starts that far past the icon.
			iconWidth = iconSize.Width + this.padding.Left;
		}

		// closeWidth
		var closeSize = closeButton?.DesiredSize ?? default;
		var rightSide = finalSize.Width;
		if (closeSize.Width > 0)
		{
			// Example: width 400, close width 20, closeMargin 8 gives x = 372; with padding.Right
			// 4, rightSide becomes 368.
			var x = finalSize.Width - closeSize.Width - this.closeMargin;
			var y = (maxHeight - closeSize.Height) / 2;

			closeButton!.Arrange(new(x, y, closeSize.Width, closeSize.Height));
			rightSide = x - this.padding.Right;
		}

		// Place text-based elements
		var left = iconWidth;
		foreach (var element in children)
		{
			if (element is not null)
			{
				var elementSize = element.DesiredSize;
				var y = (maxHeight - elementSize.Height) / 2;
				// Example: left 150, rightSide 368 gives the last part 218; clamping stops a
				// crowded row from producing a negative width.
				var actionWidth = element == lastChild ? (rightSide - left).ClampToNonnegative() : elementSize.Width;
				element.Arrange(new(left, y, actionWidth, elementSize.Height));

				var spacing = element == lastChild ? 0.0 : this.HorizontalSpacing;
				left += actionWidth + spacing;
			}
		}

		// Place content presenter
		if (this.contentPresenter is not null)
		{
			// Content spans from the icon's end to rightSide and starts VerticalSpacing below the
			// row.
			var contentWidth = (rightSide - iconWidth).ClampToNonnegative();
			this.contentPresenter.Arrange(new(iconWidth, maxHeight + this.VerticalSpacing, contentWidth, this.contentPresenter.DesiredSize.Height));
		}

		return finalSize;
	}

	/// <summary>
	/// Stacked layout: the first present part among title, message, action and content shares the
	/// top line with icon and close button. Each remaining part gets its own line below, at the
	/// same left and width, separated by VerticalSpacing. Icon and close use the offsets stored
	/// during measure rather than centering again.
	/// </summary>
	private Size ArrangeEachLine(Size finalSize)
	{
		var children = new[] { this.titleElement, this.messageElement, this.actionPresenter, this.contentPresenter };
		var firstChild = children.FirstOrDefault(x => x is not null);

		// Place elements
		var maxHeight = this.maxHeight;
		var iconSize = this.iconPresenter?.DesiredSize ?? default;
		var left = 0.0;

		if (iconSize.Width > 0)
		{
			this.iconPresenter!.Arrange(new(0, this.iconOffset, iconSize.Width, iconSize.Height));
			maxHeight = Math.Max(maxHeight, iconSize.Height + this.iconOffset);
			left += iconSize.Width + this.padding.Left;
		}

		var closeSize = this.closeButton?.DesiredSize ?? default;
		var rightSide = finalSize.Width;
		if (closeSize.Width > 0)
		{
			var x = finalSize.Width - closeSize.Width - this.closeMargin;
			var y = this.closeOffset;
			this.closeButton!.Arrange(new(x, y, closeSize.Width, closeSize.Height));
			maxHeight = Math.Max(maxHeight, closeSize.Height + this.closeOffset);
			// The result equals x - padding.Right, matching the right-side limit in
			// ArrangeBothLines.
			rightSide -= closeSize.Width + this.padding.Right + this.closeMargin;
		}

		var titleWidth = Math.Max(0, rightSide - left);
		if (firstChild is not null)
		{
			var firstSize = firstChild.DesiredSize;
			// Title or message is shifted down by singleTitleOffset to center it in the row;
			// action or content sits at the top.
			var offset = firstChild == this.titleElement || firstChild == this.messageElement ? this.singleTitleOffset : 0;
			firstChild.Arrange(new(left, offset, titleWidth, firstSize.Height));

			maxHeight = Math.Max(maxHeight, firstSize.Height + offset);
		}

		// Example: maxHeight 32, title height 20 (offset 6), VerticalSpacing 10 gives y2 = 42 - 6
		// = 36, which is 10 below the title's bottom edge.
		var y2 = maxHeight + this.VerticalSpacing;
		if (firstChild == this.titleElement || firstChild == this.messageElement)
			y2 -= this.singleTitleOffset;

		// Place additional controls in separate lines
		foreach (var element in children)
		{
			if (element is not null && element != firstChild)
			{
				var elementSize = element.DesiredSize;
				element.Arrange(new(left, y2, titleWidth, elementSize.Height));
				y2 += elementSize.Height + this.VerticalSpacing;
			}
		}

		return finalSize;
	}

	/// <summary>
	/// Matches visible children by Name; if two children share a name, the later one wins. Hidden
	/// children are never stored, so they take no space. Returns the found parts in icon, close,
	/// title, message, action, content order.
	/// </summary>
	private List<Control?> RetrieveAndStoreParts()
	{
		this.iconPresenter = null;
		this.closeButton = null;
		this.titleElement = null;
		this.messageElement = null;
		this.actionPresenter = null;
		this.contentPresenter = null;

		foreach (var child in this.Children.Where(x => x.IsVisible))
		{
			switch (child.Name)
			{
				case "PART_IconPresenter":
					this.iconPresenter = child;
					break;
				case "PART_CloseButton":
					this.closeButton = child;
					break;
				case "PART_TitleElement":
					this.titleElement = child;
					break;
				case "PART_MessageElement":
					this.messageElement = child;
					break;
				case "PART_ActionPresenter":
					this.actionPresenter = child;
					break;
				case "PART_ContentPresenter":
					this.contentPresenter = child;
					break;
			}
		}

		return new Control?[] { this.iconPresenter, this.closeButton, this.titleElement, this.messageElement, this.actionPresenter, this.contentPresenter }.Where(x => x is not null).ToList();
	}

	/// <summary>
	/// The flag lives on the templated InfoBar. Without one it reads false and writes are dropped,
	/// so arrange then uses the single-row path.
	/// </summary>
	private bool IsWrapped
	{
		get => this.InfoBar?.IsWrapped ?? false;
		set
		{
			var infoBar = this.InfoBar;
			if (infoBar is not null)
				infoBar.IsWrapped = value;
		}
	}

	/// <summary>
	/// Null unless the templated parent is an InfoBar.
	/// </summary>
	private InfoBar? InfoBar => this.TemplatedParent as InfoBar;

	/// <summary>
	/// Selects the parts that are separated by HorizontalSpacing; icon and close are separated by
	/// padding instead.
	/// </summary>
	private bool IsSupported(Control? b)
	{
		return b is not null && b != this.iconPresenter && b != this.closeButton;
	}

	/// <inheritdoc />
	protected override Size ArrangeOverride(Size finalSize)
	{
		this.RetrieveAndStoreParts();

		// Relies on the IsWrapped value chosen during the last measure.
		return !this.IsWrapped
			? this.ArrangeBothLines(finalSize)
			: this.ArrangeEachLine(finalSize);
	}

	/// <summary>
	/// Single-row size: sums the desired widths of the row parts and adds padding and closeMargin.
	/// It adds HorizontalSpacing between title, message and action, for example 100 + 150 + 60 plus
	/// 2 × 10 = 330. The height is the tallest row part, plus the content's height, VerticalSpacing
	/// and singleTitleOffset when content is present.
	/// </summary>
	private Size BothLine(Size availableSize)
	{
		var width = 0.0;
		var height = this.maxHeight;

		var children = new Control?[] { this.iconPresenter, this.titleElement, this.messageElement, this.actionPresenter, this.closeButton };
		foreach (var child in children)
		{
			if (child is not null)
			{
				var size = child.DesiredSize;
				var childWidth = size.Width;
				var childHeight = size.Height;

				width += childWidth;
				height = Math.Max(height, childHeight);
			}
		}

		var remainingWidth = availableSize.Width;
		if (this.iconPresenter is not null)
		{
			width += this.padding.Left;
			remainingWidth -= this.iconPresenter.DesiredSize.Width + this.padding.Left;
		}

		if (this.closeButton is not null)
		{
			width += this.padding.Right + this.closeMargin;
			remainingWidth -= this.closeButton.DesiredSize.Width + this.padding.Right + this.closeMargin;
		}

		remainingWidth = remainingWidth.ClampToNonnegative();

		var numberOfChildren = children.Count(IsSupported);

		// With no spaced parts the count is -1, and clamping keeps the spacing at zero.
		width += (numberOfChildren - 1).ClampToNonnegative() * this.HorizontalSpacing;

		if (this.contentPresenter is not null)
		{
			// Content is measured against only the width left between the icon and close areas.
			this.contentPresenter.Measure(new(remainingWidth, double.PositiveInfinity));
			var contentHeight = this.contentPresenter.DesiredSize.Height + this.VerticalSpacing;

			height += contentHeight;
			height += this.singleTitleOffset;
		}

		return new(width, height);
	}

	/// <inheritdoc />
	protected override Size MeasureOverride(Size availableSize)
	{
		var parts = this.RetrieveAndStoreParts();

		var firstToMeasure = this.titleElement ?? this.messageElement;
		this.actualTitleHeight = 0;
		if (firstToMeasure is not null)
		{
			// Measured at unbounded size to get the title's (or message's) natural height before
			// the constrained pass below overwrites DesiredSize.
			firstToMeasure.Measure(new(double.PositiveInfinity, double.PositiveInfinity));
			this.actualTitleHeight = firstToMeasure.DesiredSize.Height;
		}

		// Measure all
		parts.ForEach(x => x!.Measure(availableSize));

		// Calculate values
		var iconHeight = this.iconPresenter?.DesiredSize.Height ?? 0;
		var closeHeight = this.closeButton?.DesiredSize.Height ?? 0;
		// Rounded up; example: icon 20, close 32, title 19.5 give maxHeight 32, singleTitleOffset
		// 6.25, iconOffset 6, closeOffset 0.
		this.maxHeight = new[] { iconHeight, closeHeight, this.actualTitleHeight }.Max().Round(RoundMode.Ceiling);
		this.singleTitleOffset = (this.maxHeight - this.actualTitleHeight) / 2;
		this.iconOffset = (this.maxHeight - iconHeight) / 2;
		this.closeOffset = (this.maxHeight - closeHeight) / 2;
		this.padding = this.InfoBar?.Padding ?? default;
		// The close button's gap from the right edge equals its vertical offset plus the InfoBar's
		// top padding.
		this.closeMargin = this.closeOffset + this.padding.Top;

		if (this.IsSingleLineAllowed)
		{
			var sizeWhenUnwrapped = this.BothLine(availableSize);
			// With infinite available width this check always passes.
			if (sizeWhenUnwrapped.Width <= availableSize.Width)
			{
				this.IsWrapped = false;
				return sizeWhenUnwrapped;
			}
		}

		// Reached when single-row layout is disallowed or does not fit.
		this.IsWrapped = true;
		return this.OneLine(availableSize);
	}

	/// <summary>
	/// Stacked size: title, message, action and content are measured again at the width left
	/// between the icon and close margins. The height is the top line plus every other present line
	/// with its spacing.
	/// </summary>
	private Size OneLine(Size availableSize)
	{
		var lines = new Control?[] { this.titleElement, this.messageElement, this.actionPresenter, this.contentPresenter };
		var titleFirstChild = lines.FirstOrDefault(x => x is not null);
		var children = new Control?[] { this.iconPresenter, titleFirstChild, this.closeButton };

		double leftMargin = (this.iconPresenter is not null) ? this.iconPresenter.DesiredSize.Width + this.padding.Left : 0;
		double rightMargin = (this.closeButton is not null) ? this.closeButton.DesiredSize.Width + this.padding.Right + this.closeMargin : 0;

		// An infinite available width stays infinite here and is handled when the width is chosen
		// below.
		var titleWidth = (availableSize.Width - leftMargin - rightMargin).ClampToNonnegative();

		foreach (var child in lines)
		{
			if (child is not null)
				child.Measure(new(titleWidth, double.PositiveInfinity));
		}

		var maxHeight = this.maxHeight;

		// Set maxHeight
		foreach (var element in children)
		{
			if (element is not null)
			{
				var elementMargin = 0.0;

				// Offsets mirror those used by ArrangeEachLine, so the measured top line matches
				// the arranged one.
				if (element == this.iconPresenter)
					elementMargin = this.iconOffset;
				else if (element == this.closeButton)
					elementMargin = this.closeOffset;
				else if (element == this.titleElement || element == this.messageElement)
					elementMargin = this.singleTitleOffset;

				maxHeight = Math.Max(maxHeight, element.DesiredSize.Height + elementMargin);
			}
		}

		// Calculate titleHeight
		var titleHeight = 0.0;
		foreach (var element in lines)
		{
			if (element is not null && element != titleFirstChild)
			{
				titleHeight += this.VerticalSpacing + element.DesiredSize.Height;
			}
		}

		// Requested Size
		var totalHeight = maxHeight + titleHeight;
		// With a bounded width, the requested width includes the full text width, so the stacked
		// layout fills the available width. Otherwise the widest line is used.
		var requestedWidth = double.IsInfinity(titleWidth) ? lines.Max(x => x?.DesiredSize.Width ?? 0) : titleWidth;
		// Example: icon 20 with padding.Left 8, close margin 40, titleWidth 300 gives width 368.
		return new(leftMargin + requestedWidth + rightMargin, totalHeight);
	}

	/// <summary>
	/// Gets or sets the horizontal spacing between elements.
	/// </summary>
	public double HorizontalSpacing
	{
		get => this.GetValue(HorizontalSpacingProperty);
		set => this.SetValue(HorizontalSpacingProperty, value);
	}

	/// <summary>
	/// Gets or sets whether elements may be laid out on a single line when space allows.
	/// </summary>
	public bool IsSingleLineAllowed
	{
		// When false, MeasureOverride skips the single-row attempt and always stacks.
		get => this.GetValue(IsSingleLineAllowedProperty);
		set => this.SetValue(IsSingleLineAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets the vertical spacing between lines.
	/// </summary>
	public double VerticalSpacing
	{
		get => this.GetValue(VerticalSpacingProperty);
		set => this.SetValue(VerticalSpacingProperty, value);
	}
}
