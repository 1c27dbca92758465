using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>Represents a panel for delivering checkable tool items in a <see cref="RibbonControlGroup"/>.</summary>
/// <threadsafety static="true" instance="false" />
[SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
[ToolboxItem(false)]
public class RibbonControlGroupPanel : AnimatedPanelBase, IOrientedElement
{
	/// <summary>Identifies the <see cref="Orientation"/> dependency-backed property.</summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<RibbonControlGroupPanel, Orientation>(nameof(Orientation));

	/// <summary>
	/// Filled by the vertical arrange pass with one entry per visible child, holding the
	/// side-header area (column left edge, row top, header width, child height) that child's header
	/// presenter was placed in.
	/// </summary>
	private Rect[] arrangementBoundsCache = Array.Empty<Rect>();

	/// <summary>Gets the owner <see cref="RibbonControlGroup" />.</summary>
	/// <value>The owner <see cref="RibbonControlGroup" />.</value>
	internal RibbonControlGroup? Owner => TemplatedParent as RibbonControlGroup;

	/// <summary>Gets the owner <see cref="Ribbon" />.</summary>
	/// <value>The owner <see cref="Ribbon" />.</value>
	private Ribbon? Ribbon => BarsHelper.GetRootBarControlVisualAncestor(Owner) as Ribbon;

	/// <summary>
	/// Positions a child's header presenter on a canvas and requests the given size; passing
	/// default bounds parks it at the origin with a zero size, which is how hidden children and
	/// horizontal layout drop their headers.
	/// </summary>
	private static void ArrangeExternalHeaderPresenter(Control child, Rect bounds) {
		var externalHeaderPresenter = ExternalHeaderPresenter.GetExternalHeaderPresenter(child);
		if (externalHeaderPresenter is not null) {
			if (bounds != default) {
				Canvas.SetLeft(externalHeaderPresenter, bounds.X);
				Canvas.SetTop(externalHeaderPresenter, bounds.Y);
				externalHeaderPresenter.SetRequestedSize(bounds.Size);
			}
			else {
				Canvas.SetLeft(externalHeaderPresenter, 0);
				Canvas.SetTop(externalHeaderPresenter, 0);
				externalHeaderPresenter.SetRequestedSize(bounds.Size);
			}
		}
	}

	/// <summary>
	/// Orientation follows the owner group and falls back to horizontal when there is no owner; it
	/// is refreshed at the start of every measure so arrange uses the same mode.
	/// </summary>
	private void EvaluateOrientation() {
		Orientation = Owner?.Orientation ?? Orientation.Horizontal;
	}

	/// <summary>Provides the behavior for the Arrange pass of layout. Classes can override this method to define their own Arrange pass behavior.</summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		// Arrange returns the final size it was given, not the width the vertical pass computes.
		if (Orientation == Orientation.Horizontal)
			ArrangeOverrideHorizontal(finalSize);
		else
			ArrangeOverrideVertical(finalSize);

		return finalSize;
	}

	/// <summary>Provides the horizontal behavior for the Arrange pass.</summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	private Size ArrangeOverrideHorizontal(Size finalSize) {
		// Everything should have been measured by now, so calculate the total desired width
		double totalStarWidth = 0;
		var index = 0;
		double maxStarHeight = 0;
		ISupportsStarSizing? starSizingChild = null;
		// First pass totals the fixed widths plus gaps so the leftover width for the star child is
		// known before anything is placed.
		foreach (var child in Children.Where(c => c.IsVisible)) {
			BarsHelper.GetSpacerExtentAroundChild(child, out double leadOffset, out double trailOffset);
			// The gap between two neighbours is the larger of the previous child's trailing spacer
			// and this child's leading spacer, never under 2; for example trailing 4 and leading 6
			// give a 6 gap, and 0 and 0 give 2.
			if (index++ > 0)
				totalStarWidth += Math.Max(2d, Math.Max(maxStarHeight, leadOffset));

			totalStarWidth += child.DesiredSize.Width;
			maxStarHeight = trailOffset;

			// Only the first visible child that allows star sizing stretches; later ones keep
			// their desired width.
			if (child is ISupportsStarSizing starChild && starChild.IsStarSizingAllowed && (starSizingChild is null))
				starSizingChild = starChild;
		}

		// Arrange the children, giving any remaining width to the star-sized child
		double offset = 0;
		index = 0;
		maxStarHeight = 0;
		foreach (var child in Children) {
			if (child.IsVisible) {
				BarsHelper.GetSpacerExtentAroundChild(child, out double leadOffset, out double trailOffset);
				if (index++ > 0)
					offset += Math.Max(2d, Math.Max(maxStarHeight, leadOffset));

				// Children are centered vertically, with the top floored to a whole pixel.
				var bounds = new Rect(new Point(offset, ((finalSize.Height - child.DesiredSize.Height) / 2).Round(RoundMode.Floor)), child.DesiredSize);
				if (ReferenceEquals(starSizingChild, child)) {
					// Leftover width is clamped at zero, so when space is short the star child
					// keeps its desired width rather than shrinking.
					var extraWidth = (finalSize.Width - totalStarWidth).ClampToNonnegative();
					if (extraWidth > 0)
						bounds = bounds.WithWidth(bounds.Width + extraWidth);
				}

				ArrangeChildWithAnimation(child, bounds, false);
				offset += bounds.Width;
				maxStarHeight = trailOffset;
			}

			// In horizontal layout side headers are never shown, so every child's presenter,
			// visible or not, is reset.
			ArrangeExternalHeaderPresenter(child, default);
		}

		return finalSize;
	}

	/// <summary>Provides the vertical behavior for the Arrange pass.</summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	private Size ArrangeOverrideVertical(Size finalSize) {
		var columnWidth = GetVerticalExternalHeaderWidth();

		var visibleCount = Children.Where(c => c.IsVisible).Count();
		arrangementBoundsCache = new Rect[visibleCount];
		var boundsIndex = 0;
		var leftIndents = new double[visibleCount];
		// Visible children fill columns of three rows in order; 7 visible children give (7 - 1) /
		// 3 + 1 = 3 columns, and 0 visible still gives one empty column.
		var columnArrangementSizes = new Size[(visibleCount - 1).ClampToNonnegative() / 3 + 1];
		foreach (var child in Children.Where(c => c.IsVisible)) {
			var columnIndex = boundsIndex / 3;
			var currentColumnArrangementSize = columnArrangementSizes[columnIndex];
			// Calculate lead spacing
			var leadSpacing = GetVerticalExternalHeaderSpacing(child) > 0 ? columnWidth : 0;
			leftIndents[boundsIndex] = leadSpacing;

			// The column width is the maximum of the column width calculated from layout and the header space plus content width
			currentColumnArrangementSize = currentColumnArrangementSize.WithWidth(Math.Max(currentColumnArrangementSize.Width, leadSpacing + child.DesiredSize.Width));

			// If not the first element of this column, then add a column spacer
			if (currentColumnArrangementSize.Height > 0)
				currentColumnArrangementSize = currentColumnArrangementSize.WithHeight(currentColumnArrangementSize.Height + 2);

			// Add the height to arrange the child
			currentColumnArrangementSize = currentColumnArrangementSize.WithHeight(currentColumnArrangementSize.Height + child.DesiredSize.Height);

			columnArrangementSizes[columnIndex] = currentColumnArrangementSize;
			boundsIndex++;
		}

		// Calculate the total width of all arrangement spaces
		var totalArrangementWidth = columnArrangementSizes.Sum(s => s.Width) + (columnArrangementSizes.Length - 1) * 2;

		// Calculate the three row bounds and arrange each child within its row
		var rowHeight = (finalSize.Height - 4)/ 3;
		// Row tops are the top edge, the centre and the bottom edge minus one row height; with a
		// height of 70, rowHeight is 22 and the tops are 0, 24 and 48, leaving the two 2-pixel row
		// gaps.
		var rowBounds = new double[] { 0, Math.Round((finalSize.Height - rowHeight) / 2), Math.Round(finalSize.Height - rowHeight) };
		boundsIndex = 0;
		double currentLeftIndent = 0;
		var currentColumn = 0;
		var horizontalAlignment = Owner?.HorizontalContentAlignment ?? HorizontalAlignment.Left;
		foreach (var child in Children) {
			if (child.IsVisible) {
				var columnIndex = boundsIndex / 3;
				var widestItem = columnArrangementSizes[columnIndex];

				var i = columnIndex * 3;

				// Moving to a new column advances the left edge by the previous column's width
				// plus a 2-pixel column gap.
				if (columnIndex != currentColumn) {
					currentLeftIndent += columnArrangementSizes[currentColumn].Width + 2;
					currentColumn = columnIndex;
				}

				var currentRow = boundsIndex - i;

				var columnLeftIndent = leftIndents[boundsIndex];

				// Center the child vertically within its row
				var top = Math.Ceiling(rowBounds[currentRow] + (rowHeight - child.DesiredSize.Height) / 2);
				var bounds = new Rect(currentLeftIndent + columnLeftIndent, top, child.DesiredSize.Width, child.DesiredSize.Height);
				// Alignment works within the column width left after the header indent.
				var desiredWidth = (widestItem.Width - columnLeftIndent);

				// If centered, then center it
				switch (horizontalAlignment) {
					case HorizontalAlignment.Center:
						bounds = bounds.WithX(bounds.X + Math.Floor((desiredWidth- bounds.Width) / 2));
						break;
					case HorizontalAlignment.Right:
						bounds = bounds.WithX(bounds.X + (desiredWidth - bounds.Width));
						break;
					case HorizontalAlignment.Stretch:
						bounds = bounds.WithWidth(desiredWidth);
						break;
				}

				ArrangeChildWithAnimation(child, bounds, false);

				arrangementBoundsCache[boundsIndex] = new Rect(currentLeftIndent, top, columnLeftIndent, child.DesiredSize.Height);
				ArrangeExternalHeaderPresenter(child, arrangementBoundsCache[boundsIndex]);
				boundsIndex++;
			}
			else {
				ArrangeExternalHeaderPresenter(child, default);
			}
		}

		// The computed width is returned here, but the caller discards it and returns the final
		// size.
		return new Size(totalArrangementWidth, finalSize.Height);
	}

	/// <summary>Gets the width of the external header of the specified child.</summary>
	/// <returns>The width of the child's external header, or <c>0</c> if there is none.</returns>
	private static double GetVerticalExternalHeaderSpacing(Control control) {
		if (control.IsVisible) {
			var externalHeaderPresenter = ExternalHeaderPresenter.GetExternalHeaderPresenter(control);
			if (externalHeaderPresenter is not null)
				return externalHeaderPresenter.DesiredSize.Width;
		}

		return 0;
	}

	/// <summary>Gets the width of the vertical external header area.</summary>
	/// <returns>The largest external header width of all children.</returns>
	private double GetVerticalExternalHeaderWidth() {
		double result = 0;
		foreach (var child in Children)
			result = Math.Max(result, GetVerticalExternalHeaderSpacing(child));

		return result;
	}

	/// <summary>Measures the external header presenters of all visible children.</summary>
	private void MeasureExternalHeaderPresenters() {
		foreach (var child in Children.Where(c => c.IsVisible)) {
			var externalHeaderPresenter = ExternalHeaderPresenter.GetExternalHeaderPresenter(child);
			// Header presenters are measured with unlimited space so their natural width decides
			// the shared header column.
			externalHeaderPresenter?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
		}
	}

	/// <summary>When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:Avalonia.Layout.Layoutable" />-derived class.</summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>The size that this element determines it needs during layout, based on its calculations of the allocated sizes for child elements.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		EvaluateOrientation();
		if (Orientation == Orientation.Horizontal)
			return MeasureOverrideHorizontal(availableSize);

		return MeasureOverrideVertical(availableSize);
	}

	/// <summary>Provides the horizontal behavior for the Measure pass.</summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>The size that this element determines it needs during layout, based on its calculations of the allocated sizes for child elements.</returns>
	private Size MeasureOverrideHorizontal(Size availableSize) {
		double totalStarWidth = 0, maxStarHeight = 0;

		// Measure the children, deferring the star-sized child until the remaining width is known
		var index = 0;
		double maxHeight = 0;
		// Only the first visible child's leading spacer and the last visible child's trailing
		// spacer decide the spacing suggestion passed to the owner.
		bool? leadingSpacingPresent = null;
		var trailingSpacingPresent = false;
		Control? starSizingChild = null;
		foreach (var child in Children.Where(c => c.IsVisible)) {
			var isStarSizingChild = false;
			if (starSizingChild is null) {
				if (child is ISupportsStarSizing starChild && starChild.IsStarSizingAllowed) {
					starSizingChild = child;
					isStarSizingChild = true;
				}
			}

			// The star child is measured later, once the width left over by the others is known.
			if (!isStarSizingChild)
				child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

			BarsHelper.GetSpacerExtentAroundChild(child, out double leadOffset, out double trailOffset);
			leadingSpacingPresent ??= leadOffset > 0;
			trailingSpacingPresent = trailOffset > 0;

			if (index++ > 0)
				totalStarWidth += Math.Max(2d, Math.Max(maxStarHeight, leadOffset));

			// For a star-sized child, its layout width is what was left over
			if (child != starSizingChild)
				totalStarWidth += child.DesiredSize.Width;

			maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
			maxStarHeight = trailOffset;
		}

		// Measure the star element with the remaining width
		if (starSizingChild is not null) {
			// The star child gets whatever width remains after the others and the gaps, clamped at
			// zero.
			starSizingChild.Measure(new Size((availableSize.Width - totalStarWidth).ClampToNonnegative(), availableSize.Height));
			totalStarWidth += starSizingChild.DesiredSize.Width;
		}

		if (Owner is not null)
			BarControlService.SetPanelSpacingSuggestion(Owner, (leadingSpacingPresent == true ? PanelSpacingSuggestion.MinimumLeading : PanelSpacingSuggestion.Zero) | (trailingSpacingPresent ? PanelSpacingSuggestion.MinimumTrailing : PanelSpacingSuggestion.Zero));

		return new Size(totalStarWidth, maxHeight);
	}

	/// <summary>Provides the vertical behavior for the Measure pass.</summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>The size that this element determines it needs during layout, based on its calculations of the allocated sizes for child elements.</returns>
	private Size MeasureOverrideVertical(Size availableSize) {
		// Measure the header presenters first since they influence the width of columns
		MeasureExternalHeaderPresenters();

		var columnWidth = GetVerticalExternalHeaderWidth();

		var visibleCount = Children.Where(c => c.IsVisible).Count();
		var boundsIndex = 0;
		var columnSizes = new Size[(visibleCount - 1).ClampToNonnegative() / 3 + 1];
		double maxColumnHeight = 0;
		foreach (var child in Children.Where(c => c.IsVisible)) {
			// Measure with the infinite width to get the desired width to account for potential space
			child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

			var columnIndex = boundsIndex / 3;
			var currentColumnSize = columnSizes[columnIndex];

			// Calculate lead spacing
			var leadSpacing = GetVerticalExternalHeaderSpacing(child) > 0 ? columnWidth : 0;

			// The column width is the maximum of the column width calculated from layout and the header space plus content width
			currentColumnSize = currentColumnSize.WithWidth(Math.Max(currentColumnSize.Width, leadSpacing + child.DesiredSize.Width));

			// If not the first element of this column, then add a column spacer
			if (currentColumnSize.Height > 0)
				currentColumnSize = currentColumnSize.WithHeight(currentColumnSize.Height + 2);

			// Add the child height to the work items
			currentColumnSize = currentColumnSize.WithHeight(currentColumnSize.Height + child.DesiredSize.Height);

			columnSizes[columnIndex] = currentColumnSize;
			maxColumnHeight = Math.Max(maxColumnHeight, child.DesiredSize.Height);
			boundsIndex++;
		}

		// Calculate the total width of all columns
		var totalWidth = columnSizes.Sum(s => s.Width) + (columnSizes.Length - 1) * 2;

		// Height is that of the tallest column, stacked children plus 2-pixel gaps.
		var height = columnSizes.Max(s => s.Height);

		// When there is a single column, make it at least three children high in total
		if (columnSizes.Length == 1) {
			// A single column with fewer than three children is padded to three rows' worth; one
			// child 20 high gets 2 * (2 + 20) = 44 added.
			var extraChildrenNeeded = 3 - visibleCount;
			if (extraChildrenNeeded > 0)
				height += extraChildrenNeeded * (2 + maxColumnHeight);
		}

		// Vertical layout clears any spacing suggestion left on the panel by horizontal layout.
		ClearValue(BarControlService.PanelSpacingSuggestionProperty);
		return new Size(totalWidth, height);
	}

	/// <summary>Gets or sets the orientation of the panel.</summary>
	/// <value>The orientation of the panel.</value>
	[SuppressMessage("ReSharper", "ValueParameterNotUsed")]
	public Orientation Orientation {
		get => GetValue(OrientationProperty);
		private set => SetValue(OrientationProperty, value);
	}
}
