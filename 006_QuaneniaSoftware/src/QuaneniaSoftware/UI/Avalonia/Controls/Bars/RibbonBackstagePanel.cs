using System;
using System.Linq;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a <see cref="RibbonBackstage"/> panel.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public class RibbonBackstagePanel : Panel
{
    /// <summary>
    /// Gets the owner.
    /// </summary>
    /// <value>The owner.</value>
    internal RibbonBackstage? Owner => TemplatedParent as RibbonBackstage;

    /// <summary>
    /// Override the ArrangeOverride method to arrange the content inside the Panel.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        // This accumulates the height of the top-anchored children and is later reported as part
        // of the scroll extent.
        var y = 0d;

        // Arrange children anchored top
        var tabHeight = 16d;
        // Only visible children take part, matching the measure pass, so collapsed children take
        // no space.
        var topAnchoredChildrenEnumerable = Children
            .Where(c => c.IsVisible);
        foreach (var control in topAnchoredChildrenEnumerable)
        {
            // Bottom-aligned children are not placed in this pass; their heights are added to
            // tabHeight, which starts at a fixed 16 padding, to reserve room at the bottom.
            if (RibbonBackstage.GetHeaderAlignment(control) != RibbonBackstageHeaderAlignment.Bottom)
            {
                control.Arrange(new Rect(0, y, finalSize.Width, control.DesiredSize.Height));
                y += control.DesiredSize.Height;
            }
            else
                tabHeight += control.DesiredSize.Height;
        }

        // Arrange children anchored bottom
        var bottomY = finalSize.Height - tabHeight;
        // A second pass is needed because the bottom start is known only after all bottom heights
        // have been summed. For example, height 400 with bottom children 30 and 20 gives 400-66,
        // so they start at 334.
        var bottomAnchoredChildrenEnumerable = Children
            .Where(c => c.IsVisible);
        foreach (var control in bottomAnchoredChildrenEnumerable)
        {
            if (RibbonBackstage.GetHeaderAlignment(control) == RibbonBackstageHeaderAlignment.Bottom)
            {
                control.Arrange(new Rect(0, bottomY, finalSize.Width, control.DesiredSize.Height));
                bottomY += control.DesiredSize.Height;
            }
        }

        // Notify that we've changed the number of children; won't do anything if we are no in a ScrollableOverflowPresenter
        var parent = this.FindAncestorOfType<ScrollableOverflowPresenter>();
        // The extent is the top stack plus the reserved bottom block, so scrolling can reach the
        // bottom items when the panel is shorter than its content.
        if (parent is not null)
            parent.ChildExtent = y + tabHeight;

        return finalSize;
    }

    /// <summary>
    /// Measures the size in layout required for child elements and determines a size for the <see cref="RibbonBackstagePanel"/>.
    /// </summary>
    /// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
    /// <returns>
    /// The size that this element determines it needs during layout,
    /// based on its calculations of child element sizes.
    /// </returns>
    protected override Size MeasureOverride(Size availableSize)
    {
        var tabHeight = 16d;
        var totalDesiredWidth = 0d;
        // Children are measured at no more than the owner's MaxHeaderWidth, and the width is
        // unbounded when there is no owner.
        var maxHeaderWidth = Math.Min(availableSize.Width, Owner?.MaxHeaderWidth ?? double.PositiveInfinity);

        var newAvailableSize = new Size(
            maxHeaderWidth,
            double.PositiveInfinity);

        var childrenEnumerable = Children
            .Where(c => c.IsVisible);
        foreach (var control in childrenEnumerable)
        {
            control.Measure(newAvailableSize);
            tabHeight += control.DesiredSize.Height;
            totalDesiredWidth = Math.Max(totalDesiredWidth, control.DesiredSize.Width);
        }

        // With a finite height the panel fills it, so bottom-anchored items stay at the bottom
        // edge; with infinite height it reports only the content height.
        if (!double.IsPositiveInfinity(availableSize.Height))
            tabHeight = Math.Max(tabHeight, availableSize.Height);

        return new Size(totalDesiredWidth, tabHeight);
    }
}
