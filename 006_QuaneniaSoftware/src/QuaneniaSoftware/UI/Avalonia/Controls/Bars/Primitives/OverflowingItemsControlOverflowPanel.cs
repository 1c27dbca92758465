using System;
using System.Linq;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
    /// <summary>
    /// Represents a base panel for presenting overflowing items control items.
    /// </summary>
    public class OverflowingItemsControlOverflowPanel : Panel, IOrientedElement
    {
        /// <summary>
        /// Identifies the <see cref="ItemSpacing"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<double> ItemSpacingProperty =
            AvaloniaProperty.Register<OverflowingItemsControlOverflowPanel, double>(
                nameof(ItemSpacing));

        /// <summary>
        /// Gets the panel's layout orientation.
        /// </summary>
        Orientation IOrientedElement.Orientation => Orientation.Horizontal;

        /// <summary>
        /// Arranges the children of the control, as part of the layout pass.
        /// </summary>
        /// <param name="finalSize">The size to use to arrange the control and its children.</param>
        /// <returns>The actual size that is used after the control is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Children are placed one after another in a single row with spacing between them,
            // each filling the panel's full cross-axis size.
            double desiredOffset = 0d;

            int childIndex = 0;
            foreach (Control child in this.Children.Where(c => c.IsVisible))
            {
                if (childIndex++ > 0)
                    desiredOffset += this.ItemSpacing;

                Rect arrangeRect = this.CreateRect(
                    desiredOffset,
                    0d,
                    this.GetSizeExtent(child.DesiredSize),
                    this.GetSizeAscent(finalSize));
                child.Arrange(arrangeRect);

                desiredOffset += this.GetSizeExtent(child.DesiredSize);
            }

            return finalSize;
        }

        /// <summary>
        /// Gets or sets the item spacing.
        /// </summary>
        public double ItemSpacing
        {
            get => this.GetValue(ItemSpacingProperty);
            set => this.SetValue(ItemSpacingProperty, value);
        }

        /// <summary>
        /// Measures the control.
        /// </summary>
        /// <param name="availableSize">The available size.</param>
        /// <returns>The desired size.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Measures the row that the overflow area shows and reports its width to an enclosing
            // ScrollableOverflowPresenter, if there is one.
            var width = 0d;
            var height = 0d;

            var measuringChildSize = this.CreateSize(
                double.PositiveInfinity,
                this.GetSizeAscent(availableSize));

            int childIndex = 0;
            Control? lastChildControl = null;
            foreach (Control child in this.Children.Where(c => c.IsVisible))
            {
                // Only the first visible child is checked for being a separator. A leading
                // separator gets zero extent and is left out, and because childIndex has already
                // been incremented, the next child still adds a spacing before itself.
                if (childIndex++ > 0)
                {
                    // Item spacing
                    width += this.ItemSpacing;
                }
                else if (child is Separator)
                {
                    // Don't respect spacer separator in overflow popup
                    child.Measure(this.CreateSize(0d, this.GetSizeAscent(availableSize)));
                    continue;
                }

                // Measure child
                child.Measure(measuringChildSize);

                width += this.GetSizeExtent(child.DesiredSize);
                height = Math.Max(height, this.GetSizeAscent(child.DesiredSize));
                lastChildControl = child;
            }

            // lastChildControl is the last child actually counted. If that is a separator, its
            // extent is removed, but the spacing added before it stays in the width.
            if (lastChildControl is Separator lastChildSeparator)
            {
                // If the last child is a separator, it won't have any content; remove its size and have it just show the line or spacing
                width = (width - this.GetSizeExtent(lastChildSeparator.DesiredSize)).ClampToNonnegative();
                lastChildSeparator.Measure(
                    this.CreateSize(
                        0d,
                        this.GetSizeAscent(availableSize)));
            }

            // The measured width is passed on so the presenter can work out scrolling for the
            // overflow row.
            var scrollableOverflowPresenter = this.FindAncestorOfType<ScrollableOverflowPresenter>();
            if (scrollableOverflowPresenter != null)
                scrollableOverflowPresenter.ChildExtent = width;

            return this.CreateSize(width, height);
        }
    }
}
