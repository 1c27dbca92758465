/*
 * Displays a FlowDocument's text model as a vertically virtualized list of top-level blocks
 * ("lines") and acts as its own logical scroll target. A document change subscribes to the model's
 * events; structural events either rebuild or shift _visualLineNodes, which holds one optional
 * realized node per top-level line. Scroll offsets coming from a scroll viewer are stored as
 * pending requests (relative delta, absolute Y or target line). MeasureOverride resolves them into
 * an anchor line plus an offset, realizes and measures lines around it, and derives extent and
 * offset from that anchor; ArrangeOverride then stacks the realized nodes starting from the
 * anchor. Caret-navigation methods map between text pointers, lines and points using realized
 * nodes only, so their results depend on the last measure pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Utilities;
using Avalonia.VisualTree;

namespace Avalonia.Controls.Documents.Primitives;

/// <summary>
/// Provides shared rendering and interaction logic for read-only and editable text views.
/// </summary>
[TemplatePart("PART_ContentHost", typeof(VirtualizingContentHost))]
public class TextViewBase : TemplatedControl, ITextView, ILogicalScrollable
{
    /// <summary>
    /// Identifies the <see cref="Document"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<FlowDocument?> DocumentProperty =
        AvaloniaProperty.Register<TextViewBase, FlowDocument?>(nameof(Document));

    /// <summary>
    /// Identifies the <see cref="PagePadding"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<Thickness> PagePaddingProperty =
        AvaloniaProperty.Register<TextViewBase, Thickness>(nameof(PagePadding));

    /// <summary>
    /// Identifies the <see cref="ShowPageBounds"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<bool> ShowPageBoundsProperty =
        AvaloniaProperty.Register<TextViewBase, bool>(nameof(ShowPageBounds));

    /// <summary>
    /// Identifies the <see cref="PageBoundsBrush"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<IBrush?> PageBoundsBrushProperty =
        AvaloniaProperty.Register<TextViewBase, IBrush?>(nameof(PageBoundsBrush));

    /// <summary>
    /// Identifies the <see cref="RequestedThemeVariant"/> avalonia property.
    /// </summary>
    public static readonly StyledProperty<ThemeVariant?> RequestedThemeVariantProperty =
        ThemeVariantScope.RequestedThemeVariantProperty.AddOwner<TextViewBase>();

    /// <summary>
    /// Initializes static members of the <see cref="TextViewBase"/> class.
    /// Overrides the default background.
    /// </summary>
    static TextViewBase()
    {
        // Override the default background to be transparent.
        BackgroundProperty.OverrideDefaultValue<TextViewBase>(Brushes.Transparent);
    }

    /// <summary>
    /// Gets or sets the document to display.
    /// </summary>
    [Content]
    public FlowDocument? Document
    {
        get => GetValue(DocumentProperty);
        set => SetValue(DocumentProperty, value);
    }

    /// <summary>
    /// Gets or sets the padding applied around the document content.
    /// </summary>
    public Thickness PagePadding
    {
        get => GetValue(PagePaddingProperty);
        set => SetValue(PagePaddingProperty, value);
    }

    /// <summary>
    /// Gets or sets whether page bounds should be displayed.
    /// </summary>
    public bool ShowPageBounds
    {
        get => GetValue(ShowPageBoundsProperty);
        set => SetValue(ShowPageBoundsProperty, value);
    }

    /// <summary>
    /// Gets or sets the brush used to draw page bounds.
    /// </summary>
    public IBrush? PageBoundsBrush
    {
        get => GetValue(PageBoundsBrushProperty);
        set => SetValue(PageBoundsBrushProperty, value);
    }

    /// <summary>
    /// Gets or sets the theme variant requested for the content.
    /// </summary>
    public ThemeVariant? RequestedThemeVariant
    {
        get => GetValue(RequestedThemeVariantProperty);
        set => SetValue(RequestedThemeVariantProperty, value);
    }

    /// <summary>
    /// Gets the virtualizing content host, if it exists.
    /// </summary>
    protected VirtualizingContentHost? ContentHost => _contentHost;

    /// <summary>
    /// Gets realized nodes that were requested for current scroll offset.
    /// </summary>
    protected void GetRealizedNodes(List<DocumentNode> destination)
    {
        // The destination is cleared first so callers can reuse one list. Slots inside the
        // realized range can be null when a line's element could not be created, and those slots
        // are skipped.
        destination.Clear();

        // A negative _firstRealizedIndex means nothing is realized, for example right after a
        // document swap or after a rebuild that kept no nodes.
        if (_visualLineNodes is null || _firstRealizedIndex < 0)
            return;

        // The loop is also bounded by _documentCount because the array can be longer than the
        // current number of top-level lines.
        for (int index = _firstRealizedIndex; index <= _lastRealizedIndex && index < _documentCount; index++)
        {
            DocumentNode? node = _visualLineNodes[index];
            if (node is not null)
                destination.Add(node);
        }
    }

    /// <summary>
    /// Exposes the same realized-node snapshot to other types in the assembly without making the
    /// protected method public.
    /// </summary>
    internal void CopyRealizedNodes(List<DocumentNode> destination) => GetRealizedNodes(destination);

    /// <inheritdoc />
    Size IScrollable.Extent => _extent;

    /// <inheritdoc />
    Vector IScrollable.Offset
    {
        get => _scrollOffset;
        set
        {
            // The requested value is clamped to the current extent, but delta is taken from the
            // raw value. A request past the end of the extent therefore still records how far the
            // scroll viewer tried to move.
            var clamped = ClampOffset(value);
            double delta = value.Y - _scrollOffset.Y;
            // Moves of up to two viewport heights (never less than 64) count as relative scrolls
            // that the anchor absorbs in the next measure. With a 500 px viewport, any move within
            // ±1000 px stays relative.
            double maxDelta = Math.Max(_viewport.Height * 2, 64d);
            // When clamping leaves the offset unchanged, the offset is pinned at an edge of the
            // extent, which may be an estimate. The raw delta, capped to maxDelta, is still queued
            // so the next measure can shift the anchor and reveal content the estimated extent did
            // not cover.
            if (_scrollOffset == clamped)
            {
                // Sub-pixel deltas are ignored. While a line-targeted scroll is pending, this edge
                // nudge is dropped so it cannot disturb that request.
                if (Math.Abs(delta) < 0.01 || _pendingAnchorIndex >= 0)
                    return;

                _pendingHeightDelta += MathUtilities.Clamp(delta, -maxDelta, maxDelta);
                InvalidateMeasure();
                return;
            }

            // Small moves accumulate into _pendingHeightDelta, but only when no absolute or line
            // request is pending; a relative delta makes sense only against the previous anchor.
            if (Math.Abs(delta) <= maxDelta && double.IsNaN(_pendingAnchorY) && _pendingAnchorIndex < 0)
            {
                _pendingHeightDelta += delta;
            }
            else
            {
                // Large jumps become an absolute request. The next measure estimates the line at
                // clamped.Y from the average line height instead of walking the anchor across many
                // unmeasured lines, and any pending line target is cancelled.
                _pendingAnchorY = clamped.Y;
                _pendingHeightDelta = 0;
                _pendingAnchorIndex = -1;
            }

            // The clamped offset is stored right away so the scroll viewer sees it immediately;
            // the realized lines catch up in the next measure pass.
            _scrollOffset = clamped;
            InvalidateMeasure();
            RaiseScrollInvalidated();
        }
    }

    /// <inheritdoc />
    Size IScrollable.Viewport => _viewport;

    /// <inheritdoc />
    bool IScrollable.CanHorizontallyScroll => _allowAutoHide;

    /// <inheritdoc />
    bool IScrollable.CanVerticallyScroll => _canVerticallyScroll;

    /// <inheritdoc />
    bool ILogicalScrollable.CanHorizontallyScroll 
    { 
        // Horizontal scroll capability is stored in _allowAutoHide and reported identically
        // through both IScrollable and ILogicalScrollable.
        get => _allowAutoHide; 
        set => _allowAutoHide = value; 
    }

    /// <inheritdoc />
    bool ILogicalScrollable.CanVerticallyScroll 
    { 
        get => _canVerticallyScroll; 
        set => _canVerticallyScroll = value; 
    }

    /// <inheritdoc />
    bool ILogicalScrollable.IsLogicalScrollEnabled => true;

    /// <inheritdoc />
    Size ILogicalScrollable.ScrollSize => new(1, GetDefaultLineHeight() * 3);

    /// <inheritdoc />
    Size ILogicalScrollable.PageScrollSize => new(_viewport.Width, _viewport.Height);

    /// <inheritdoc />
    event EventHandler? ILogicalScrollable.ScrollInvalidated
    {
        // Handlers are kept in _scrollInvalidated. RaiseScrollInvalidated invokes them whenever
        // the offset or extent changes inside this class.
        add => _scrollInvalidated += value;
        remove => _scrollInvalidated -= value;
    }
    /// <inheritdoc />
    bool ILogicalScrollable.BringIntoView(Control target, Rect targetRect)
    {
        // Returns false when there is no content host or nothing is realized, because only targets
        // inside a realized line can be located.
        if (_visualLineNodes is null || _rootNode is null || _contentHost is null || _firstRealizedIndex < 0)
            return false;

        // Check if target is a child of any of our realized visual line nodes
        bool found = false;
        // Only the realized range is scanned. The target may be a line node itself or any visual
        // descendant of one.
        for (int i = _firstRealizedIndex; i <= _lastRealizedIndex && i < _documentCount; i++)
        {
            if (ReferenceEquals(_visualLineNodes[i], target) || IsChildOf(target, _visualLineNodes[i]))
            {
                found = true;
                break;
            }
        }

        if (!found)
            return false;

        // targetRect is relative to the target, so the target's origin in content-host coordinates
        // is needed to place it in the scrolled space.
        var targetPos = target.TranslatePoint(new Point(0, 0), _contentHost);
        if (targetPos is null)
            return false;

        // Convert from target's coordinate space to content host space
        var adjustedRect = targetRect.Translate(new Vector(targetPos.Value.X, targetPos.Value.Y));

        // delta stays zero when the rect fits. If the rect's bottom is below the viewport, the
        // view scrolls down just enough, e.g. bottom 650 in a 600 px viewport gives 50. A top edge
        // above that amount then overrides it, so for a rect taller than the viewport the top edge
        // wins, and a negative top scrolls up.
        double delta = 0;

        // Calculate vertical scroll delta
        if (adjustedRect.Bottom > _viewport.Height)
        {
            delta = adjustedRect.Bottom - _viewport.Height;
        }

        if (adjustedRect.Top < delta)
        {
            delta = adjustedRect.Top;
        }

        // If no scroll is needed, return false
        if (Math.Abs(delta) < 0.5)
            return false;

        // Apply the scroll delta
        ((IScrollable)this).Offset = new Vector(_scrollOffset.X, _scrollOffset.Y + delta);

        // The change went through the IScrollable setter, so it is recorded as a pending scroll
        // that the next measure applies to the anchor; true reports that this view handled the
        // request.
        return true;
    }

    /// <inheritdoc />
    Control? ILogicalScrollable.GetControlInDirection(NavigationDirection direction, Control? from)
    {
        // This view offers no directional focus lookup and returns null for every direction.
        return null;
    }

    /// <inheritdoc />
    void ILogicalScrollable.RaiseScrollInvalidated(EventArgs e)
    {
        // Lets external callers raise the same event that this class raises internally after
        // offset or extent changes.
        _scrollInvalidated?.Invoke(this, e);
    }

    /// <inheritdoc />
    TextDocument? ITextView.TextDocument => _textDocument;

    /// <inheritdoc />
    bool ITextView.IsLayoutValid => IsArrangeValid;

    /// <summary>
    /// Gets whether the view's layout is up to date.
    /// </summary>
    public bool IsLayoutValid => IsArrangeValid;

    /// <inheritdoc />
    event EventHandler? ITextView.LayoutUpdated
    {
        add => LayoutUpdated += value;
        remove => LayoutUpdated -= value;
    }

    /// <summary>
    /// Gets the caret rectangle for a text position in view coordinates.
    /// </summary>
    public Rect GetRectangleFromTextPosition(TextPointer? position, LogicalDirection direction)
    {
        // Unmappable positions yield default(Rect), a zero-size rect at the origin, rather than
        // null. Callers cannot tell "no geometry" apart from a real zero rect.
        if (position is null || _rootNode is null)
            return default;

        // An empty document still gets a caret: a zero-width rect at the page's top-left content
        // corner, one default line high. This matches the single empty line that MeasureOverride
        // reserves for an empty document.
        if (_documentCount == 0)
        {
            var padding = Padding;
            return new Rect(padding.Left + _pageOffsetX, padding.Top + PagePadding.Top, 0, GetDefaultLineHeight());
        }

        (DocumentNode? node, int lineIndex) = GetNodeFromPosition(position);
        // The line index belongs to the position's top-level ancestor. The node is null when that
        // line is currently not realized, so off-screen positions have no rectangle.
        if (node is null || lineIndex < 0)
            return default;

        // Keeps the line-array guard in place even though GetNodeFromPosition already returns the
        // node from that same slot.
        if (_visualLineNodes is null || _visualLineNodes[lineIndex] is null)
            return default;

        // The node computes the caret rect in its own coordinate space.
        Rect? rect = node.GetRectFromTextPointer(position, direction);
        if (rect is null)
            return default;

        // Translating the node's origin into this control maps the rect to view coordinates. If
        // the translation is impossible, for example when the node is not connected to this
        // control's visual tree, the untranslated local rect is returned.
        Point? origin = node.TranslatePoint(new Point(0, 0), this);
        if (origin is null)
            return rect.Value;

        return rect.Value.Translate(origin.Value);
    }

    /// <summary>
    /// Gets the text position under a point in view coordinates.
    /// </summary>
    public TextPointer? GetTextPositionFromPoint(Point point, bool snapToText)
    {
        // With no lines there is nothing to hit. Snapping picks the document start for points
        // above the control (negative Y) and the document end for all other points.
        if (_rootNode is null || _documentCount == 0)
        {
            if (!snapToText || _textDocument is null)
                return null;

            return point.Y < 0 ? _textDocument.ContentStart : _textDocument.ContentEnd;
        }

        if (_visualLineNodes is null || _firstRealizedIndex < 0)
            return null;

        // The point is moved into content-host space and then shifted by _scrollReferenceOffset,
        // the scroll requested since the last measure. Node bounds still come from the last
        // arrange, so this shift makes hits agree with the offset the scroll viewer already shows.
        Point hostPoint = TranslateToContentHost(point);
        var layoutPoint = new Point(hostPoint.X, hostPoint.Y + _scrollReferenceOffset);

        DocumentNode? firstNode = _visualLineNodes[_firstRealizedIndex];
        DocumentNode? lastNode = _visualLineNodes[_lastRealizedIndex];
        if (firstNode is null || lastNode is null)
            return null;

        // Points above the first realized line are snapped only when that line is the document's
        // first line. Otherwise the real target is off-screen and null is returned.
        if (layoutPoint.Y < firstNode.Bounds.Top)
        {
            if (_firstRealizedIndex > 0 || !snapToText)
                return null;

            // A point at or above the top edge of the page padding snaps to the first insertion
            // position. A point inside the padding band falls through and hits the first line
            // normally.
            if (layoutPoint.Y <= firstNode.Bounds.Top - PagePadding.Top)
            {
                if (_textDocument is null)
                    return null;

                // If the document has no insertion position after its start, a backward-biased
                // pointer at offset 0 is created instead.
                return _textDocument.GetNextInsertionPosition(_textDocument.ContentStart)
                    ?? _textDocument.ContentStart.CreatePointer(0, LogicalDirection.Backward);
            }
        }

        // Below the last realized line the handling is symmetric: snapping happens only when that
        // line is the document's last, and it goes to the last insertion position or a forward
        // pointer at the document length.
        if (layoutPoint.Y >= lastNode.Bounds.Bottom)
        {
            if (_lastRealizedIndex < _documentCount - 1 || !snapToText)
                return null;

            if (_textDocument is null)
                return null;

            return _textDocument.GetPreviousInsertionPosition(_textDocument.ContentEnd)
                ?? _textDocument.ContentEnd.CreatePointer(_textDocument.Length, LogicalDirection.Forward);
        }

        // The first realized line whose bottom lies below the point is the hit. The last realized
        // line catches everything further down, so a line is found whenever any realized node
        // exists.
        DocumentNode? hitNode = null;
        for (int i = _firstRealizedIndex; i <= _lastRealizedIndex && i < _documentCount; i++)
        {
            DocumentNode? node = _visualLineNodes[i];
            if (node is null)
                continue;

            if (layoutPoint.Y < node.Bounds.Bottom || i == _lastRealizedIndex)
            {
                hitNode = node;
                break;
            }
        }

        if (hitNode is null)
            return null;

        // The exact hit test is tried first. Without snapping, a miss returns null.
        TextPointer? hit = hitNode.HitTestPoint(layoutPoint);
        if (hit is not null)
            return hit;

        if (!snapToText)
            return null;

        // Clamping X handles points in the side margins. For example, x = -20 on a line spanning
        // 40..600 is retried at x = 40.
        double clampedX = MathUtilities.Clamp(layoutPoint.X, hitNode.Bounds.Left, hitNode.Bounds.Right);
        TextPointer? snapped = hitNode.HitTestPoint(new Point(clampedX, layoutPoint.Y));
        if (snapped is not null)
            return snapped;

        // As a last resort, a point in the upper half of the line maps to its start and a point in
        // the lower half to its end.
        double middle = hitNode.Bounds.Top + hitNode.Bounds.Height * 0.5;
        return layoutPoint.Y <= middle ? hitNode.ContentStart : hitNode.ContentEnd;
    }

    /// <summary>
    /// Gets the visual line that contains a text position.
    /// </summary>
    public ITextLine? GetLineFromPosition(TextPointer? position)
    {
        // Only realized lines can be resolved; for an off-screen position this returns null.
        if (position is null)
            return null;

        (DocumentNode? node, int lineIndex) = GetNodeFromPosition(position);
        if (node is null)
            return null;

        // IsContentPosition tests whether the pointer's node lies inside this block's model node.
        // Only a forward-biased pointer at the block's end offset whose node is outside the block
        // is moved to the following block.
        TextRange? range = node.ContentRange;
        if (range is not null
            && position.Offset == range.End.Offset
            && position.LogicalDirection == LogicalDirection.Forward
            && !IsContentPosition(position.InternalNode, node.CompositionObject))
        {
            // A forward position at the end of a block belongs to the next block.
            int nextIndex = lineIndex + 1;
            // If the following block is past the end or not realized, the lookup falls back to the
            // current block.
            if (nextIndex < _documentCount && _visualLineNodes is not null)
            {
                DocumentNode? nextNode = _visualLineNodes[nextIndex];
                if (nextNode is not null)
                {
                    TextLineInfo? nextLine = nextNode.GetLineFromPosition(position);
                    if (nextLine.HasValue && nextLine.Value.IsValid)
                        return (ITextLine)nextLine.Value;
                }
            }
        }

        // TextLineInfo is a nullable struct converted to ITextLine. IsValid filters out positions
        // the node could not place on any of its lines.
        TextLineInfo? line = node.GetLineFromPosition(position);
        if (line.HasValue && line.Value.IsValid)
            return (ITextLine)line.Value;

        return null;
    }

    /// <summary>
    /// Gets the line that follows the specified line.
    /// </summary>
    public ITextLine? GetNextLine(ITextLine? currentLine)
    {
        // Step order: empty lines jump to the next sibling block, block-edge lines jump to the
        // adjacent block, and all other lines probe the position just past their end.
        if (currentLine is null || _textDocument is null)
            return null;

        // A zero-length line cannot be left by offset arithmetic, so it steps to the start of the
        // next sibling block.
        if (currentLine.Length == 0)
            return GetEmptyLineAtOrAfterCore(currentLine);

        // A line at the end of its block continues directly into the next block's first line.
        if (TryGetAdjacentBlockLine(currentLine, true, out ITextLine? adjacentLine))
            return adjacentLine;

        // A forward-biased pointer at the current line's end offset normally resolves to the next
        // wrapped line within the same block.
        TextPointer? next = _textDocument.CreatePointer(currentLine.EndPosition.Offset, LogicalDirection.Forward);
        if (next is null)
            return null;

        ITextLine? nextLine = GetLineFromPosition(next);
        if (nextLine is null)
            return null;

        // If that pointer resolves back to the same line (same offsets and same element), the
        // probe moves one character further. If it still finds the same line, there is no next
        // line and null is returned.
        if (IsLineOrderSwapped(currentLine, nextLine))
        {
            int offset = currentLine.EndPosition.Offset + 1;
            // A probe past the document length is refused.
            if (offset > _textDocument.Length)
                return null;

            TextPointer? after = _textDocument.CreatePointer(offset, LogicalDirection.Forward);
            if (after is null)
                return null;

            nextLine = GetLineFromPosition(after);
            if (nextLine is not null && IsLineOrderSwapped(currentLine, nextLine))
                return null;
        }

        return nextLine;
    }

    /// <summary>
    /// Gets the line that precedes the specified line.
    /// </summary>
    public ITextLine? GetPreviousLine(ITextLine? currentLine)
    {
        // Mirrors GetNextLine but walks backward, with an extra check for an empty preceding
        // sibling.
        if (currentLine is null || _textDocument is null)
            return null;

        // An empty line steps to the previous sibling block through the block start's
        // previous-sibling pointer.
        if (currentLine.Length == 0)
            return GetEmptyLineAtOrBeforeCore(currentLine);

        // When the model node just before this block in its parent has an empty span, the previous
        // line is resolved from the previous-sibling pointer of the block start. This keeps the
        // empty block reachable.
        if (currentLine.ContainingElement is DocumentNode node)
        {
            TextNode? textNode = node.CompositionObject;
            if (textNode is not null && textNode.Parent is not null)
            {
                int index = textNode.GetIndexInParent();
                if (index > 0 && textNode.Parent.ChildNodes[index - 1].Span.Length == 0)
                    return GetEmptyLineAtOrBeforeCore(currentLine);
            }
        }

        // A line at the start of its block moves into the adjacent previous block.
        if (TryGetAdjacentBlockLine(currentLine, false, out ITextLine? adjacentLine))
            return adjacentLine;

        // A backward-biased pointer at the line's start offset normally resolves to the previous
        // wrapped line of the same block.
        TextPointer? previous = _textDocument.CreatePointer(currentLine.StartPosition.Offset, LogicalDirection.Backward);
        if (previous is null)
            return null;

        ITextLine? previousLine = GetLineFromPosition(previous);
        if (previousLine is null)
            return null;

        // If the probe resolves to the same line, it moves one character further back; an offset
        // below 0 or a second identical result yields null.
        if (IsLineOrderSwapped(currentLine, previousLine))
        {
            int offset = currentLine.StartPosition.Offset - 1;
            if (offset < 0)
                return null;

            TextPointer? before = _textDocument.CreatePointer(offset, LogicalDirection.Backward);
            if (before is null)
                return null;

            previousLine = GetLineFromPosition(before);
            if (previousLine is not null && IsLineOrderSwapped(currentLine, previousLine))
                return null;
        }

        return previousLine;
    }

    /// <summary>
    /// Gets the line of the neighbouring block when the line sits on the edge of its block.
    /// </summary>
    private bool TryGetAdjacentBlockLine(ITextLine line, bool forward, out ITextLine? adjacentLine)
    {
        // Returns false, with adjacentLine null, whenever the line is not at the edge of its block
        // in the requested direction or no usable sibling exists.
        adjacentLine = null;

        if (_textDocument is null || line.ContainingElement is not DocumentNode node)
            return false;

        TextPointer? start = node.ContentStart;
        TextPointer? end = node.ContentEnd;
        if (start is null || end is null)
            return false;

        // Forward needs the line's end to equal the block's ContentEnd; backward needs the line's
        // start to equal the block's ContentStart.
        if (forward)
        {
            if (line.EndPosition.Offset != end.Offset)
                return false;
        }
        else if (line.StartPosition.Offset != start.Offset)
        {
            return false;
        }

        // Both directions ask for the sibling relative to the block's ContentStart.
        TextPointer? sibling = forward
            ? _textDocument.GetNextSiblingPointer(start)
            : _textDocument.GetPreviousSiblingPointer(start);
        if (sibling is null)
            return false;

        TextNode? siblingNode = _textDocument.ResolveNode(sibling);
        if (siblingNode is null)
            return false;

        TextPointer? target = sibling;
        // When moving backward into a non-empty sibling, the lookup uses the pointer from
        // GetBackwardPointer for that sibling. An empty sibling is looked up at its sibling
        // pointer itself.
        if (!forward && siblingNode.Span.Length > 0)
            target = _textDocument.GetBackwardPointer(siblingNode);

        adjacentLine = GetLineFromPosition(target);
        return adjacentLine is not null;
    }

    /// <summary>
    /// Gets the position at the start of the line containing a text position.
    /// </summary>
    public TextPointer? GetPositionAtLineStart(TextPointer? position)
    {
        // Resolution goes through GetLineFromPosition, so an unrealized position yields null.
        ITextLine? line = GetLineFromPosition(position);
        if (line is null || _textDocument is null)
            return null;

        // An empty line maps to its block's ContentStart when one exists.
        if (line.Length == 0 && line.ContainingElement is DocumentNode node)
        {
            TextPointer? start = node.ContentStart;
            if (start is not null)
                return start;
        }

        // A new pointer is created from the line's start offset and direction, so the caller does
        // not share the line's own pointer.
        return _textDocument.CreatePointer(line.StartPosition.Offset, line.StartPosition.Direction);
    }

    /// <summary>
    /// Gets the position at the end of the line containing a text position.
    /// </summary>
    public TextPointer? GetPositionAtLineEnd(TextPointer? position)
    {
        ITextLine? line = GetLineFromPosition(position);
        if (line is null || _textDocument is null)
            return null;

        if (line.Length == 0 && line.ContainingElement is DocumentNode node)
        {
            TextPointer? end = node.ContentEnd;
            if (end is not null)
                return end;
        }

        // A line without a line break ends with a backward-biased pointer, so the caret stays at
        // the end of that wrapped line instead of the start of the next. A line that ends in a
        // break keeps its own end direction.
        LogicalDirection direction = line.HasLineBreak ? line.EndPosition.Direction : LogicalDirection.Backward;
        return _textDocument.CreatePointer(line.EndPosition.Offset, direction);
    }

    /// <summary>
    /// Gets the position on a line nearest to a horizontal coordinate.
    /// </summary>
    public TextPointer? GetPositionAtLineX(ITextLine? line, double x)
    {
        // Tries, in order: a sibling in a horizontal container, an empty line's start, a node hit
        // at the line's vertical center, and finally the start or end of the block.
        if (line is null || _textDocument is null)
            return null;

        // For a line inside a horizontally laid-out container, x may fall in a different sibling
        // of that container. That sibling is hit-tested first at the line's vertical center.
        if (line.ContainingElement is DocumentNode containingNode)
        {
            double centerY = line.Bounds.Top + line.Bounds.Height * 0.5;
            TextPointer? horizontalHit = HitTestHorizontal(containingNode, x, centerY);
            if (horizontalHit is not null)
                return horizontalHit;
        }

        if (line.Length == 0 && line.ContainingElement is DocumentNode emptyNode)
        {
            TextPointer? start = emptyNode.ContentStart;
            if (start is not null)
                return start;
        }

        // X is clamped into the line's bounds and Y fixed to the line's middle, so the hit lands
        // on this line even for an x outside it.
        double clampedX = MathUtilities.Clamp(x, line.Bounds.Left, line.Bounds.Right);
        double lineCenterY = line.Bounds.Top + line.Bounds.Height * 0.5;
        var target = new Point(clampedX, lineCenterY);

        if (line.ContainingElement is not DocumentNode node)
            return GetTextPositionFromPoint(target, true);

        // The point is translated into the node's parent, or into the content host for a top-level
        // line, before the node's hit test runs.
        Point? localPoint = node.ParentNode is { } parent
            ? this.TranslatePoint(target, parent)
            : TranslateToContentHost(target);

        if (localPoint is null)
            return GetTextPositionFromPoint(target, true);

        // A forward hit at the end of a wrapped line is turned into a backward pointer at the same
        // offset.
        TextPointer? hit = node.HitTestPoint(localPoint.Value);
        if (hit is not null)
        {
            // Without a line break the end of a wrapped line belongs to this line.
            if (!line.HasLineBreak
                && hit.Offset == line.EndPosition.Offset
                && hit.LogicalDirection == LogicalDirection.Forward)
            {
                return hit.CreatePointer(hit.Offset, LogicalDirection.Backward);
            }

            return hit;
        }

        // If the node reports no hit, the block's start or end is chosen by which half of the
        // block the point lies in.
        Rect bounds = node.Bounds;
        double middle = bounds.Top + bounds.Height * 0.5;
        return localPoint.Value.Y <= middle ? node.ContentStart : node.ContentEnd;
    }

    /// <summary>
    /// Gets the line at the position, or the first realized line after it.
    /// </summary>
    public ITextLine? GetVisibleLineAtOrAfter(TextPointer? position)
    {
        // Only realized lines are searched. Null is returned when nothing is realized.
        if (position is null || _textDocument is null || _visualLineNodes is null || _firstRealizedIndex < 0)
            return null;

        ITextLine? line = GetLineFromPosition(position);
        if (line is not null)
            return line;

        for (int i = _firstRealizedIndex; i <= _lastRealizedIndex && i < _documentCount; i++)
        {
            DocumentNode? node = _visualLineNodes[i];
            if (node is null)
                continue;

            // The first realized block whose range ends at or after the position supplies its
            // first line, found with a forward pointer at the block's start.
            TextRange? range = node.ContentRange;
            if (range is null || range.End.Offset < position.Offset)
                continue;

            TextPointer? start = range.Start.CreatePointer(range.Start.Offset, LogicalDirection.Forward);
            if (start is null)
                continue;

            TextLineInfo? lineInfo = node.GetLineFromPosition(start);
            if (lineInfo.HasValue && lineInfo.Value.IsValid)
                return (ITextLine)lineInfo.Value;
        }

        return null;
    }

    /// <summary>
    /// Scrolls so that the block containing a text position is visible.
    /// </summary>
    public void EnsurePositionVisible(TextPointer? position)
    {
        // Nothing happens for an empty document or a null position.
        if (position is null || _rootNode is null || _documentCount == 0)
            return;

        // Walks up to the top-level block holding the position, because that is the unit that is
        // realized, anchored and scrolled.
        TextNode lineNode = position.InternalNode;
        while (lineNode.Parent is not null && !lineNode.Parent.IsRootCompositionObject)
        {
            lineNode = lineNode.Parent;
        }

        // A block that cannot be found among the root's children is ignored.
        int lineIndex = FindCompositionLineIndex(_rootNode, lineNode);
        if (lineIndex < 0)
            return;

        DocumentNode? node = _visualLineNodes is not null && lineIndex < _documentCount ? _visualLineNodes[lineIndex] : null;
        // The exact-distance path is used only when no absolute or line request is pending,
        // because otherwise node bounds do not reflect where the view is heading.
        if (node is not null && double.IsNaN(_pendingAnchorY) && _pendingAnchorIndex < 0)
        {
            // The line is realized: scroll by the exact distance.
            double pendingOffset = _scrollReferenceOffset;
            // Node bounds are from the last arrange. Subtracting the pending scroll gives where
            // the block will sit once that scroll is applied. Example: a block spanning 700..730
            // in a 600 px viewport with no pending scroll gives delta 130.
            double top = node.Bounds.Top - pendingOffset;
            double bottom = node.Bounds.Bottom - pendingOffset;

            double delta = 0;
            if (bottom > _viewport.Height)
                delta = bottom - _viewport.Height;

            if (top < delta)
                delta = top;

            if (Math.Abs(delta) < 0.5)
                return;

            ((IScrollable)this).Offset = new Vector(_scrollOffset.X, _scrollOffset.Y + delta);
            return;
        }

        // For an unrealized block, the direction relative to the current anchor (or pending
        // target) decides alignment. A block below is aligned to the viewport bottom, a block
        // above to the viewport top.
        int currentIndex = _pendingAnchorIndex >= 0 ? _pendingAnchorIndex : _anchorIndex;
        ScrollToLine(lineIndex, lineIndex > currentIndex);
    }

    /// <summary>
    /// Requests a scroll to a line that is not realized yet.
    /// </summary>
    private void ScrollToLine(int lineIndex, bool alignToBottom)
    {
        // Replaces any relative or absolute request with a line request that
        // EnsureMeasuredLineRange consumes on the next measure.
        _pendingAnchorIndex = lineIndex;
        _pendingAnchorForceReset = alignToBottom;
        _pendingHeightDelta = 0;
        _pendingAnchorY = double.NaN;

        var estimatedOffset = ClampOffset(new Vector(_scrollOffset.X, PagePadding.Top + lineIndex * _estimatedLineHeight));
        if (_scrollOffset != estimatedOffset)
        {
            _scrollOffset = estimatedOffset;
            RaiseScrollInvalidated();
        }

        // Measure is invalidated even when the estimated offset did not change, because the line
        // request itself must be processed.
        InvalidateMeasure();
    }

    /// <summary>
    /// Applies template and resolves content host.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // Realized line nodes are added to, slotted in and removed from this host. Until a
        // template is applied, the host-dependent operations do nothing.
        _contentHost = e.NameScope.Get<VirtualizingContentHost>("PART_ContentHost");
    }

    /// <summary>
    /// Measures the realized lines and updates the scroll extent.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        // Two modes: bounded sizes virtualize around the anchor, while any infinite constraint
        // measures every line. Both modes finish by updating the extent and offset and by
        // measuring the template child.
        var padding = Padding;
        bool widthUnconstrained = double.IsPositiveInfinity(availableSize.Width);
        bool heightUnconstrained = double.IsPositiveInfinity(availableSize.Height);
        bool hasInfiniteConstraint = widthUnconstrained || heightUnconstrained;

        // The viewport is the available size minus the control's Padding. An infinite dimension
        // yields 0 here and is replaced later by the content's own size.
        _viewport = new(
            widthUnconstrained ? 0 : Math.Max(0, availableSize.Width - padding.Left - padding.Right),
            heightUnconstrained ? 0 : Math.Max(0, availableSize.Height - padding.Top - padding.Bottom));

        // With unbounded width, the page starts at the left page padding and lines are measured
        // with infinite width. Otherwise UpdatePageGeometry derives the page width and its
        // centering.
        if (widthUnconstrained)
        {
            var initialPadding = PagePadding;
            _pageOffsetX = initialPadding.Left;
            _pageWidth = double.PositiveInfinity;
        }
        else
        {
            UpdatePageGeometry();
        }

        // Update anchor if document structure changed outside of index notifications.
        if (_rootNode is not null && _rootNode.ChildNodes.Count != _documentCount)
            UpdateVisualLineNodes();

        // Handle null or empty document.
        if (_rootNode is null || _documentCount == 0)
        {
            // Empty or missing document: the anchor is reset and one default-height line is
            // reserved inside the page padding. Padding 10/10 and an 18 px line give an extent
            // height of 38.
            ClearRealizedRange();

            _useEstimatedHeights = false;

            // Use PagePadding for consistency with normal layout
            var pagePadding = PagePadding;
            double lineHeight = GetDefaultLineHeight();
            double totalHeight = pagePadding.Top + lineHeight + pagePadding.Bottom;

            // Under an unbounded height, the viewport takes that reserved height, so the content
            // does not need to scroll.
            _viewport = new(
                widthUnconstrained ? 0 : _viewport.Width,
                heightUnconstrained ? totalHeight : _viewport.Height);

            UpdateExtent(0, totalHeight);

            var emptyOffset = ClampOffset(_scrollOffset);
            if (_scrollOffset != emptyOffset)
            {
                _scrollOffset = emptyOffset;
                RaiseScrollInvalidated();
            }

            if (widthUnconstrained)
            {
                _pageWidth = 0;
                _pageOffsetX = pagePadding.Left;
            }

            // Unbounded width asks only for the padding. Bounded width takes all available width
            // but returns the control padding as the desired width.
            double requestWidth = widthUnconstrained
                ? padding.Left + padding.Right + pagePadding.Left + pagePadding.Right
                : availableSize.Width;

            double requestHeight = totalHeight + padding.Top + padding.Bottom;
            PropagateSizeToContent(new Size(requestWidth, heightUnconstrained ? requestHeight : availableSize.Height));

            // Records the offset that this layout pass was built for. _scrollReferenceOffset
            // measures later pending scroll against it.
            _lastViewportHeight = _scrollOffset.Y;

            return new Size(
                widthUnconstrained ? requestWidth : padding.Left + padding.Right,
                requestHeight);
        }

        double measuredMaxWidth = 0;
        // _useEstimatedHeights also tells ArrangeOverride to stack lines from the page top minus
        // the scroll offset instead of from the anchor.
        _useEstimatedHeights = hasInfiniteConstraint;

        if (hasInfiniteConstraint)
        {
            // Unbounded measure requested by parent: measure all lines to report the true desired size.
            ClearMeasuredLinesOutside(0, _documentCount - 1);
            AttachMeasuredLinesInRange(0, _documentCount - 1, _pageWidth);
            
            for (int i = 0; i < _documentCount; i++)
            {
                DocumentNode? node = _visualLineNodes![i];
                if (node is null)
                    continue;

                // Nodes created by AttachMeasuredLinesInRange above do not feed the line-height
                // average. Slots whose element could not be created remain null and are skipped.
                node.Measure(new Size(_pageWidth, double.PositiveInfinity));
                measuredMaxWidth = Math.Max(measuredMaxWidth, node.DesiredSize.Width);
            }

            // In this mode the whole document counts as realized.
            _firstRealizedIndex = 0;
            _lastRealizedIndex = _documentCount - 1;
        }
        else
        {
            // Normal virtualization: only measure visible lines
            (_firstRealizedIndex, _lastRealizedIndex) = EnsureMeasuredLineRange(ref measuredMaxWidth);
        }

        // With unbounded width, the widest line sets both the content width and the page width.
        // Under a bounded width the content width only grows, so the horizontal extent does not
        // shrink when narrower lines scroll into view.
        if (widthUnconstrained)
        {
            _documentContentWidth = measuredMaxWidth;
            _pageWidth = measuredMaxWidth;
        }
        else
        {
            _documentContentWidth = Math.Max(_documentContentWidth, measuredMaxWidth);
        }

        // In virtualized mode the offset is recomputed from the anchor, which makes the anchor the
        // source of truth that _scrollOffset follows. In unbounded mode the current offset is
        // kept.
        double totalScrollable = hasInfiniteConstraint ? _scrollOffset.Y : GetTotalDocumentHeight();
        // The extent is exact only when the realized lines reach the document end; otherwise it is
        // estimated from the average line height.
        double extentHeight = GetExtentHeightFromVirtualizedMeasurement(totalScrollable);

        if (hasInfiniteConstraint)
        {
            _viewport = new(
                widthUnconstrained ? _documentContentWidth : _viewport.Width,
                heightUnconstrained ? extentHeight : _viewport.Height);

            // An unbounded pass lays out the whole document, so any pending scroll requests are
            // discarded.
            _pendingHeightDelta = 0;
            _pendingAnchorY = double.NaN;
            _pendingAnchorIndex = -1;
        }

        UpdateExtent(_documentContentWidth, extentHeight);

        if (hasInfiniteConstraint)
        {
            var streamingOffset = ClampOffset(_scrollOffset);
            if (_scrollOffset != streamingOffset)
            {
                _scrollOffset = streamingOffset;
                RaiseScrollInvalidated();
            }
        }
        else
        {
            // The anchor-derived offset is clamped to the new extent and published only when it
            // differs, which avoids extra ScrollInvalidated events.
            var clamped = ClampOffset(new Vector(_scrollOffset.X, totalScrollable));
            if (_scrollOffset != clamped)
            {
                _scrollOffset = clamped;
                RaiseScrollInvalidated();
            }
        }

        // From here on, pending scroll deltas are measured relative to this offset.
        _lastViewportHeight = _scrollOffset.Y;

        var finalPadding = PagePadding;
        // Unbounded width asks for the widest line plus page and control padding. Under a bounded
        // height, the desired height never exceeds the extent, so a short document can make the
        // control shorter than the available space.
        double reqWidth = widthUnconstrained
            ? measuredMaxWidth + finalPadding.Left + finalPadding.Right + padding.Left + padding.Right
            : availableSize.Width;
        double reqHeight = heightUnconstrained
            ? _extent.Height + padding.Top + padding.Bottom
            : Math.Min(availableSize.Height, _extent.Height);
        // The template child receives the available size on bounded axes and the computed request
        // on unbounded ones.
        PropagateSizeToContent(new Size(widthUnconstrained ? reqWidth : availableSize.Width, heightUnconstrained ? reqHeight : availableSize.Height));

        return new Size(reqWidth, reqHeight);
    }

    /// <summary>
    /// Arranges the control and layouts elements within view.
    /// </summary>
    protected override Size ArrangeOverride(Size finalSize)
    {
        // The template child always gets the full final size, even when there are no lines to
        // place.
        PropagateArrangeToContent(finalSize);
        
        if (_visualLineNodes is null || _rootNode is null || _contentHost is null || _firstRealizedIndex < 0)
            return finalSize;

        // Lines are placed in content-host coordinates inside the page column; the anchor decides
        // where the first realized line starts.
        double currentY;
        if (_useEstimatedHeights)
        {
            // Unbounded mode realizes every line, so the first line starts at the top page padding
            // minus the scroll offset.
            currentY = PagePadding.Top - _scrollOffset.Y;
        }
        else
        {
            currentY = -_anchorVerticalDelta;
            for (int i = _anchorIndex - 1; i >= _firstRealizedIndex; i--)
            {
                currentY -= _visualLineNodes[i]?.DesiredSize.Height ?? _estimatedLineHeight;
            }
        }

        // Each line gets the page's x offset and width. A missing node is not arranged but still
        // advances by the estimated height, which keeps later lines in place.
        for (int i = _firstRealizedIndex; i <= _lastRealizedIndex && i < _documentCount; i++)
        {
            DocumentNode? node = _visualLineNodes[i];

            double height = node?.DesiredSize.Height ?? _estimatedLineHeight;

            node?.Arrange(new Rect(_pageOffsetX, currentY, _pageWidth, height));

            currentY += height;
        }

        return finalSize;
    }

    /// <summary>
    /// Gets the default line height from text element properties.
    /// </summary>
    private double GetDefaultLineHeight()
    {
        // The value is cached until FontFamily or FontSize changes and OnPropertyChanged resets
        // the cache to 0.
        if (_cachedLineHeight > 0)
            return _cachedLineHeight;

        // Calculate from font properties
        var fontFamily = GetValue(TextElement.FontFamilyProperty);
        var fontSize = GetValue(TextElement.FontSizeProperty);

        var typeface = new Typeface(fontFamily);
        var metrics = new Media.TextFormatting.TextMetrics(typeface.GlyphTypeface, fontSize);
        // Line height is descent minus ascent plus line gap for the inherited font family at the
        // inherited font size.
        _cachedLineHeight = metrics.Descent - metrics.Ascent + metrics.LineGap;
        
        return _cachedLineHeight;
    }

    /// <summary>
    /// Propagates the measure size to the child layout element.
    /// </summary>
    private void PropagateSizeToContent(Size size)
    {
        // Only the first visual child, the template root, is measured. The host's
        // _suppressArrangeMeasure flag is set for the call and reset in finally, so an exception
        // during Measure cannot leave it set.
        if (VisualChildren.Count <= 0)
            return;

        if (VisualChildren[0] is Layoutable layoutable)
        {
            if (_contentHost is not null)
                _contentHost._suppressArrangeMeasure = true;

            try
            {
                layoutable.Measure(size);
            }
            finally
            {
                if (_contentHost is not null)
                    _contentHost._suppressArrangeMeasure = false;
            }
        }
    }

    /// <summary>
    /// Propagates the final arrange to the child layout element.
    /// </summary>
    private void PropagateArrangeToContent(Size size)
    {
        if (VisualChildren.Count <= 0)
            return;

        if (VisualChildren[0] is Layoutable layoutable)
            layoutable.Arrange(new Rect(size));
    }

    /// <summary>
    /// A fixed page width narrower than the viewport is centered. Example: viewport 1000, page 800,
    /// page padding 40/40 gives an offset of 100 + 40 = 140 and an inner width of 720. Without a
    /// fixed width, the page fills the viewport.
    /// </summary>
    private void UpdatePageGeometry()
    {
        var padding = PagePadding;
        double availableWidth = _viewport.Width;

        double targetWidth;
        if (_textDocument is not null && _textDocument.IsPageWidthFixed && _textDocument.PageWidth.HasValue)
        {
            targetWidth = Math.Min(_textDocument.PageWidth.Value, availableWidth);
        }
        else
        {
            targetWidth = availableWidth;
        }

        double innerWidth = Math.Max(0, targetWidth - padding.Left - padding.Right);
        double emptySpace = Math.Max(0, (availableWidth - targetWidth) / 2d);

        _pageOffsetX = emptySpace + padding.Left;
        _pageWidth = innerWidth;
    }

    /// <summary>
    /// Handles property changes.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        // Property changes are routed by type: the document is rewired, padding remeasures,
        // page-bound settings repaint and font changes drop the cached line height.
        base.OnPropertyChanged(change);

        if (change.Property == DocumentProperty)
        {
            OnDocumentChanged(change.OldValue as FlowDocument, change.NewValue as FlowDocument);
        }
        else if (change.Property == PagePaddingProperty)
        {
            // Page padding shifts every line and changes the extent, so a full measure is needed.
            InvalidateMeasure();
        }
        else if (change.Property == ShowPageBoundsProperty || 
                 change.Property == PageBoundsBrushProperty)
        {
            // Page-bound settings affect only drawing, so a redraw is enough.
            InvalidateVisual();
        }
        else if (change.Property == TextElement.FontFamilyProperty ||
                 change.Property == TextElement.FontSizeProperty)
        {
            // Invalidate cached line height when font properties change
            _cachedLineHeight = 0;
        }
    }
    
    /// <summary>
    /// Page bounds are drawn after the base render so they appear over the background.
    /// </summary>
    public override void Render(DrawingContext context)
    {
        base.Render(context);
        
        if (ShowPageBounds)
            RenderPageBounds(context);
    }
    
    /// <summary>
    /// Works in control coordinates. pageLeft and pageRight are the edges of the text column, and
    /// marginLeft and marginRight are the outer page edges including the page padding.
    /// </summary>
    private void RenderPageBounds(DrawingContext context)
    {
        var padding = PagePadding;
        var contentPadding = Padding;
        var brush = PageBoundsBrush;
        if (brush is null)
            return;
        
        // Visible content height inside padding
        double pageTop = contentPadding.Top;
        double pageBottom = Bounds.Height - contentPadding.Bottom;
        double pageHeight = pageBottom - pageTop;
        
        // Content area left/right edges (inside control padding, ignoring horizontal scroll)
        double contentLeft = contentPadding.Left;
        double contentRight = Bounds.Width - contentPadding.Right;
        // Nothing is drawn when the control has no room inside its Padding.
        if (pageHeight <= 0 || contentRight <= contentLeft)
            return;
        
        // Margin lines are inset from the page edges.
        double pageLeft = contentLeft + _pageOffsetX;
        double pageRight = pageLeft + _pageWidth;
        double marginLeft = pageLeft - padding.Left;
        double marginRight = pageRight + padding.Right;

        double pageTopY = pageTop;
        double pageBottomY = pageBottom;
        
        // Any positive page padding switches from a solid outline to dashed margin lines.
        bool hasMargins = padding.Left > 0 || padding.Top > 0 || padding.Right > 0 || padding.Bottom > 0;

        // Outline a fixed-width page that has no margins.
        if (_textDocument?.IsPageWidthFixed == true
            && _textDocument.PageWidth.HasValue
            && !hasMargins
            && marginLeft > contentLeft + 0.5)
        {
            // A solid outline is drawn for a fixed-width page without page padding, and only when
            // side space exists (the page starts more than half a pixel right of the content
            // edge).
            var pen = new Pen(brush, 1, lineCap: PenLineCap.Flat, lineJoin: PenLineJoin.Miter, miterLimit: 10);
            var rect = new Rect(marginLeft, pageTopY, marginRight - marginLeft, pageBottomY - pageTopY);
            context.DrawRectangle(pen, rect);
        }
        
        // Draw left and right margin lines whenever a margin has size
        if (hasMargins)
        {
            // Margin lines use a dashed pen of 4 units on and 3 off. Each vertical line is drawn
            // only when its margin is wider than half a pixel.
            var dashStyle = new DashStyle(new double[] { 4, 3 }, 0);
            var marginPen = new Pen(brush, 1, lineCap: PenLineCap.Flat, lineJoin: PenLineJoin.Miter, miterLimit: 10)
            {
                DashStyle = dashStyle
            };
            
            if (padding.Left > 0 && pageLeft > marginLeft + 0.5)
                context.DrawLine(marginPen, new Point(pageLeft, pageTopY), new Point(pageLeft, pageBottomY));
            
            if (padding.Right > 0 && pageRight < marginRight - 0.5)
                context.DrawLine(marginPen, new Point(pageRight, pageTopY), new Point(pageRight, pageBottomY));
            
            // The top margin line needs the document's first line to be realized. It follows that
            // line's top edge, so it scrolls with the content and is skipped once outside the
            // visible band.
            if (padding.Top > 0 && _visualLineNodes is not null && _firstRealizedIndex == 0 && _visualLineNodes[0] is not null)
            {
                double topY = pageTop + _visualLineNodes[0]!.Bounds.Top;
                if (topY > pageTopY && topY < pageBottomY)
                {
                    double horizontalLeft = Math.Max(marginLeft, contentLeft);
                    double horizontalRight = Math.Min(marginRight, contentRight);
                    context.DrawLine(marginPen, new Point(horizontalLeft, topY), new Point(horizontalRight, topY));
                }
            }
            // The bottom margin line likewise needs the last line to be realized and follows its
            // bottom edge.
            if (padding.Bottom > 0 && _visualLineNodes is not null && _documentCount > 0 && _lastRealizedIndex == _documentCount - 1 && _visualLineNodes[_documentCount - 1] is not null)
            {
                double bottomY = pageTop + _visualLineNodes[_documentCount - 1]!.Bounds.Bottom;
                if (bottomY > pageTopY && bottomY < pageBottomY)
                {
                    double horizontalLeft = Math.Max(marginLeft, contentLeft);
                    double horizontalRight = Math.Min(marginRight, contentRight);
                    context.DrawLine(marginPen, new Point(horizontalLeft, bottomY), new Point(horizontalRight, bottomY));
                }
            }
        }
    }

    /// <summary>
    /// Called when Document property changes.
    /// </summary>
    private void OnDocumentChanged(FlowDocument? oldDocument, FlowDocument? newDocument)
    {
        // Setting the same document again does nothing, so event handlers are never subscribed
        // twice.
        if (ReferenceEquals(oldDocument, newDocument))
        {
            return;
        }

        // Cleanup old document.
        if (oldDocument is not null)
        {
            // Handlers are removed from the old wrapper and its text model. They reference this
            // view, and the old document would otherwise keep it reachable and keep notifying it.
            oldDocument.ChildIndexChanged -= OnDocumentChildIndexChanged;
            oldDocument.PropertyChanged -= OnDocumentOwnerPropertyChanged;
            
            if (_textDocument is not null)
            {
                _textDocument.DocumentObjectPropertyChanged -= OnDocumentObjectPropertyChanged;
                _textDocument.NodeContentChanged -= OnDocumentObjectChildInvalidated;
            }
        }

        // Nodes are detached before the counters are reset, because ClearVisuals iterates up to
        // the old _documentCount.
        ClearVisuals();
        _rootNode = null;
        _textDocument = null;
        _documentCount = 0;
        _visualLineNodes = null;
        ClearRealizedRange();
        _lastViewportHeight = 0;
        _firstRealizedIndex = -1;
        _lastRealizedIndex = -1;
        _lastaveragedEstimatedLineHeight = 0;
        _measuredLineCount = 0;
        // Line-height statistics restart from the 24 px default, so averages from the previous
        // document do not leak into estimates for the new one.
        _estimatedLineHeight = DefaultLineHeight;
        _documentContentWidth = 0;
        _scrollOffset = default;

        // Setup new document if provided.
        if (newDocument is not null)
        {
            newDocument.ChildIndexChanged += OnDocumentChildIndexChanged;
            newDocument.PropertyChanged += OnDocumentOwnerPropertyChanged;

            // Initialize per-document layout settings now that a document is available.
            SetCurrentValue(PagePaddingProperty, newDocument.PagePadding);
            
            // The text model's root children are the top-level lines virtualized here. Its events
            // route property and content changes to realized nodes.
            _textDocument = newDocument.EnsureTextDocument();
            _textDocument.DocumentObjectPropertyChanged += OnDocumentObjectPropertyChanged;
            _textDocument.NodeContentChanged += OnDocumentObjectChildInvalidated;
            _rootNode = _textDocument.RootNode;
            // Creates a fresh line array for the new line count. No node is realized until the
            // next measure.
            UpdateVisualLineNodes();
        }
        else
        {
            // Reset to defaults when there is no document.
            SetCurrentValue(PagePaddingProperty, default(Thickness));
        }

        InvalidateMeasure();
    }

    /// <summary>
    /// Handle property changes from wrapper FlowDocument itself.
    /// </summary>
    private void OnDocumentOwnerPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        // The document's PagePadding is copied into the view's PagePadding. Page width or height
        // changes only require a new measure, where UpdatePageGeometry reads the fixed width.
        if (e.Property == FlowDocument.PagePaddingProperty)
        {
            if (sender is FlowDocument doc)
            {
                SetCurrentValue(PagePaddingProperty, doc.PagePadding);
                InvalidateMeasure();
            }
            return;
        }

        // Other document property changes are ignored by this view.
        if (e.Property == FlowDocument.PageWidthProperty || e.Property == FlowDocument.PageHeightProperty)
        {
            InvalidateMeasure();
        }
    }

    /// <summary>
    /// Updates either the changed range of lines or all lines.
    /// </summary>
    private void OnDocumentChildIndexChanged(object? sender, ChildIndexChangedEventArgs e)
    {
        if (_rootNode is null)
            return;

        // When the document can report the changed line range (start, old count, new count), only
        // that range is updated. Otherwise the whole array is rebuilt by matching model nodes.
        TextSpanBounds? subtreeRange = (sender as FlowDocument)?.GetLineChange();
        if (subtreeRange.HasValue)
        {
            TextSpanBounds range = subtreeRange.Value;
            ApplySubtreeChange(range.First, range.Second, range.Third);
        }
        else
        {
            UpdateVisualLineNodes();
        }

        InvalidateMeasure();
    }

    /// <summary>
    /// Maps model property changes to the realized node that should invalidate measure.
    /// </summary>
    private void OnDocumentObjectPropertyChanged(TextNode contentPosition, AvaloniaPropertyChangedEventArgs change)
    {
        // Changes to model nodes that are not realized are ignored; such lines are built fresh
        // when they are realized later.
        DocumentNode? node = GetRealizedNode(contentPosition);
        if (node is null)
            return;

        node.ApplyDocumentPropertyChange(change);

        // Let every ancestor react to the change.
        for (DocumentNode? parent = node.ParentNode; parent is not null; parent = parent.ParentNode)
        {
            // Every ancestor is invalidated, because a child's size change can change the layout
            // of each container above it.
            parent.ApplyParentMeasureInvalidation();
        }
    }

    /// <summary>
    /// Invalidates a realized subtree when the model notifies the whole-object variant.
    /// </summary>
    private void OnDocumentObjectChildInvalidated(TextNode contentPosition)
    {
        // Same routing as property changes, but the realized node handles a change in its children
        // instead of a single property.
        DocumentNode? node = GetRealizedNode(contentPosition);
        if (node is null)
            return;

        node.OnChildIndexChanged();

        for (DocumentNode? parent = node.ParentNode; parent is not null; parent = parent.ParentNode)
        {
            parent.ApplyParentMeasureInvalidation();
        }
    }

    /// <summary>
    /// Resolves a realized node by walking the stable ancestor index path from the composition line.
    /// </summary>
    [SuppressMessage("Design", "MA0051:Method is too long", Justification = "Need to be long.")]
    private DocumentNode? GetRealizedNode(TextNode contentPosition)
    {
        if (_rootNode is null || _visualLineNodes is null)
            return null;

        // Records the child index at each level from the model node up to its top-level line,
        // innermost first. At most 8 levels fit; deeper nesting returns null.
        Span<int> path = stackalloc int[8];
        int pathLength = 0;
        TextNode cursor = contentPosition;
        while (cursor.Parent is not null && !cursor.Parent.IsRootCompositionObject)
        {
            int index = cursor.GetIndexInParent();
            if (index < 0)
                return null;

            if (pathLength >= path.Length)
                return null;

            path[pathLength++] = index;
            cursor = cursor.Parent;
        }

        int lineIndex = FindCompositionLineIndex(_rootNode, cursor);
        if (lineIndex < 0 || lineIndex >= _documentCount)
            return null;

        DocumentNode? node = _visualLineNodes[lineIndex];
        if (node is null)
            return null;

        // Descends the realized tree along the same indices. A path that cannot be followed stops
        // at the deepest node reached, so the nearest realized ancestor receives the change.
        // FindNodeForRichElement returns null in the same situation.
        for (int depth = pathLength - 1; depth >= 0; depth--)
        {
            if (node is not ContainerNode container || path[depth] >= container.ChildNodes.Count)
                break;

            node = container.ChildNodes[path[depth]];
        }

        return node;
    }

    /// <summary>
    /// Full rebuild. Existing nodes are matched to the new top-level lines by model-node identity;
    /// kept nodes move to their new index and unmatched nodes are detached. When the array must
    /// grow, it gets at least 16 slots.
    /// </summary>
    private void UpdateVisualLineNodes()
    {
        if (_rootNode is null)
            return;

        IReadOnlyList<TextNode> lines = _rootNode.ChildNodes;
        int newDocumentCount = lines.Count;
        // A larger array is allocated only when the line count exceeds its length; otherwise the
        // same array is reused in place.
        if (_visualLineNodes is null || _visualLineNodes.Length < newDocumentCount)
        {
            DocumentNode?[]? oldVisualLineNodes = _visualLineNodes;
            _visualLineNodes = new DocumentNode?[Math.Max(newDocumentCount, 16)];

            if (oldVisualLineNodes is not null)
            {
                var oldNodeMap = new Dictionary<TextNode, DocumentNode>();
                for (int i = 0; i < _documentCount && i < oldVisualLineNodes.Length; i++)
                {
                    DocumentNode? node = oldVisualLineNodes[i];
                    if (node?.CompositionObject is not null)
                        oldNodeMap[node.CompositionObject] = node;
                }

                for (int i = 0; i < newDocumentCount; i++)
                {
                    if (oldNodeMap.Remove(lines[i], out DocumentNode? node))
                    {
                        _visualLineNodes[i] = node;
                    }
                }

                foreach (DocumentNode node in oldNodeMap.Values)
                    DetachNode(node);
            }
        }
        else
        {
            var oldNodeMap = new Dictionary<TextNode, DocumentNode>();
            // In the in-place path each slot is cleared while its node is collected, then only
            // matched nodes are written back.
            for (int i = 0; i < _documentCount; i++)
            {
                DocumentNode? node = _visualLineNodes[i];
                if (node?.CompositionObject is not null)
                    oldNodeMap[node.CompositionObject] = node;

                _visualLineNodes[i] = null;
            }

            for (int i = 0; i < newDocumentCount; i++)
            {
                if (oldNodeMap.Remove(lines[i], out DocumentNode? node))
                {
                    _visualLineNodes[i] = node;
                }
            }

            foreach (DocumentNode node in oldNodeMap.Values)
                DetachNode(node);

            // Slots past the new line count are cleared so no node remains beyond _documentCount.
            for (int i = newDocumentCount; i < _visualLineNodes.Length; i++)
            {
                _visualLineNodes[i] = null;
            }
        }

        _documentCount = newDocumentCount;

        // The realized range becomes the span from the first to the last kept node. Slots inside
        // it may be null.
        _firstRealizedIndex = -1;
        _lastRealizedIndex = -1;
        for (int i = 0; i < _documentCount; i++)
        {
            if (_visualLineNodes![i] is not null)
            {
                if (_firstRealizedIndex < 0)
                    _firstRealizedIndex = i;
                _lastRealizedIndex = i;
            }
        }

        if (_documentCount == 0)
        {
            _anchorIndex = 0;
            _anchorComposition = null;
            return;
        }

        // A top anchor (first line, offset not positive) stays at the top. Otherwise the anchor
        // follows its model node to its new index. If that node is gone, the old index is clamped
        // and a positive offset into the line is dropped.
        bool isTopAnchor = (_anchorIndex == 0 && _anchorVerticalDelta <= 0);

        int resolvedAnchorIndex = !isTopAnchor && _anchorComposition is not null
            ? FindCompositionLineIndex(_rootNode, _anchorComposition)
            : -1;

        if (resolvedAnchorIndex >= 0)
        {
            _anchorIndex = resolvedAnchorIndex;
        }
        else
        {
            _anchorIndex = MathUtilities.Clamp(_anchorIndex, 0, _documentCount - 1);
            if (!isTopAnchor && _anchorVerticalDelta > 0)
                _anchorVerticalDelta = 0;
        }
        _anchorComposition = _rootNode.ChildNodes[_anchorIndex];
    }

    /// <summary>
    /// Subtree-change fast path: shift cached nodes in the touched index range instead of replacing the array.
    /// </summary>
    private void ApplySubtreeChange(int start, int oldCount, int newCount)
    {
        // Called when the document reports that oldCount lines starting at start were replaced by
        // newCount lines.
        if (_rootNode is null)
            return;

        int newDocumentCount = _rootNode.ChildNodes.Count;
        int previousCount = _documentCount;
        int deltaCount = newCount - oldCount;

        if (_visualLineNodes is not null)
        {
            // Detach old nodes in the affected range before the count changes.
            int detachEnd = Math.Min(start + oldCount, previousCount);
            // Nodes in the replaced range belong to model nodes that no longer hold those
            // positions, so they are detached before any slot moves.
            for (int i = start; i < detachEnd; i++)
            {
                DocumentNode? node = _visualLineNodes[i];
                if (node is not null)
                {
                    DetachNode(node);
                    _visualLineNodes[i] = null;
                }
            }
        }

        // When the array must grow: the head before start is copied, and the tail after the old
        // range moves to its shifted place. Example: start 5, oldCount 2, newCount 4 moves old
        // index 7 to index 9.
        if (_visualLineNodes is null || _visualLineNodes.Length < newDocumentCount)
        {
            DocumentNode?[]? oldVisualLineNodes = _visualLineNodes;
            _visualLineNodes = new DocumentNode?[Math.Max(newDocumentCount, 16)];
            if (oldVisualLineNodes is not null)
            {
                int copyCount = Math.Min(start, previousCount);
                if (copyCount > 0)
                {
                    Array.Copy(oldVisualLineNodes, 0, _visualLineNodes, 0, copyCount);
                }

                int oldTail = start + oldCount;
                int newTail = start + newCount;
                int tailCount = previousCount - oldTail;
                if (tailCount > 0 && newTail < _visualLineNodes.Length)
                {
                    Array.Copy(oldVisualLineNodes, oldTail, _visualLineNodes, newTail, Math.Min(tailCount, _visualLineNodes.Length - newTail));
                }
            }
        }
        else if (deltaCount != 0)
        {
            // The same shift happens in place. Array.Copy handles overlapping source and
            // destination ranges within one array correctly.
            int oldTail = start + oldCount;
            int newTail = start + newCount;
            int tailCount = previousCount - oldTail;
            if (tailCount > 0)
            {
                Array.Copy(_visualLineNodes, oldTail, _visualLineNodes, newTail, tailCount);
            }

            // Clear the slots of the replaced range.
            int clearEnd = start + newCount;
            for (int i = start; i < clearEnd; i++)
            {
                _visualLineNodes[i] = null;
            }

            // When lines were removed, the slots between the new count and the old count still
            // hold shifted-out entries, so they are cleared.
            for (int i = newDocumentCount; i < previousCount; i++)
            {
                _visualLineNodes[i] = null;
            }
        }
        else
        {
            // With equal counts, no slot moves. The nodes in the range were already detached, and
            // only their slots are reset.
            int clearEnd = Math.Min(start + newCount, newDocumentCount);
            for (int i = start; i < clearEnd; i++)
            {
                _visualLineNodes[i] = null;
            }
        }

        _documentCount = newDocumentCount;

        _firstRealizedIndex = -1;
        _lastRealizedIndex = -1;
        for (int i = 0; i < _documentCount; i++)
        {
            if (_visualLineNodes![i] is not null)
            {
                if (_firstRealizedIndex < 0)
                    _firstRealizedIndex = i;
                _lastRealizedIndex = i;
            }
        }

        if (newDocumentCount == 0)
        {
            _anchorIndex = 0;
            _anchorComposition = null;
            return;
        }

        // Anchor update: a top anchor stays; an anchor inside the replaced range moves to start;
        // an anchor after it shifts by deltaCount. Anchor 10 with a change at 5 that removes 2 and
        // adds 4 becomes 12.
        bool isTopAnchor = (_anchorIndex == 0 && _anchorVerticalDelta <= 0);

        if (!isTopAnchor && _anchorIndex >= start)
        {
            if (_anchorIndex < start + oldCount)
            {
                // The anchored line was removed by this change.
                _anchorIndex = Math.Min(start, newDocumentCount - 1);
                if (_anchorVerticalDelta > 0)
                    _anchorVerticalDelta = 0;
            }
            else
            {
                // Otherwise the anchor shifts by the change in line count.
                _anchorIndex += deltaCount;
            }
        }

        _anchorIndex = MathUtilities.Clamp(_anchorIndex, 0, newDocumentCount - 1);
        _anchorComposition = _rootNode.ChildNodes[_anchorIndex];
    }

    /// <summary>
    /// Sets a clean scroll anchor after replacing document content.
    /// </summary>
    private void ClearRealizedRange()
    {
        // Negative infinity marks an anchor pinned to the top. EnsureMeasuredLineRange turns it
        // into -PagePadding.Top, so the first line starts below the top padding.
        _anchorIndex = 0;
        _anchorVerticalDelta = double.NegativeInfinity;
        _anchorComposition = null;
        _pendingHeightDelta = 0;
        _pendingAnchorY = double.NaN;
        _pendingAnchorIndex = -1;
    }

    /// <summary>
    /// Scroll distance requested since the last measure pass.
    /// </summary>
    private double _scrollReferenceOffset => _pendingAnchorIndex >= 0
            ? _scrollOffset.Y - _lastViewportHeight
            : (!double.IsNaN(_pendingAnchorY) ? _pendingAnchorY - _lastViewportHeight + _pendingHeightDelta : _pendingHeightDelta);

    /// <summary>
    /// Finds the composition line containing the given Y coordinate.
    /// </summary>
    private (int Index, double Offset) GetVisualLineIndexAtVerticalOffset(double verticalOffset)
    {
        double padding = PagePadding.Top;
        double adjustedOffset = verticalOffset - padding;

        // Handle top of document (account for negative offsets from pending scroll deltas)
        if (adjustedOffset < 0)
            return (0, Math.Max(adjustedOffset, -padding));

        // Handle bottom of document - clamp to last line
        double maxScroll = Math.Max(0, _extent.Height - _viewport.Height);
        if (maxScroll > 0 && verticalOffset >= maxScroll - 0.5)
            return (_documentCount - 1, double.PositiveInfinity);

        // The divisor is at least 1 pixel, so a zero estimate cannot cause a division by zero.
        double topOffset = Math.Max(1, _estimatedLineHeight);
        int targetIndex = Math.Min((int)(adjustedOffset / topOffset), _documentCount - 1);
        
        var offset = adjustedOffset - (targetIndex * topOffset);
        
        return (targetIndex, offset);
    }

    /// <summary>
    /// Gets the scroll offset that places the anchor line at its recorded position.
    /// </summary>
    private double GetTotalDocumentHeight()
    {
        double padding = PagePadding.Top;

        // Normal path: realized range begins at document start.
        if (_visualLineNodes is not null && _firstRealizedIndex == 0 && _anchorIndex <= _lastRealizedIndex)
        {
            double realizedHeight = padding + _anchorVerticalDelta;
            for (int i = 0; i < _anchorIndex; i++)
            {
                realizedHeight += _visualLineNodes[i]?.DesiredSize.Height ?? _estimatedLineHeight;
            }

            return Math.Max(0, realizedHeight);
        }

        return Math.Max(0, padding + (_anchorIndex * _estimatedLineHeight) + _anchorVerticalDelta);
    }

    /// <summary>
    /// Gets extent height after virtualized measurement has aligned the anchor line with its index.
    /// </summary>
    private double GetExtentHeightFromVirtualizedMeasurement(double viewportTop)
    {
        // Three cases. If every line is realized, the measured heights are summed. If the realized
        // range reaches the end, the total comes from the anchor downward. Otherwise every line is
        // estimated.
        var padding = PagePadding;

        // Whole document is realized: sum the measured heights.
        if (_visualLineNodes is not null
            && _firstRealizedIndex == 0
            && _lastRealizedIndex == _documentCount - 1)
        {
            double heightSum = 0;
            for (int i = 0; i < _documentCount; i++)
            {
                heightSum += _visualLineNodes[i]?.DesiredSize.Height ?? _estimatedLineHeight;
            }
            return padding.Top + heightSum + padding.Bottom;
        }

        // Realized range reaches the document end: measure from the anchor line downward.
        if (_visualLineNodes is not null
            && _documentCount > 0
            && _firstRealizedIndex >= 0
            && _lastRealizedIndex == _documentCount - 1)
        {
            // The extent equals the anchor line's top in document space plus the measured heights
            // from the anchor to the end. The document end therefore matches measured lines even
            // when lines above the anchor are only estimated.
            double tailSum = -_anchorVerticalDelta;
            for (int i = _anchorIndex; i < _documentCount; i++)
            {
                tailSum += _visualLineNodes[i]?.DesiredSize.Height ?? _estimatedLineHeight;
            }
            return viewportTop + tailSum + padding.Bottom;
        }

        return padding.Top + (_documentCount * _estimatedLineHeight) + padding.Bottom;
    }

    /// <summary>
    /// Measures nodes in the visible range.
    /// </summary>
    private (int FirstIndex, int LastIndex) EnsureMeasuredLineRange(ref double maxWidth)
    {
        // Resolves the pending request into an anchor, settles the anchor on a real line using
        // measured heights, fills the viewport below it, and then measures three extra lines on
        // each side as a buffer.
        IReadOnlyList<TextNode> nodes = _rootNode!.ChildNodes;
        var padding = PagePadding;
        int elementCount = _documentCount;
        double containerHeight = _viewport.Height;

        // These two fields collect the lowest and highest indices that MeasureVisualLine touches
        // during this pass.
        _lastRealizedFirstIndex = int.MaxValue;
        _lastRealizedLastIndex = -1;

        int completeLineIndex = _anchorIndex;
        double currentHearder = _anchorVerticalDelta;

        // Pending scroll state has three modes; each yields the anchor line and its offset for this pass.
        int pendingIndex = -1;
        if (_pendingAnchorIndex >= 0)
        {
            // A target line was requested: anchor exactly on that line.
            completeLineIndex = Math.Min(_pendingAnchorIndex, elementCount - 1);
            currentHearder = 0;
            // Bottom alignment is deferred until the loop has measured the target line's real
            // height.
            if (_pendingAnchorForceReset)
                pendingIndex = completeLineIndex;
        }
        else if (!double.IsNaN(_pendingAnchorY))
        {
            // An absolute position was requested: estimate the line at that position.
            (completeLineIndex, currentHearder) = GetVisualLineIndexAtVerticalOffset(_pendingAnchorY);
            currentHearder += _pendingHeightDelta;
        }
        else
        {
            // Relative scroll: move the previous anchor by the pending delta.
            currentHearder += _pendingHeightDelta;
        }

        _pendingAnchorIndex = -1;
        _pendingHeightDelta = 0;
        _pendingAnchorY = double.NaN;

        // Ensure index is in valid range
        completeLineIndex = MathUtilities.Clamp(completeLineIndex, 0, elementCount - 1);

        // The initial negative-infinity anchor offset becomes -padding.Top, which places the first
        // line just below the top padding.
        if (double.IsNegativeInfinity(currentHearder))
            currentHearder = -padding.Top;

        int lineIndex = completeLineIndex;

        // At most four passes. A pass repeats only when the document end leaves empty space at the
        // bottom and the anchor must move up.
        for (int i = 0; i < 4; i++)
        {
            // Example of the walk: offset 50 on a 20 px line at index 4 moves down to index 6 with
            // offset 10, assuming the next lines are also 20 px. A negative offset walks up the
            // same way.
            double completeLineHeight = MeasureVisualLine(completeLineIndex, ref maxWidth);
            if (pendingIndex >= 0 && completeLineIndex == pendingIndex)
            {
                // Align the bottom of the requested line with the bottom of the viewport.
                currentHearder = completeLineHeight - containerHeight;
                pendingIndex = -1;
            }

            // Move the anchor down while its offset skips whole lines.
            while (currentHearder >= completeLineHeight && completeLineIndex < elementCount - 1)
            {
                currentHearder -= completeLineHeight;
                completeLineIndex++;
                completeLineHeight = MeasureVisualLine(completeLineIndex, ref maxWidth);
            }

            // Move the anchor up while its offset is negative.
            while (currentHearder < 0 && completeLineIndex > 0)
            {
                completeLineIndex--;
                completeLineHeight = MeasureVisualLine(completeLineIndex, ref maxWidth);
                currentHearder += completeLineHeight;
            }

            // The first line cannot start lower than the page padding, and the last line's offset
            // is capped at that line's height.
            if (completeLineIndex == 0 && currentHearder < -padding.Top)
                currentHearder = -padding.Top;

            if (completeLineIndex == elementCount - 1 && currentHearder > completeLineHeight)
                currentHearder = completeLineHeight;

            // Realize lines below the anchor until the viewport is filled.
            double attemptHeight = -currentHearder + completeLineHeight;
            // attemptHeight is how much of the viewport is covered, counted from the anchor's
            // visible part downward.
            lineIndex = completeLineIndex;
            while (attemptHeight < containerHeight && lineIndex < elementCount - 1)
            {
                lineIndex++;
                attemptHeight += MeasureVisualLine(lineIndex, ref maxWidth);
            }

            double padOffset = padding.Top;
            bool isFirstVisible = completeLineIndex == 0 && currentHearder <= - padOffset + 0.5;

            // When the document end leaves a gap at the bottom, move the anchor up by the gap and retry.
            double trailingShortfall = containerHeight - (attemptHeight + padding.Bottom);
            // Example: a 600 px viewport covered to 520 with 20 px bottom padding leaves a
            // shortfall of 60, so the anchor moves up 60 px and the pass repeats. No shift happens
            // when the document top is already visible, so a short document leaves space at the
            // bottom instead of the top.
            if (lineIndex == elementCount - 1 && trailingShortfall > 0.5 && !isFirstVisible)
            {
                currentHearder -= trailingShortfall;
            }
            else
            {
                break;
            }
        }
        
        int previewLineIndex = completeLineIndex;

        // Three lines above and three below the visible range are also measured, which keeps a
        // small buffer of realized lines around the viewport.
        for (int i = 0; i < 3 && previewLineIndex > 0; i++)
        {
            previewLineIndex--;
            MeasureVisualLine(previewLineIndex, ref maxWidth);
        }

        for (int i = 0; i < 3 && lineIndex < elementCount - 1; i++)
        {
            lineIndex++;
            MeasureVisualLine(lineIndex, ref maxWidth);
        }

        // The realized range is first widened to everything touched this pass.
        // ClearMeasuredLinesOutside then sees every node that was created, including lines passed
        // while the anchor walked.
        if (_lastRealizedLastIndex >= 0)
        {
            _firstRealizedIndex = _firstRealizedIndex < 0
                ? _lastRealizedFirstIndex
                : Math.Min(_firstRealizedIndex, _lastRealizedFirstIndex);
            _lastRealizedIndex = Math.Max(_lastRealizedIndex, _lastRealizedLastIndex);
        }

        // Nodes outside the final buffer are detached, and the remaining nodes are slotted into
        // the host in document order.
        ClearMeasuredLinesOutside(previewLineIndex, lineIndex);
        AttachMeasuredLinesInRange(previewLineIndex, lineIndex, _pageWidth);

        // _anchorComposition lets a later rebuild find the anchor line again after lines are
        // inserted or removed.
        _anchorIndex = completeLineIndex;
        _anchorVerticalDelta = currentHearder;
        _anchorComposition = completeLineIndex < nodes.Count ? nodes[completeLineIndex] : null;

        _firstRealizedIndex = previewLineIndex;
        _lastRealizedIndex = lineIndex;

        return (previewLineIndex, lineIndex);
    }

    /// <summary>
    /// Measures a single line, creating its node on demand.
    /// </summary>
    private double MeasureVisualLine(int index, ref double maxWidth)
    {
        // The node is measured at the page width with unbounded height, and the widest result is
        // carried out through maxWidth.
        if (index < _lastRealizedFirstIndex)
            _lastRealizedFirstIndex = index;
        if (index > _lastRealizedLastIndex)
            _lastRealizedLastIndex = index;

        var node = _visualLineNodes![index];
        bool needsAttach = false;

        if (node is null)
        {
            // Create node on demand from composition.
            TextNode line = _rootNode!.ChildNodes[index];
            RichTextElement? element = line.EnsureElement();
            if (element is null)
                return _estimatedLineHeight;

            node = DocumentNode.Create(element);
            node.TextView = this;
            node.CompositionObject = line;
            _visualLineNodes[index] = node;
            // The new node is added to the host here and given its slot later by
            // AttachMeasuredLinesInRange.
            _contentHost?.AddLineVisual(node);

            needsAttach = true;
        }

        node.Measure(new Size(_pageWidth, double.PositiveInfinity));
        double height = node.DesiredSize.Height;
        maxWidth = Math.Max(maxWidth, node.DesiredSize.Width);

        if (needsAttach)
        {
            // Only newly created nodes update the running average, so each realization of a line
            // counts once.
            SaveEstimatedLineHeight(height);
        }

        return height;
    }

    /// <summary>
    /// Cleans nodes outside the visible range.
    /// </summary>
    private void ClearMeasuredLinesOutside(int first, int last)
    {
        // Only the previously realized range is scanned. Nodes before first and after last in that
        // range are detached and their slots cleared.
        if (_visualLineNodes is null)
            return;

        if (_firstRealizedIndex >= 0)
        {
            for (int i = _firstRealizedIndex; i < first && (i <= _lastRealizedIndex && i < _documentCount); i++)
            {
                if (_visualLineNodes[i] is not null)
                {
                    DetachNode(_visualLineNodes[i]!);
                    _visualLineNodes[i] = null;
                }
            }
        }

        if (_lastRealizedIndex >= 0)
        {
            for (int i = last + 1; i <= _lastRealizedIndex && i < _documentCount; i++)
            {
                if (_visualLineNodes[i] is not null)
                {
                    DetachNode(_visualLineNodes[i]!);
                    _visualLineNodes[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Attaches the newly realized line range to the content host.
    /// </summary>
    private void AttachMeasuredLinesInRange(int first , int last, double width)
    {
        // Nodes missing here are created without being measured. Nodes whose element cannot be
        // created are skipped and take no slot.
        if (_visualLineNodes is null || _rootNode is null || _contentHost is null)
            return;

        IReadOnlyList<TextNode> parentElements = _rootNode.ChildNodes;
        int elementCount = parentElements.Count;

        // Slots are numbered from 0 for the first attached line, giving the host the realized
        // nodes in document order.
        int slot = 0;
        for (int i = first; i <= last && (i < _documentCount && i < elementCount); i++)
        {
            DocumentNode? node = _visualLineNodes[i];
            
            if (node is null)
            {
                TextNode element = parentElements[i];
                RichTextElement? dynamicLayoutable = element.EnsureElement();
                if (dynamicLayoutable is null)
                    continue;

                node = DocumentNode.Create(dynamicLayoutable);
                node.TextView = this;
                node.CompositionObject = element;
                _visualLineNodes[i] = node;
            }
            
            _contentHost.AttachLineVisual(node, slot);
            slot++;
        }
    }

    /// <summary>
    /// Removes a node from the content host and disconnects it from the view.
    /// </summary>
    private void DetachNode(DocumentNode node)
    {
        // Clearing CompositionObject and TextView unlinks the node from its model node and from
        // this view.
        _contentHost?.RemoveLineVisual(node);
        node.CompositionObject = null;
        node.TextView = null;
    }

    /// <summary>
    /// Cleans up all nodes.
    /// </summary>
    private void ClearVisuals()
    {
        // Detaches every node the same way as DetachNode, then marks nothing as realized.
        if (_visualLineNodes is null)
            return;
            
        // Clean up all virtualized nodes
        for (int i = 0; i < _documentCount; i++)
        {
            if (_visualLineNodes[i] is not null)
            {
                DocumentNode node = _visualLineNodes[i]!;
                _contentHost?.RemoveLineVisual(node);
                node.CompositionObject = null;
                node.TextView = null;
                _visualLineNodes[i] = null;
            }
        }

        _firstRealizedIndex = -1;
        _lastRealizedIndex = -1;
    }

    /// <summary>
    /// Returns the realized layout node of a block, or null when it is not in view.
    /// </summary>
    internal DocumentNode? GetInsertionPositionDocumentNode(Block block) => FindNodeForRichElement(block);

    /// <summary>
    /// Gets the realized node that visualizes the specified element.
    /// </summary>
    internal DocumentNode? FindNodeForRichElement(RichTextElement element)
    {
        // Uses the same index-path walk as GetRealizedNode, limited to 8 levels.
        if (_rootNode is null || _visualLineNodes is null)
            return null;

        TextNode? composition = element.Node;
        if (composition is null)
            return null;

        Span<int> path = stackalloc int[8];
        int pathDepth = 0;
        TextNode position = composition;
        while (position.Parent is not null && !position.Parent.IsRootCompositionObject)
        {
            int index = position.GetIndexInParent();
            if (index < 0)
                return null;

            if (pathDepth < path.Length)
            {
                path[pathDepth] = index;
            }
            else
            {
                return null;
            }

            pathDepth++;
            position = position.Parent;
        }

        int lineIndex = FindCompositionLineIndex(_rootNode, position);
        if (lineIndex < 0 || lineIndex >= _documentCount)
            return null;

        DocumentNode? node = _visualLineNodes[lineIndex];
        if (node is null)
            return null;

        // Any break in the path returns null, so only the exact realized node of the element is
        // returned.
        for (int i = pathDepth - 1; i >= 0; i--)
        {
            if (node is not ContainerNode container || path[i] >= container.ChildNodes.Count)
                return null;

            node = container.ChildNodes[path[i]];
        }

        return node;
    }

    /// <summary>
    /// Resolves the realized line node and line index for a text position.
    /// </summary>
    private (DocumentNode? Node, int NodeIndex) GetNodeFromPosition(TextPointer textPointer)
    {
        // Walks up to the top-level model node. The node result is null when that line is not
        // realized, while the index is still reported.
        TextNode position = textPointer.InternalNode;
        while (position.Parent is not null && !position.Parent.IsRootCompositionObject)
        {
            position = position.Parent;
        }

        int nodeIndex = _rootNode is not null ? FindCompositionLineIndex(_rootNode, position) : -1;
        DocumentNode? node = nodeIndex >= 0 && nodeIndex < _documentCount && _visualLineNodes is not null ? _visualLineNodes[nodeIndex] : null;

        return (node, nodeIndex);
    }

    /// <summary>
    /// A binary search by span start relies on the top-level lines being ordered by start offset,
    /// and a start match must also be the same object. If the search misses, for example because
    /// another line shares the start or the span start is negative, a linear identity scan runs; -1
    /// means the node is not a top-level line.
    /// </summary>
    private static int FindCompositionLineIndex(TextNode root, TextNode position)
    {
        IReadOnlyList<TextNode> lines = root.ChildNodes;
        var count = lines.Count;
        var startOffset = position.Span.Start;
        if (startOffset >= 0 && count > 0)
        {
            int low = 0;
            int high = count - 1;
            while (low <= high)
            {
                int mid = low + ((high - low) >> 1);
                int lineStart = lines[mid].Span.Start;
                if (lineStart < startOffset)
                {
                    low = mid + 1;
                }
                else if (lineStart > startOffset)
                {
                    high = mid - 1;
                }
                else
                {
                    if (ReferenceEquals(lines[mid], position))
                        return mid;
                    break;
                }
            }
        }

        for (int i = 0; i < count; i++)
        {
            if (ReferenceEquals(lines[i], position))
                return i;
        }

        return -1;
    }

    /// <summary>
    /// True when candidate is parent itself or one of parent's ancestors.
    /// </summary>
    private static bool IsContentPosition(TextNode? parent, TextNode? candidate)
    {
        if (candidate is null)
            return false;

        for (TextNode? current = parent; current is not null; current = current.Parent)
        {
            if (ReferenceEquals(current, candidate))
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Each axis ranges from 0 to extent minus viewport. A viewport larger than the extent pins
    /// that axis to 0.
    /// </summary>
    private Vector ClampOffset(Vector offset)
    {
        double maxX = Math.Max(0, _extent.Width - _viewport.Width);
        double maxY = Math.Max(0, _extent.Height - _viewport.Height);

        return new Vector(
            MathUtilities.Clamp(offset.X, 0, maxX),
            MathUtilities.Clamp(offset.Y, 0, maxY));
    }

    /// <summary>
    /// The offset is re-clamped whenever the extent changes, because a shrinking document can leave
    /// it past the new maximum.
    /// </summary>
    private void UpdateExtent(double width, double height)
    {
        var newExtent = new Size(width, height);
        if (_extent != newExtent)
        {
            _extent = newExtent;
            _scrollOffset = ClampOffset(_scrollOffset);
            RaiseScrollInvalidated();
        }
    }

    private void RaiseScrollInvalidated()
    {
        _scrollInvalidated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Keeps a running mean of newly measured line heights. Lines of 20, 20 and 50 give an estimate
    /// of 30.
    /// </summary>
    private void SaveEstimatedLineHeight(double value)
    {
        _lastaveragedEstimatedLineHeight += value;
        _measuredLineCount++;
        _estimatedLineHeight = _lastaveragedEstimatedLineHeight / _measuredLineCount;
    }

    /// <summary>
    /// Falls back to the untranslated point when there is no host or no transform to it.
    /// </summary>
    private Point TranslateToContentHost(Point point)
    {
        if (_contentHost is null)
            return point;

        return this.TranslatePoint(point, _contentHost) ?? point;
    }

    /// <summary>
    /// True when both lines have identical start and end offsets and the same containing element,
    /// meaning they describe the same line. Callers use this to detect that a pointer step did not
    /// leave the current line.
    /// </summary>
    private static bool IsLineOrderSwapped(ITextLine? firstLine, ITextLine? secondLine)
    {
        if (firstLine is null || secondLine is null)
            return false;

        if (firstLine.StartPosition.Offset == secondLine.StartPosition.Offset &&
            firstLine.EndPosition.Offset == secondLine.EndPosition.Offset)
        {
            return Equals(firstLine.ContainingElement, secondLine.ContainingElement);
        }

        return false;
    }

    /// <summary>
    /// Resolves the line at the previous-sibling pointer of the block that holds the given line.
    /// </summary>
    private ITextLine? GetEmptyLineAtOrBeforeCore(ITextLine firstLine)
    {
        if (_textDocument is null || firstLine.ContainingElement is not DocumentNode node)
            return null;

        TextPointer? startPos = node.ContentStart;
        if (startPos is null)
            return null;

        TextPointer? previous = _textDocument.GetPreviousSiblingPointer(startPos);
        if (previous is null)
            return null;

        return GetLineFromPosition(previous);
    }

    /// <summary>
    /// Walks up from the node to the nearest ancestor container laid out horizontally and delegates
    /// to sibling hit testing. Returns null when there is no such ancestor.
    /// </summary>
    private TextPointer? HitTestHorizontal(DocumentNode node, double targetX, double targetY)
    {
        DocumentNode? parentNode = node;
        while (parentNode.ParentNode is not null)
        {
            DocumentNode? parentItemNode = parentNode.ParentNode;
            if (parentItemNode is ContainerNode container && container.IsHorizontalPanel)
            {
                return HitTestAmongSiblings(container, parentNode, targetX, targetY);
            }
            parentNode = parentItemNode;
        }
        return null;
    }

    /// <summary>
    /// Picks the child whose left edge is the rightmost one at or left of targetX. With children at
    /// 0, 200 and 400 and x = 250, the child at 200 wins. Null is returned when no child qualifies
    /// or the winner already holds the line, so the caller continues with its normal path.
    /// </summary>
    private TextPointer? HitTestAmongSiblings(ContainerNode container, DocumentNode sourceNode, double targetX, double targetY)
    {
        DocumentNode? targetItemNode = null;
        double maxX = double.NegativeInfinity;

        foreach (DocumentNode child in container.ChildNodes)
        {
            Point? childPos = child.TranslatePoint(new Point(0, 0), this);
            if (childPos is not null)
            {
                var childPoint = childPos.Value;
                if (childPoint.X <= targetX && childPoint.X > maxX)
                {
                    maxX = childPoint.X;
                    targetItemNode = child;
                }
            }
        }

        if (targetItemNode is null || targetItemNode == sourceNode)
        {
            return null;
        }

        // Get target child's origin
        Point? targetItemNodePos = targetItemNode.TranslatePoint(new Point(0, 0), this);
        double targetCutX = targetItemNodePos is not null ? targetItemNodePos.Value.X : maxX;
        // X is clamped into the chosen child's width and the point converted into the container's
        // space for the child's hit test. Failures fall back to the child's start.
        double targetRightX = targetCutX + targetItemNode.DesiredSize.Width;

        // Clamp X to target's horizontal range
        double clampedX = MathUtilities.Clamp(targetX, targetCutX, targetRightX);
        var translatedPoint = this.TranslatePoint(new Point(clampedX, targetY), container);

        if (!translatedPoint.HasValue)
            return targetItemNode.ContentStart;

        // Hit test against target child
        return targetItemNode.HitTestPoint(translatedPoint.Value) ?? targetItemNode.ContentStart;
    }


    /// <summary>
    /// Resolves the line at the next-sibling pointer of the block that holds the given line.
    /// </summary>
    private ITextLine? GetEmptyLineAtOrAfterCore(ITextLine firstLine)
    {
        ITextLine? line = firstLine;

        if (_textDocument is null || line.ContainingElement is not DocumentNode node)
            return null;

        var startPos = node.ContentStart;
        if (startPos is null)
            return null;

        TextPointer? next = _textDocument.GetNextSiblingPointer(startPos);
        if (next is null)
            return null;

        return GetLineFromPosition(next);
    }



    /// <summary>
    /// Returns <c>true</c> when <paramref name="candidate"/> is a strict descendant of <paramref name="ancestor"/>.
    /// </summary>
    private static bool IsChildOf(Visual candidate, Visual? ancestor)
    {
        // Only ancestors are matched; candidate itself is not counted.
        if (ancestor is null)
            return false;

        for (Visual? p = candidate.GetVisualParent(); p is not null; p = p.GetVisualParent())
        {
            if (ReferenceEquals(p, ancestor))
                return true;
        }

        return false;
    }

    private TextNode? _rootNode;
    private TextDocument? _textDocument;
    /// <summary>
    /// Indexed by top-level line and possibly longer than _documentCount. A slot is null when its
    /// line is not realized.
    /// </summary>
    private DocumentNode?[]? _visualLineNodes;
    /// <summary>
    /// Number of top-level lines the array currently reflects.
    /// </summary>
    private int _documentCount;
    /// <summary>
    /// Top-level line whose top edge is the layout reference for virtualized arrange.
    /// </summary>
    private int _anchorIndex;
    /// <summary>
    /// How far the anchor line's top lies above the viewport top. Negative values place it below,
    /// and negative infinity means pinned to the document top.
    /// </summary>
    private double _anchorVerticalDelta = double.NegativeInfinity;
    /// <summary>
    /// Model node of the anchor line, used to find the anchor again after structural changes.
    /// </summary>
    private TextNode? _anchorComposition;
    /// <summary>
    /// Accumulated relative scroll waiting for the next measure.
    /// </summary>
    private double _pendingHeightDelta;
    /// <summary>
    /// Absolute scroll target waiting for the next measure; NaN means none.
    /// </summary>
    private double _pendingAnchorY = double.NaN;
    /// <summary>
    /// Line index waiting to be scrolled into view; -1 means none.
    /// </summary>
    private int _pendingAnchorIndex = -1;
    /// <summary>
    /// When true, the pending line is aligned to the viewport bottom instead of the top.
    /// </summary>
    private bool _pendingAnchorForceReset;
    /// <summary>
    /// Scroll offset the last layout was built for, the reference for _scrollReferenceOffset.
    /// </summary>
    private double _lastViewportHeight;
    /// <summary>
    /// True when the last measure ran unconstrained and realized every line.
    /// </summary>
    private bool _useEstimatedHeights;
    /// <summary>
    /// Range touched by MeasureVisualLine in the current pass; reset at the start of each pass.
    /// </summary>
    private int _lastRealizedFirstIndex = int.MaxValue;
    private int _lastRealizedLastIndex = -1;
    /// <summary>
    /// Average height of measured lines, used wherever a line has no node.
    /// </summary>
    private double _estimatedLineHeight = DefaultLineHeight;
    private double _lastaveragedEstimatedLineHeight;
    private int _measuredLineCount;
    private Vector _scrollOffset;
    private Size _viewport;
    private Size _extent;
    private double _documentContentWidth;
    /// <summary>
    /// Left edge of the text column inside the control's content area.
    /// </summary>
    private double _pageOffsetX;
    /// <summary>
    /// Width given to each line node when measuring and arranging.
    /// </summary>
    private double _pageWidth;
    private double _cachedLineHeight;
    /// <summary>
    /// First and last realized line indices; -1 means nothing is realized.
    /// </summary>
    private int _firstRealizedIndex = -1;
    private int _lastRealizedIndex = -1;
    /// <summary>
    /// Reported as both the horizontal scroll capability and its setter target.
    /// </summary>
    private bool _allowAutoHide;
    private bool _canVerticallyScroll = true;
    private EventHandler? _scrollInvalidated;
    private VirtualizingContentHost? _contentHost;
    private const int LineJumpingTriggerDistance = 3;
    private const int LineJumpTriggerDistance = LineJumpingTriggerDistance;
    private const double DefaultLineHeight = 24.0; // Default line height in pixels
}
