/*
 * Base layout node for elements that contain other elements. Initialize builds one DocumentNode
 * per element from GetEnumerable and adds each to this node's visual and logical children; Detach
 * tears them down recursively. Measure and arrange stack the children vertically at the full
 * content width. Line, selection and caret-rectangle queries go to the child whose content range
 * holds the position, and its result is translated by that child's Bounds position into this
 * node's coordinates. Rebinding or content invalidation rebuilds the whole child list.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Layout;
using LogicalDirection = Avalonia.Controls.Documents.TextModel.LogicalDirection;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// A node whose content is the layout nodes of its element's children.
/// </summary>
public abstract class ContainerNode : DocumentNode
{
    /// <summary>
    /// Kept in the same order as GetEnumerable, which FindChild and the measure and arrange passes
    /// depend on.
    /// </summary>
    private readonly List<DocumentNode> _childNodes = new();

    protected ContainerNode(RichTextElement element)
        : base(element)
    {
    }

    public IReadOnlyList<DocumentNode> ChildNodes => _childNodes;

    /// <summary>Whether the children stand side by side (a table row) rather than stacked.</summary>
    internal virtual bool IsHorizontalPanel => false;

    /// <summary>The index of this node among its container's children, or -1.</summary>
    internal int ItemIndex { get; private set; } = -1;

    /// <summary>Whether an empty container still counts as one line.</summary>
    protected virtual bool EmitsSyntheticLineWhenChildless => false;

    /// <summary>The child elements to create layout nodes for.</summary>
    protected abstract IEnumerable<RichTextElement> GetEnumerable();

    /// <summary>
    /// Creates the children's layout nodes.
    /// </summary>
    internal virtual void Initialize()
    {
        // Detaching first keeps a rebuild from adding duplicate children.
        Detach();
        int index = 0;
        foreach (RichTextElement element in GetEnumerable())
        {
            // Create throws NotSupportedException for an element with no registered layout node,
            // and that aborts the rebuild.
            DocumentNode child = Create(element);
            child.ParentNode = this;
            // ParentNode and TextView are set before CompositionObject, because setting it calls
            // OnTextNodeChanged. For a nested container, that runs its Initialize, which passes
            // this TextView down to the grandchildren.
            child.TextView = TextView;
            if (child is ContainerNode container)
            {
                // The index counts every child, not only containers, so a container after two
                // paragraphs gets index 2.
                container.ItemIndex = index;
            }

            _childNodes.Add(child);
            VisualChildren.Add(child);
            LogicalChildren.Add(child);
            // This triggers OnTextNodeChanged only when the reference differs.
            child.CompositionObject = element.Node;
            index++;
        }

        InvalidateMeasure();
    }

    /// <summary>
    /// Removes the children's layout nodes.
    /// </summary>
    internal virtual void Detach()
    {
        foreach (DocumentNode child in _childNodes)
        {
            // Containers empty their own subtree first; their OnDetachedFromTree then calls Detach
            // again on an already cleared list.
            if (child is ContainerNode container)
            {
                container.Detach();
            }

            child.OnDetachedFromTree();
            child.ParentNode = null;
            VisualChildren.Remove(child);
            LogicalChildren.Remove(child);
        }

        _childNodes.Clear();
    }

    /// <summary>Whether a position lies in this node's content.</summary>
    internal bool ContentContainsPosition(TextPointer position)
    {
        // Missing ends count as not containing the position; both ends are inclusive.
        if (ContentStart is not { } start || ContentEnd is not { } end)
        {
            return false;
        }

        return position.Offset >= start.Offset && position.Offset <= end.Offset;
    }

    protected override void OnTextNodeChanged()
    {
        // The children are rebuilt before the base invalidates measure and visual.
        Initialize();
        base.OnTextNodeChanged();
    }

    internal override void OnContentInvalidated()
    {
        Initialize();
        base.OnContentInvalidated();
    }

    internal override void OnDetachedFromTree()
    {
        Detach();
        base.OnDetachedFromTree();
    }

    /// <summary>
    /// Every child gets the full available size rather than what is left. The result is the widest
    /// child by the summed heights; for example, children of 100x30 and 80x50 give 100x80.
    /// </summary>
    protected override Size MeasureContent(Size availableSize)
    {
        double width = 0;
        double height = 0;
        foreach (DocumentNode child in _childNodes)
        {
            child.Measure(availableSize);
            width = Math.Max(width, child.DesiredSize.Width);
            height += child.DesiredSize.Height;
        }

        return new Size(width, height);
    }

    protected override void ArrangeContent(Rect contentRect)
    {
        // Children are placed at the full content width and stacked by their desired heights,
        // starting at the content's top.
        double y = contentRect.Y;
        foreach (DocumentNode child in _childNodes)
        {
            child.Arrange(new Rect(contentRect.X, y, contentRect.Width, child.DesiredSize.Height));
            y += child.DesiredSize.Height;
        }
    }

    /// <summary>
    /// The nearest child is chosen by the distance along the stacking axis, which is horizontal for
    /// row panels and vertical otherwise; the distance is 0 when the point lies inside a child's
    /// band. Ties keep the earlier child. For example, y=120 against bands 0–50 and 60–100 gives
    /// distances 70 and 20, so the second child wins.
    /// </summary>
    internal override TextPointer? HitTestChildren(Point point)
    {
        DocumentNode? nearest = null;
        double distance = double.PositiveInfinity;
        foreach (DocumentNode child in _childNodes)
        {
            Rect bounds = child.Bounds;
            double d = IsHorizontalPanel
                ? Math.Max(0, Math.Max(bounds.Left - point.X, point.X - bounds.Right))
                : Math.Max(0, Math.Max(bounds.Top - point.Y, point.Y - bounds.Bottom));
            if (d < distance)
            {
                distance = d;
                nearest = child;
            }
        }

        if (nearest == null)
        {
            // A container without children answers with its own start.
            return ContentStart;
        }

        Rect b = nearest.Bounds;
        // The point is clamped into the chosen child's bounds so it can resolve a position; the
        // child's start is the fallback.
        var clamped = new Point(Math.Clamp(point.X, b.Left, b.Right), Math.Clamp(point.Y, b.Top, b.Bottom));
        return nearest.HitTestPoint(clamped) ?? nearest.ContentStart;
    }

    public override IEnumerable<TextLineInfo> GetLines()
    {
        // An empty container that opts in reports one zero-width line at its start. It reaches
        // from the margins to the bottom, with the height clamped at 0.
        if (_childNodes.Count == 0 && EmitsSyntheticLineWhenChildless && ContentStart is { } start)
        {
            var position = new StaticTextPointer(start.Offset, LogicalDirection.Forward);
            yield return new TextLineInfo(position, position, new Rect(GetLeftMargin(), GetTopMargin(), 0, Math.Max(0, Bounds.Height - GetTopMargin())), 0, false, this);
            yield break;
        }

        foreach (DocumentNode child in _childNodes)
        {
            foreach (TextLineInfo line in child.GetLines())
            {
                yield return Offset(line, child.Bounds.Position);
            }
        }
    }

    public override TextLineInfo? GetLineFromPosition(TextPointer position)
    {
        DocumentNode? child = FindChild(position);
        if (child?.GetLineFromPosition(position) is { } line)
        {
            return Offset(line, child.Bounds.Position);
        }

        return null;
    }

    public override IEnumerable<Rect> GetSelectionRects(TextRange selection)
    {
        foreach (DocumentNode child in _childNodes)
        {
            foreach (Rect rect in child.GetSelectionRects(selection))
            {
                yield return rect.Translate(child.Bounds.Position);
            }
        }
    }

    public override Rect? GetRectFromTextPointer(TextPointer position, LogicalDirection direction)
    {
        DocumentNode? child = FindChild(position);
        if (child?.GetRectFromTextPointer(position, direction) is { } rect)
        {
            return rect.Translate(child.Bounds.Position);
        }

        return null;
    }

    /// <summary>
    /// The child whose content holds the position; the first one when children meet at it.
    /// </summary>
    private DocumentNode? FindChild(TextPointer position)
    {
        foreach (DocumentNode child in _childNodes)
        {
            // Children without content pointers are skipped.
            if (child.ContentStart is { } start && child.ContentEnd is { } end
                && position.Offset >= start.Offset && position.Offset <= end.Offset)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the bounds are translated; positions, baseline, line-break flag and element are copied
    /// unchanged.
    /// </summary>
    private static TextLineInfo Offset(TextLineInfo line, Point by)
        => new(line.StartPosition, line.EndPosition, line.Bounds.Translate(by), line.Baseline, line.HasLineBreak, line.ContainingElement!);
}
