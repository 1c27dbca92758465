using System;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.Controls.Documents.TextModel;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;
namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;
/// <summary>
/// Stack-style layout (vertical by default) for non-row child sequences like
/// <see cref="Section"/> and <see cref="TableCell"/> bodies.
/// Children are measured at their natural size then stacked
/// in their declared order.
/// </summary>
public abstract class StackLayoutNode : ContainerNode
{
    private double _emptyContentHeight;
    public StackLayoutNode(RichTextElement element)
        : base(element)
    {
    }
    /// <summary>
    /// Resolves a point to a text position; returns the body start when there are no children and
    /// otherwise always picks one child, so a non-empty body yields a position or the body start.
    /// </summary>
    internal override TextPointer? HitTestChildren(Point point)
    {
        var children = ChildNodes;
        var count = children.Count;
        if (count == 0)
        {
            // Empty body - return the body-start synthetic.
            return ContentStart;
        }
        // Binary search the child whose vertical range contains point.Y.
        int lo = 0, hi = count - 1, hitIdx = -1;
        // The search assumes children are arranged top to bottom without overlap, as
        // ArrangeContent stacks them in order.
        while (lo <= hi)
        {
            var mid = lo + ((hi - lo) >> 1);
            var bounds = children[mid].Bounds;
            if (point.Y < bounds.Top)
            {
                hi = mid - 1;
            }
            else if (point.Y > bounds.Bottom)
            {
                lo = mid + 1;
            }
            else
            {
                hitIdx = mid;
                break;
            }
        }
        if (hitIdx >= 0)
        {
            var perChild = children[hitIdx].HitTestPoint(point);
            if (perChild is not null)
            {
                return perChild;
            }
        }
        // No exact hit - pick the adjacent child whose vertical range is
        // closer to point.Y. `lo` ends up pointing at the would-be inserted
        // index when the loop exits via lo > hi (point.Y outside every range).
        var insertIdx = hitIdx >= 0 ? hitIdx : lo;
        int chosenIdx;
        if (insertIdx <= 0)
        {
            chosenIdx = 0;
        }
        else if (insertIdx >= count)
        {
            chosenIdx = count - 1;
        }
        else
        {
            var above = children[insertIdx - 1].Bounds;
            var below = children[insertIdx].Bounds;
            // Both distances are non-negative here because the point lies in the gap between the
            // two children; a tie goes to the child above.
            var distAbove = point.Y - above.Bottom;
            var distBelow = below.Top - point.Y;
            chosenIdx = distAbove <= distBelow ? insertIdx - 1 : insertIdx;
        }
        var chosen = children[chosenIdx];
        var chosenBounds = chosen.Bounds;
        // Clamp the query point's Y into the chosen child's vertical band so
        // the child resolves with its own gap/overshoot fallback. Preserves
        // authored X - only the Y is synthetic.
        var clampedY = Math.Max(chosenBounds.Top, Math.Min(point.Y, chosenBounds.Bottom));
        var clampedPoint = new Point(point.X, clampedY);
        var childResult = chosen.HitTestPoint(clampedPoint);
        if (childResult is not null)
        {
            return childResult;
        }
        // Fallback: chosen child's HitTestPoint returned null even at the
        // clamped point. Project to the child's start or end based on which
        // side of its midline point.Y fell.
        var midline = chosenBounds.Top + chosenBounds.Height * 0.5;
        var preceding = point.Y <= midline ? chosen.ContentStart : chosen.ContentEnd;
        return preceding ?? ContentStart;
    }
    /// <summary>
    /// Measures children at the full available size and returns the widest width and the summed
    /// height, e.g. heights 20 and 30 give 50.
    /// </summary>
    protected override Size MeasureContent(Size availableSize)
    {
        var children = ChildNodes;
        if (children.Count == 0)
        {
            // Empty body - contribute one line-height of vertical space so
            // an empty cell still occupies a row.
            _emptyContentHeight = EstimateEmptyContentHeight();
            return new Size(0, _emptyContentHeight);
        }
        var maxW = 0.0;
        var sumH = 0.0;
        foreach (var child in children)
        {
            var layoutable = (Layoutable)child;
            layoutable.Measure(availableSize);
            var s = layoutable.DesiredSize;
            maxW = Math.Max(maxW, s.Width);
            sumH += s.Height;
        }
        return new Size(maxW, sumH);
    }
    public override Rect? GetRectFromTextPointer(TextPointer position, LogicalDirection direction)
    {
        // Empty body: synthesize a caret rect at the body's top-left with
        // one-line height so the caret lands inside the empty cell.
        if (ChildNodes.Count == 0)
        {
            if (!ContentContainsPosition(position))
            {
                return null;
            }
            var containerChrome = BorderThickness + Padding;
            // Falls back to a fresh estimate when no measure pass has stored a height yet.
            var fallbackHeight = _emptyContentHeight > 0 ? _emptyContentHeight : EstimateEmptyContentHeight();
            // Offset by border plus padding because the rect is in the node's own coordinates, not
            // the content rect's.
            return new Rect(containerChrome.Left, containerChrome.Top, 0, fallbackHeight);
        }
        return base.GetRectFromTextPointer(position, direction);
    }
    private double EstimateEmptyContentHeight()
    {
        var fontFamily = GetValue(TextElement.FontFamilyProperty);
        var fontSize = GetValue(TextElement.FontSizeProperty);
        var typeface = new Typeface(fontFamily);
        var metrics = new TextMetrics(typeface.GlyphTypeface, fontSize);
        // Ascent is negative in these metrics, so descent minus ascent is the full glyph height,
        // plus the line gap for one line.
        return metrics.Descent - metrics.Ascent + metrics.LineGap;
    }
    protected override void ArrangeContent(Rect contentRect)
    {
        var y = contentRect.Y;
        foreach (var child in ChildNodes)
        {
            // Every child gets the full content width but only its desired height, so extra
            // vertical space stays below the last child.
            var rect = new Rect(contentRect.X, y, contentRect.Width, ((Layoutable)child).DesiredSize.Height);
            ((Layoutable)child).Arrange(rect);
            y += ((Layoutable)child).DesiredSize.Height;
        }
    }
}
