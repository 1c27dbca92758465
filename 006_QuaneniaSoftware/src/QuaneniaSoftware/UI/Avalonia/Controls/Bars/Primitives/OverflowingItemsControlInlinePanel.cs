using System;
using System.Linq;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
    /// <summary>
    /// Represents a base panel for presenting overflowing items control items.
    /// </summary>
    public class OverflowingItemsControlInlinePanel : Panel, IOrientedElement
    {
        /// <summary>
        /// Identifies the <see cref="ItemSpacing"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<double> ItemSpacingProperty =
            AvaloniaProperty.Register<OverflowingItemsControlInlinePanel, double>(
                nameof(ItemSpacing));

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            AvaloniaProperty.Register<OverflowingItemsControlInlinePanel, Orientation>(
                nameof(Orientation));

        /// <summary>
        /// Identifies the <c>OverflowVisibilityMode</c> attached dependency property.
        /// </summary>
        public static readonly StyledProperty<OverflowVisibilityMode> OverflowVisibilityModeProperty =
            AvaloniaProperty.RegisterAttached<Visual, OverflowVisibilityMode>(
                "OverflowVisibilityMode",
                typeof(OverflowingItemsControlInlinePanel),
                OverflowVisibilityMode.Default);

        /// <summary>
        /// Arranges the children of the control, as part of the layout pass.
        /// </summary>
        /// <param name="finalSize">The size to use to arrange the control and its children.</param>
        /// <returns>The actual size that is used after the control is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Items are laid end to end along the extent axis; each item gets the full cross-axis
            // size of the panel, and the panel always reports the size it was given.
            double desiredOffset = 0d;
            // Overflow state comes from the templated parent; with no such parent the panel
            // behaves as if nothing overflowed.
            bool overrideOverflowed = (this.TemplatedParent as IOverflowingBarItemsControl)?.IsOverflowed ?? false;

            int childIndex = 0;
            foreach (Control child in this.Children.Where(c => c.IsVisible))
            {
                // Spacing goes only between items, so n visible items get n-1 gaps. With spacing 4
                // and extents 20 and 30, the second item starts at 24.
                double spacing = (childIndex++ > 0) ? this.ItemSpacing : 0d;
                // The same mapping is used in MeasureOverride; if the two disagree, hidden items
                // would still take up room or visible ones would collapse to nothing.
                bool childVisibility = GetOverflowVisibilityMode(child) switch {
                        OverflowVisibilityMode.VisibleWhenOverflowed => overrideOverflowed,
                        OverflowVisibilityMode.CollapsedWhenOverflowed => !overrideOverflowed,
                        OverflowVisibilityMode.NeverVisible => false,
                        _ => true
                    };

                // A hidden item is arranged with zero extent but still adds its spacing, so it
                // leaves a gap of one spacing in the row.
                double childDesiredExtent = (childVisibility == true)
                    ? this.GetSizeExtent(child.DesiredSize)
                    : 0d;
                child.Arrange(
                    this.CreateRect(
                        desiredOffset + spacing,
                        0d,
                        childDesiredExtent,
                        this.GetSizeAscent(finalSize)));

                desiredOffset += spacing + childDesiredExtent;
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
            // The ItemsPresenter is sized last, from whatever room the other children leave. The
            // extent is added up twice, once for the overflowed state and once for the
            // non-overflowed state, because which one applies is only known after the presenter is
            // measured.
            double height = 0d;
            double desiredExtentNoOverflow = 0d;
            double desiredExtentWithOverflow = 0d;
            // Children are measured with unlimited extent so that they report their natural
            // length.
            var measuringChildSize = this.CreateSize(
                double.PositiveInfinity,
                this.GetSizeAscent(availableSize));

            ItemsPresenter? itemsPresenter = null;
            foreach (Control child in this.Children.Where(c => c.IsVisible))
            {
                // Only the first visible ItemsPresenter is handled specially. Any later one is
                // measured as an ordinary child.
                if (itemsPresenter == null && child is ItemsPresenter foundPresenter)
                {
                    itemsPresenter = foundPresenter;
                    continue;
                }

                // NeverVisible children are still measured so they have a DesiredSize, but they
                // add nothing to either total. Each counted child adds a spacing even when it
                // comes first, so each total holds one spacing per counted child.
                child.Measure(measuringChildSize);

                switch (GetOverflowVisibilityMode(child))
                {
                    case OverflowVisibilityMode.NeverVisible:
                        break;
                    default:
                        if (GetOverflowVisibilityMode(child) != OverflowVisibilityMode.VisibleWhenOverflowed)
                            desiredExtentNoOverflow += this.ItemSpacing + this.GetSizeExtent(child.DesiredSize);

                        if (GetOverflowVisibilityMode(child) != OverflowVisibilityMode.CollapsedWhenOverflowed)
                            desiredExtentWithOverflow += this.ItemSpacing + this.GetSizeExtent(child.DesiredSize);
                        break;
                }

                // The height uses every measured child, including ones that end up hidden.
                height = Math.Max(height, this.GetSizeAscent(child.DesiredSize));
            }

            // Handle the ItemsPresenter's size (and override visibility of child items while we're at it)
            double desiredWidth = desiredExtentNoOverflow;
            if (itemsPresenter != null)
            {
                // For example, with 300 available and 80 used by other children, the presenter is
                // offered 220. The value is never negative.
                double availableExtent = (this.GetSizeExtent(availableSize) - desiredWidth).ClampToNonnegative();
                itemsPresenter.Measure(
                    this.CreateSize(
                        availableExtent,
                        this.GetSizeAscent(availableSize)));

                // The presenter is measured first with the non-overflow total because its measure
                // can change IsOverflowed. If it then reports overflow, the presenter is measured
                // again using the larger total.
                bool isOverflowed = (this.TemplatedParent as IOverflowingBarItemsControl)?.IsOverflowed ?? false;
                if (isOverflowed)
                {
                    // Add overflow spacing not currently accounted for, yet (and re-measure itemsPresenter for what the space is now)
                    desiredWidth = desiredExtentWithOverflow;
                    availableExtent = (this.GetSizeExtent(availableSize) - desiredWidth).ClampToNonnegative();
                    itemsPresenter.Measure(
                        this.CreateSize(
                            availableExtent,
                            this.GetSizeAscent(availableSize)));
                }

                desiredWidth += this.GetSizeExtent(itemsPresenter.DesiredSize);
                height = Math.Max(height, this.GetSizeAscent(itemsPresenter.DesiredSize));

                // Adjust visibility of child items
                foreach (Control child in this.Children)
                {
                    // Items are hidden without collapsing them, by turning off focus, input and
                    // hit testing and making them transparent. This loop covers every child,
                    // including the ItemsPresenter and invisible ones, and it runs only when a
                    // presenter was found.
                    var childVisibility = GetOverflowVisibilityMode(child) switch {
                            OverflowVisibilityMode.VisibleWhenOverflowed => isOverflowed,
                            OverflowVisibilityMode.CollapsedWhenOverflowed => !isOverflowed,
                            OverflowVisibilityMode.NeverVisible => false,
                            _ => true
                        };

                    child.Focusable = childVisibility;
                    child.IsEnabled = childVisibility;
                    child.IsHitTestVisible = childVisibility;
                    child.Opacity = childVisibility ? 1d : 0d;
                }
            }

            return this.CreateSize(desiredWidth, height);
        }

        /// <summary>
        /// Gets or sets the panel's layout orientation.
        /// </summary>
        public Orientation Orientation
        {
            get => this.GetValue(OrientationProperty);
            set => this.SetValue(OrientationProperty, value);
        }

        /// <summary>
        /// Returns the overflow visibility mode of the specified object.
        /// </summary>
        /// <param name="obj">The dependency object whose overflow visibility mode is to be returned.</param>
        /// <returns>The overflow visibility mode of the specified object.</returns>
        public static OverflowVisibilityMode GetOverflowVisibilityMode(Visual obj)
        {
            return obj.GetValue(OverflowVisibilityModeProperty);
        }

        /// <summary>
        /// Sets the overflow visibility mode of the specified object.
        /// </summary>
        /// <param name="obj">The dependency object whose overflow visibility mode is to be set.</param>
        /// <param name="value">The overflow visibility mode of the specified object.</param>
        public static void SetOverflowVisibilityMode(Visual obj, OverflowVisibilityMode value)
        {
            obj.SetValue(OverflowVisibilityModeProperty, value);
        }
    }
}
