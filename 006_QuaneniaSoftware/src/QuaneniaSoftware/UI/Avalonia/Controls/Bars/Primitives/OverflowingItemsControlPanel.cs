using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
    /// <summary>
    /// Represents a base panel for presenting overflowing items control items.
    /// </summary>
    public class OverflowingItemsControlPanel : OverflowingItemsControlPanelBase, IOrientedElement
    {
        /// <summary>
        /// Identifies the <see cref="ItemSpacing"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<double> ItemSpacingProperty =
            AvaloniaProperty.Register<OverflowingItemsControlPanel, double>(
                nameof(ItemSpacing));

        /// <summary>
        /// Identifies the <see cref="Orientation"/> dependency property.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            AvaloniaProperty.Register<OverflowingItemsControlPanel, Orientation>(
                nameof(Orientation));

        /// <summary>
        /// Extent assigned to each spacer separator during arrange. It is computed in
        /// MeasureOverride and reset at the start of each measure.
        /// </summary>
        private double spacerSeparatorMaximumWidth;

        /// <summary>
        /// Invalidates the measure of the items host panel when the specified child element is in an overflow panel.
        /// </summary>
        /// <param name="element">The child element.</param>
        internal static void InvalidateMeasureForChildControlWhenOverflowed(Visual element)
        {
            // The visual-parent check below matters because an item must request a remeasure of
            // the main host panel while it sits in the overflow panel. Only the host panel decides
            // which items overflow.
            if (element is null)
                return;

            var parent = element?.GetVisualParent();
            if (parent is OverflowingItemsControlOverflowPanel itemControlOverflowPanel
                && itemControlOverflowPanel.TemplatedParent is IOverflowingBarItemsControl overflowingBarItemsControl
                && overflowingBarItemsControl.ItemsHostPanel is OverflowingItemsControlPanel itemsHostPanel)
            {
                itemsHostPanel.InvalidateMeasureForVisualAncestorPath<IOverflowingBarItemsControl>(true);
            }
        }

        /// <summary>
        /// Gets the <see cref="IOverflowingBarItemsControl"/> interface value of the associated overflowing items control.
        /// </summary>
        private IOverflowingBarItemsControl? OverflowingItemsControl => this.ItemsControl as IOverflowingBarItemsControl;

        /// <summary>
        /// Ensures the layout properties on the panel match the properties of the associated items control.
        /// </summary>
        private void EnsureLayoutProperties()
        {
            // Copies layout settings from the owning control on every measure, so the overflow
            // panel always uses the same spacing as this panel.
            var obic = this.OverflowingItemsControl;
            this.Orientation = obic?.Orientation ?? default;
            this.ItemSpacing = obic?.ItemSpacing ?? 0d;

            if (obic?.OverflowPanel is OverflowingItemsControlOverflowPanel op)
                op.ItemSpacing = this.ItemSpacing;
        }

        /// <summary>
        /// Applies any size based on variant to the specified child element.
        /// </summary>
        /// <param name="childElement">The child element on which to apply the size.</param>
        /// <remarks>The <see cref="OverflowingItemsControlPanel"/> uses this virtual method to allow derived classes to override variant sizes.  For example, specific sizes could be enforced for <see cref="ItemsControlVariant.Small"/> vs. <see cref="ItemsControlVariant.Large"/>.</remarks>
        protected virtual void ApplyVariantSize(Control childElement)
        {
        }

        /// <summary>
        /// When overridden in a derived class, measures the size of a control and its children during the arrange pass of layout.
        /// </summary>
        /// <param name="finalSize">The size to use to arrange the control and its children.</param>
        /// <returns>The actual size that is used after the control is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Spacers are arranged with the width calculated in measure instead of their
            // DesiredSize. A spacer measured at zero extent, such as one that was trimmed, stays
            // at zero.
            double desiredOffset = 0d;
            int childIndex = 0;
            foreach (Control child in this.Children)
            {
                if (child.IsVisible == false)
                    continue;

                if (childIndex++ > 0)
                    desiredOffset += this.ItemSpacing;

                double childOffset = this.GetSizeExtent(child.DesiredSize);

                if (childOffset > 0d)
                {
                    if (this.IsSpacerSeparator(child))
                    {
                        // Adjust offset to incorporate desired separator spacing size (calculated in MeasureOverride)
                        childOffset = this.spacerSeparatorMaximumWidth;
                    }
                }

                Rect arrangeRect = this.CreateRect(
                    desiredOffset,
                    0d,
                    childOffset,
                    this.GetSizeAscent(finalSize));
                child.Arrange(arrangeRect);

                desiredOffset += childOffset;
            }

            return finalSize;
        }

        /// <summary>
        /// Gets the next control when tabbing.
        /// </summary>
        /// <param name="direction">The navigation direction.</param>
        /// <param name="from">The control from which the focus is moving.</param>
        /// <param name="wrap">If true, focus will wrap to the opposite end of the control when it's reached.</param>
        /// <returns>The next control.</returns>
        protected override IInputElement? GetControl(NavigationDirection direction, IInputElement? from, bool wrap)
        {
            return this.GetControlInDirectionForOrientedPanel(direction, from, wrap);
        }

        /// <summary>
        /// Gets a value indicating whether the specified child element is a spacer separator.
        /// </summary>
        /// <param name="childElement">The child element.</param>
        /// <returns><see langword="true"/> if <paramref name="childElement"/> is a spacer separator; otherwise <see langword="false"/>.</returns>
        protected virtual bool IsSpacerSeparator(Control childElement) => false;

        /// <summary>
        /// Gets or sets the item spacing.
        /// </summary>
        public double ItemSpacing
        {
            get => this.GetValue(ItemSpacingProperty);
            set => this.SetValue(ItemSpacingProperty, value);
        }

        /// <summary>
        /// Measures the control and calculates the size of its children, as part of the layout pass.
        /// </summary>
        /// <param name="availableSize">The available size provided by the parent.</param>
        /// <returns>The resulting size of the element (and all of its child elements).</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Every item is measured and then either kept in this panel or moved to the overflow
            // panel. Once one item does not fit, every later item also overflows, so order is kept
            // across the two panels.
            this.EnsureLayoutProperties();

            var maximumExtent = this.GetSizeExtent(availableSize);

            double currentExtent = 0d;
            double maximumAscent = 0d;
            var includeOverflowSpacing = false;
            var isOverflowed = false;
            var orientation = this.Orientation;
            var isVertical = (orientation == Orientation.Vertical);
            var overflowingControl = this.OverflowingItemsControl;
            var overflowPanel = overflowingControl?.OverflowPanel;

            // Reset spacer control settings
            this.spacerSeparatorMaximumWidth = 0d;

            // All containers must exist before the loop, because this pass decides where each of
            // them goes.
            this.RealizeAllContainers();

            if (overflowingControl != null
                && overflowPanel != null)
            {
                var normalIndex = 0;
                var overflowIndex = 0;
                var lastChildOverflowed = false;

                Control? lastChildControl = null;
                var spacerSeparators = new List<Control>();

                var children = this.GetRealizedContainers();
                if (children != null)
                {
                    foreach (Control child in children)
                    {
                        // Prepare child
                        this.ApplyVariantSize(child);
                        BarControlService.SetItemLayoutOrientation(child, orientation);

                        // In vertical layout, items that do not support vertical orientation
                        // always go to overflow.
                        bool childOverflowed = isOverflowed || (isVertical && !BarControlService.GetIsVerticalLayoutOrientationSupported(child));

                        bool isSpacerSeparator = this.IsSpacerSeparator(child);
                        child.Measure(this.CreateSize(double.PositiveInfinity, this.GetSizeAscent(availableSize)));
                        double childExtent = this.GetSizeExtent(child.DesiredSize);

                        // If the last child item was overflowed and this child item is a separator, overflow this too
                        //   (This prevents separators from being shown at the start of the overflow panel)
                        if (lastChildOverflowed && child is Separator)
                            childOverflowed = true;

                        // Handle overflow condition
                        if (!childOverflowed)
                        {
                            bool childIsSeparator = child is Separator;
                            // For example, with 300 available, 280 already used, spacing 4 and a
                            // child of 20, 304 is more than 300, so the child overflows.
                            if (currentExtent + (normalIndex > 0 ? this.ItemSpacing : 0d) + childExtent > maximumExtent)
                            {
                                // Not enough room for this child
                                isOverflowed = true;
                                childOverflowed = true;
                                // A child that overflows is treated like a separator here, so a
                                // separator left at the end of the visible row gets trimmed.
                                childIsSeparator = true;
                            }

                            // If this child is a separator or is overflowed, fix a trailing separator
                            if (childIsSeparator && lastChildControl is Separator lastChildSeparator)
                            {
                                // If the last child is a separator, it won't have any content; remove its size and have it just show the line or spacing
                                currentExtent = (currentExtent - this.GetSizeExtent(lastChildSeparator.DesiredSize)).ClampToNonnegative();
                                lastChildSeparator.Measure(
                                    this.CreateSize(
                                        0d,
                                        this.GetSizeAscent(availableSize)));

                                if (this.IsSpacerSeparator(lastChildSeparator))
                                    spacerSeparators.Remove(lastChildSeparator);
                            }
                        }

                        // This is true if any child overflowed, and it stays true for the rest of
                        // the pass.
                        includeOverflowSpacing |= childOverflowed;
                        if (!childOverflowed)
                        {
                            // Measure control for non-overflow
                            this.MoveChildToThisPanel(normalIndex++, child);

                            // Handle spacing
                            if (normalIndex > 1)
                                currentExtent += this.ItemSpacing;

                            // Handle size of child
                            currentExtent += childExtent;
                            maximumAscent = Math.Max(maximumAscent, this.GetSizeAscent(child.DesiredSize));

                            if (isSpacerSeparator)
                                spacerSeparators.Add(child);

                            lastChildControl = child;
                        }
                        else
                        {
                            // Measure control for overflow
                            this.MoveChildToOverflowPanel(overflowIndex++, child);
                            // A spacer that is moved to overflow stops acting as a spacer.
                            if (isSpacerSeparator && child is BarSeparator barSeparator)
                                barSeparator.SetIsSpacer(false);

                            // The overflow panel always lays items out horizontally, so items
                            // coming from a vertical bar are set to horizontal and measured again.
                            if (orientation != Orientation.Horizontal)
                            {
                                BarControlService.SetItemLayoutOrientation(child, Orientation.Horizontal);
                                child.Measure(
                                    this.CreateSize(double.PositiveInfinity, this.GetSizeAscent(availableSize)));
                            }
                        }

                        // This is used to overflow any separator that directly follows an
                        // overflowed item.
                        lastChildOverflowed = childOverflowed;
                    }
                }

                // Set the overflowed item count on the items control
                var itemsControl = this.ItemsControl;
                // overflowIndex is the number of items moved to the overflow panel.
                if (itemsControl != null)
                    SetOverflowedItemCount(itemsControl, overflowIndex);

                // Room is reserved for one more spacing, used for the overflow area after the last
                // visible item.
                if (includeOverflowSpacing == true)
                    currentExtent += this.ItemSpacing;

                // Handle resizable spacer separator
                if (spacerSeparators.Count > 0)
                {
                    var spacerSeparatorSize = this.GetSizeExtent(spacerSeparators[0].DesiredSize); // Grab the size of the first one; they should all be the same
                    if (includeOverflowSpacing == true)
                    {
                        // If overflow is required (i.e., all separators are trimmed off), clamp the minimum size
                        this.spacerSeparatorMaximumWidth = spacerSeparatorSize;
                    }
                    else
                    {
                        // If overflow is not required and we fully fit, divide the extra space and add it to the desired separator size
                        var availableSpace = double.IsInfinity(maximumExtent) ? 0d : Math.Floor((maximumExtent - currentExtent).ClampToNonnegative() / spacerSeparators.Count); // Floor prevents overflow caused by rounding
                        this.spacerSeparatorMaximumWidth = spacerSeparatorSize + availableSpace;
                    }

                    // Mark all spacers as such
                    foreach (BarSeparator barSeparator in spacerSeparators.OfType<BarSeparator>())
                        barSeparator.SetIsSpacer(!includeOverflowSpacing);

                    // Only return the fitted size when spacers aren't being trimmed
                    if (includeOverflowSpacing == false && !double.IsInfinity(maximumExtent))
                    {
                        // When spacers expand, the panel claims the whole available extent. This
                        // relies on that extent being finite.
                        return this.CreateSize(maximumExtent, maximumAscent);   // Return fitted size
                    }
                }
            }

            return this.CreateSize(currentExtent, maximumAscent);
        }

        /// <summary>
        /// Gets the layout orientation of the panel.
        /// </summary>
        public Orientation Orientation
        {
            get => this.GetValue(OrientationProperty);
            private set => this.SetValue(OrientationProperty, value);
        }
    }
}
