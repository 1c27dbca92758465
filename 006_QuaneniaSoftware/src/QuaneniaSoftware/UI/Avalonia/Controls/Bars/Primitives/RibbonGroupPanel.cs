/*
 * Lays out the visible children of a ribbon group from left to right, with a gap between
 * neighbours and, when the orientation is Vertical, a one-pixel separator where adjoining control
 * groups ask for one. Measure adds up child widths and gaps using the same spacing rules that
 * arrange applies. Arrange places each child with animation and stores the separator bounds, which
 * Render later fills with the owner's separator brush. Arrange also passes the width it used to an
 * enclosing ScrollableOverflowPresenter. Orientation, layout mode and brush all come from Owner.
 */
using Avalonia.Media;
using Avalonia.VisualTree;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
    [System.ComponentModel.ToolboxItem(false)]
    public class RibbonGroupPanel : QuaneniaSoftware.UI.Avalonia.Controls.Primitives.AnimatedPanelBase, QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IRenderingControl
    {
        /// <summary>
        /// Separator bounds from the latest arrange pass, kept null when there are none; Render
        /// reads this list.
        /// </summary>
        List<global::Avalonia.Rect> _separatorRects;
        private enum ChildPrecedingSeparatorStatus
        {
            None = 0,
            FullExtentSeparator = 2
        }
        /// <summary>
        /// Fills each stored separator rectangle with the owner's SeparatorBrush and no pen;
        /// nothing is drawn without separators, an owner or a brush.
        /// </summary>
        void QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IRenderingControl.Render(global::Avalonia.Media.DrawingContext context)
        {
            if (_separatorRects != null)
            {
                global::Avalonia.Media.IBrush? separatorBrush = Owner?.SeparatorBrush;
                if (separatorBrush is not null)
                {
                    foreach (var rect in _separatorRects)
                    {
                        context.DrawRectangle(separatorBrush, null, rect);
                    }
                }
            }
        }
        private global::Avalonia.Layout.Orientation GetOrientation()
        {
            // Without an owner this falls back to Vertical, so separators remain possible in that
            // case.
            return Owner?.LayoutOrientation ?? global::Avalonia.Layout.Orientation.Vertical;
        }
        private global::Avalonia.Size PerformArrange(global::Avalonia.Size finalSize, global::Avalonia.Layout.Orientation orientation)
        {
            // Cleared first so separators from an earlier arrange are not drawn again.
            _separatorRects = null;
            double x = 0;
            int spacedChildCount = 0;
            double previousSpacerAfter = 0;
            var isSimplified = Owner?.LayoutMode == RibbonLayoutMode.Simplified;
            var isPerpendicular = orientation == global::Avalonia.Layout.Orientation.Vertical;
            // Indices used below, including those passed to ChildPrecedingSeparator, refer to this
            // visible-only snapshot.
            System.Collections.Generic.List<global::Avalonia.Controls.Control> visibleChildren = Children.Where(e => e.IsVisible).ToList();
            for (int n = 0; n < visibleChildren.Count; n++)
            {
                global::Avalonia.Controls.Control child = visibleChildren[n];
                BarsHelper.GetSpacerExtentAroundChild(child, out double spacerBefore, out double spacerAfter);
                // Post-increment: the first visible child gets no leading gap, and each later
                // child is considered for one.
                if (spacedChildCount++ > 0) 
                {
                    // A zero-width child gets no gap before it.
                    if (child.DesiredSize.Width > 0)
                    {
                        if (isPerpendicular && ChildPrecedingSeparator(visibleChildren, n) == ChildPrecedingSeparatorStatus.FullExtentSeparator)
                        {
                            // The margin is the larger neighbouring spacer, at least 6; e.g.
                            // spacers 4 and 8 give margin 8, the separator sits at x+8 and x
                            // advances by 17.
                            double margin = System.Math.Max(6, System.Math.Max(previousSpacerAfter, spacerBefore));
                            if (_separatorRects == null)
                            {
                                _separatorRects = new System.Collections.Generic.List<global::Avalonia.Rect>();
                            }
                            // One pixel wide, inset 7 at top and bottom; the height is clamped to
                            // zero when the final height is under 14.
                            _separatorRects.Add(new global::Avalonia.Rect(x + margin, 7, 1, (finalSize.Height - 14).ClampToNonnegative()));
                            x += 1 + (2 * margin); 
                        }
                        else
                        {
                            // Without a separator the gap is the larger spacer, at least 2.
                            x += System.Math.Max(2, System.Math.Max(previousSpacerAfter, spacerBefore)); 
                        }
                    }
                }
                global::Avalonia.Rect rec;
                // Simplified mode keeps the child's desired height and centres it vertically,
                // floored to a whole pixel (height 40, child 25 gives y 7); otherwise the child
                // stretches to the full height.
                rec = isSimplified
                    ? new global::Avalonia.Rect(x, ((finalSize.Height - child.DesiredSize.Height) / 2).Round(RoundMode.Floor), child.DesiredSize.Width, child.DesiredSize.Height) 
                    : new global::Avalonia.Rect(x, 0, child.DesiredSize.Width, finalSize.Height);
                ArrangeChildWithAnimation(child, rec, false); 
                x += child.DesiredSize.Width;
                // Remembered so the next gap can compare it with that child's spacerBefore.
                previousSpacerAfter = spacerAfter;
            }
            // Rounded up so the reported extent covers any fractional width.
            x = System.Math.Ceiling(x);
            return new global::Avalonia.Size(x, finalSize.Height); 
        }
        /// <summary>
        /// Finds the nearest visible child before index, then asks both neighbours for a vote: null
        /// when a neighbour is not a RibbonControlGroup, otherwise true or false from its
        /// SeparatorMode. A separator is placed only when neither neighbour votes false and at
        /// least one votes true; e.g. a group set to Always followed by a plain control gives true
        /// and null, so there is a separator.
        /// </summary>
        private static ChildPrecedingSeparatorStatus ChildPrecedingSeparator(System.Collections.Generic.List<global::Avalonia.Controls.Control> children, int index)
        { 
            // Index 0 or an index out of range never gets a separator.
            if (0 < index && index < children.Count)
            {
                global::Avalonia.Controls.Control previousChild = null;
                for (int n = index - 1; previousChild == null && n >= 0; n--)
                {
                    global::Avalonia.Controls.Control neighbor = children[n];
                    if (neighbor.IsVisible)
                    {
                        previousChild = neighbor;
                    }
                }
                if (previousChild != null)
                {
                    // The Stacking modes compare the variant sizes of the two neighbours; any
                    // other mode votes false.
                    bool? showSeparatorBefore = (previousChild as RibbonControlGroup)?.SeparatorMode switch
                    {
                        null => null,
                        RibbonControlGroupSeparatorMode.Always => true,
                        RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize =>
                            BarControlService.GetVariantSize(previousChild) != BarControlService.GetVariantSize(children[index]),
                        RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize =>
                            BarControlService.GetVariantSize(previousChild) == BarControlService.GetVariantSize(children[index]),
                        _ => false
                    };
                    // A false vote from the preceding child vetoes the separator without
                    // consulting the current child.
                    if (showSeparatorBefore != false)
                    {
                        bool? showSeparatorAfter = (children[index] as RibbonControlGroup)?.SeparatorMode switch
                        {
                            null => null,
                            RibbonControlGroupSeparatorMode.Always => true,
                            RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize =>
                                BarControlService.GetVariantSize(previousChild) != BarControlService.GetVariantSize(children[index]),
                            RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize =>
                                BarControlService.GetVariantSize(previousChild) == BarControlService.GetVariantSize(children[index]),
                            _ => false
                        };
                        // Two null votes, meaning neither neighbour is a control group, produce no
                        // separator.
                        if (showSeparatorAfter != false && (showSeparatorBefore == true || showSeparatorAfter == true))
                        {
                            return ChildPrecedingSeparatorStatus.FullExtentSeparator;
                        }
                    }
                }
            }
            return ChildPrecedingSeparatorStatus.None;
        }
        /// <summary>
        /// Measures each visible child and mirrors the spacing of PerformArrange, so the desired
        /// width matches the width arrange will use.
        /// </summary>
        private global::Avalonia.Size GetMinimumSize(global::Avalonia.Size availableSize, global::Avalonia.Layout.Orientation orientation)
        {
            double x = 0;
            double y = 0;
            int spacedChildCount = 0;
            double previousSpacerAfter = 0;
            var isPerpendicular = orientation == global::Avalonia.Layout.Orientation.Vertical;
            System.Collections.Generic.List<global::Avalonia.Controls.Control> visibleChildren = Children.Where(e => e.IsVisible).ToList();
            for (int n = 0; n < visibleChildren.Count; n++)
            {
                global::Avalonia.Controls.Control child = visibleChildren[n];
                // Width is unbounded so each child reports its natural width, while height stays
                // limited to what is available.
                child.Measure(new global::Avalonia.Size(double.PositiveInfinity, availableSize.Height));
                // Zero-width children add no gap, width, height or spacer.
                if (child.DesiredSize.Width > 0)
                {
                    BarsHelper.GetSpacerExtentAroundChild(child, out double spacerBefore, out double spacerAfter);
                    if (spacedChildCount++ > 0) 
                    {
                        if (isPerpendicular && ChildPrecedingSeparator(visibleChildren, n) == ChildPrecedingSeparatorStatus.FullExtentSeparator)
                        {
                            x += 1 + (2 * System.Math.Max(6, System.Math.Max(previousSpacerAfter, spacerBefore)));
                        }
                        else
                        {
                            x += System.Math.Max(2, System.Math.Max(previousSpacerAfter, spacerBefore)); 
                        }
                    }
                    x += child.DesiredSize.Width;
                    // The desired height is the tallest measured child.
                    y = System.Math.Max(y, child.DesiredSize.Height);
                    previousSpacerAfter = spacerAfter;
                }
            }
            x = System.Math.Ceiling(x); 
            return new global::Avalonia.Size(x, y);
        }
        /// <summary>
        /// Null when the templated parent is not a RibbonGroup; then orientation is Vertical,
        /// Simplified layout is off and no separators are drawn.
        /// </summary>
        internal QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup Owner => this.TemplatedParent as QuaneniaSoftware.UI.Avalonia.Controls.Bars.RibbonGroup;
        protected override global::Avalonia.Size ArrangeOverride(global::Avalonia.Size finalSize)
        {
            global::Avalonia.Layout.Orientation orientation = this.GetOrientation();
            global::Avalonia.Size actualSize = this.PerformArrange(finalSize, orientation);
            var sop = this.FindAncestorOfType<ScrollableOverflowPresenter>();
            if (sop is not null)
            {
                sop.ChildExtent = actualSize.Width;
            }
            // Returns the offered size whatever the content needs; the real content width reaches
            // the overflow presenter through ChildExtent instead.
            return finalSize;
        }
        protected override global::Avalonia.Size MeasureOverride(global::Avalonia.Size availableSize)
        {
            global::Avalonia.Layout.Orientation orientation = this.GetOrientation();
            return this.GetMinimumSize(availableSize, orientation);
        }
        public RibbonGroupPanel() { }
    }
}
