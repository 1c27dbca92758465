/*
 * Captures a read-only copy of a TextDocument: a cloned text buffer, its length, a version
 * counter, page settings, and a SnapshotNode tree built recursively from the document's TextNode
 * tree. The text accessors all read from the cloned buffer through TextBuffer.GetText or
 * TextBuffer.Read. The writing loops keep requesting text until the count is met or an empty
 * segment comes back. BuildNode reuses a node's cached snapshot when its shape still matches,
 * otherwise uses a per-kind handler or a generic inline/block node, and drops UI containers. The
 * static Capture helpers turn properties that are set on rich elements into nullable formatting
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.Serialization.Snapshot;

/// <summary>
/// Read-only view of a <see cref="TextDocument"/>.
/// </summary>
public sealed class DocumentSnapshot
{
    /// <summary>
    /// Cloned node range that every text read goes through; when it is null, every read returns
    /// empty text or writes nothing.
    /// </summary>
    readonly TextBuffer.NodeRange _buffer;

    internal TextBuffer.NodeRange Storage => _buffer;

    public SnapshotNode Root { get; }

    /// <summary>
    /// Total text length (in UTF-16 chars) of this snapshot's buffer.
    /// </summary>
    public int TextLength { get; }

    /// <summary>
    /// Copied from the document's PositionVersion; the internal constructor defaults it to 1.
    /// </summary>
    public long Generation { get; }

    /// <summary>
    /// The internal setter allows replacing the page settings after construction.
    /// </summary>
    public DocumentFormatting DocumentFormatting { get; internal set; }

    internal DocumentSnapshot(TextDocument document)
    {
        if (document == null)
        {
            throw new ArgumentNullException(nameof(document));
        }

        // The snapshot keeps this clone rather than the live TextStore, and TextLength is taken
        // from the document in the same step.
        _buffer = document.TextStore.CloneForSnapshot();
        TextLength = document.Length;
        Generation = document.PositionVersion;
        DocumentFormatting = new DocumentFormatting
        {
            PagePadding = document.PagePadding,
            PageWidth = document.PageWidth,
            IsPageWidthFixed = document.IsPageWidthFixed,
            PageHeight = document.PageHeight,
            IsPageHeightFixed = document.IsPageHeightFixed,
        };

        // BuildNode returns null when the root itself is a UI container; the fallback is then an
        // empty Document block spanning the whole text length.
        SnapshotNode root = BuildNode(document.RootNode);
        Root = root ?? new BlockSnapshotNode(
            TextDocumentNodeKind.Document, 0, TextLength,
            BlockFormatting.Default, SnapshotNode.EmptyChildren);
    }

    /// <summary>
    /// Assembles a snapshot from prepared parts without checking that textLength matches the
    /// buffer; a null root gets the same empty Document fallback as the other constructor.
    /// </summary>
    internal DocumentSnapshot(
        TextBuffer.NodeRange buffer,
        int textLength,
        SnapshotNode root,
        long generation = 1,
        DocumentFormatting documentFormatting = default)
    {
        _buffer = buffer;
        TextLength = textLength;
        Generation = generation;
        DocumentFormatting = documentFormatting;
        Root = root ?? new BlockSnapshotNode(
            TextDocumentNodeKind.Document, 0, textLength,
            BlockFormatting.Default, SnapshotNode.EmptyChildren);
    }

    /// <summary>
    /// Returns a single segment from one GetText call, with no loop as in WriteTextTo. A null
    /// buffer or a maxLength of zero or less returns empty before the offset is checked, so a
    /// negative offset only throws when there is something to read.
    /// </summary>
    public ReadOnlyMemory<char> GetTextMemory(int offset, int maxLength)
    {
        if (_buffer == null || maxLength <= 0)
        {
            return ReadOnlyMemory<char>.Empty;
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(offset));
        }

        // Clamps the request to the end of the text. For example, TextLength 10, offset 7 and
        // maxLength 5 give remaining 3, so 3 chars are requested; an offset of 10 or more yields
        // empty.
        long remaining = TextLength - offset;
        if (remaining <= 0)
        {
            return ReadOnlyMemory<char>.Empty;
        }

        int length = (int)Math.Min(maxLength, remaining);
        return TextBuffer.GetText(_buffer, offset, length);
    }

    public ReadOnlyMemory<char> GetTextMemory(SnapshotNode node)
    {
        if (node == null) throw new ArgumentNullException(nameof(node));
        return GetTextMemory(node.StartOffset, node.Length);
    }

    public void WriteTextTo(SnapshotNode node, TextWriter writer)
    {
        if (node == null) throw new ArgumentNullException(nameof(node));
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        WriteTextTo(node.StartOffset, node.Length, writer);
    }

    /// <summary>
    /// Streams the range to the writer in as many segments as the buffer hands back. There is no
    /// bounds check here, unlike GetText; a range that runs past the text simply stops when an
    /// empty segment is returned.
    /// </summary>
    public void WriteTextTo(int offset, int length, TextWriter writer)
    {
        if (writer == null) throw new ArgumentNullException(nameof(writer));
        if (_buffer == null || length <= 0)
        {
            return;
        }

        int remaining = length;
        int curOffset = offset;
        while (remaining > 0)
        {
            ReadOnlyMemory<char> segment = TextBuffer.GetText(_buffer, curOffset, remaining);
            // Stops on an empty segment; otherwise remaining would never shrink and the loop would
            // not end.
            if (segment.Length == 0) break;

            writer.Write(segment.Span);
            curOffset += segment.Length;
            remaining -= segment.Length;
        }
    }

    public void WriteTextTo(SnapshotNode node, StringBuilder sb)
    {
        if (node == null) throw new ArgumentNullException(nameof(node));
        if (sb == null) throw new ArgumentNullException(nameof(sb));
        WriteTextTo(node.StartOffset, node.Length, sb);
    }

    /// <summary>
    /// Same segment loop as the TextWriter overload, appending to the StringBuilder instead.
    /// </summary>
    public void WriteTextTo(int offset, int length, StringBuilder sb)
    {
        if (sb == null) throw new ArgumentNullException(nameof(sb));
        if (_buffer == null || length <= 0)
        {
            return;
        }

        int remaining = length;
        int curOffset = offset;
        while (remaining > 0)
        {
            ReadOnlyMemory<char> segment = TextBuffer.GetText(_buffer, curOffset, remaining);
            if (segment.Length == 0) break;

            sb.Append(segment.Span);
            curOffset += segment.Length;
            remaining -= segment.Length;
        }
    }

    /// <summary>
    /// Returns the rendered text of the specified node (its [StartOffset, StartOffset+Length) range).
    /// </summary>
    public string GetText(SnapshotNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(nameof(node));
        }

        return GetText(node.StartOffset, node.Length);
    }

    /// <summary>
    /// Returns text in [offset, offset+length). Materializes a managed string. Use
    /// <see cref="GetTextMemory(int, int)"/> to avoid copies.
    /// </summary>
    public string GetText(int offset, int length)
    {
        // Empty input or a missing buffer returns an empty string before any range check is made.
        if (length <= 0 || _buffer == null)
        {
            return string.Empty;
        }

        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(offset));
        }

        // Unlike GetTextMemory, which clamps, the whole range must fit. For example, TextLength
        // 10, offset 8 and length 5 end at 13 and throw for length.
        if (offset + length > TextLength)
        {
            throw new ArgumentOutOfRangeException(nameof(length));
        }

        var buf = new char[length];
        int cursor = 0;
        // Read advances cursor by the number of chars it copied. If it copied fewer than
        // requested, only that prefix is turned into the string.
        TextBuffer.Read(_buffer, offset, length, buf, ref cursor);

        if (cursor != length)
        {
            return new string(buf, 0, cursor);
        }

        return new string(buf);
    }

    /// <summary>
    /// Copies at most destination.Length chars and returns how many were written. For example,
    /// length 8 with a 5-char destination copies 5 and returns 5. Either bound being out of range
    /// throws under the offset parameter name.
    /// </summary>
    internal int CopyTextTo(int offset, int length, Span<char> destination)
    {
        if (length <= 0 || _buffer == null)
        {
            return 0;
        }

        if (offset < 0 || offset + length > TextLength)
        {
            throw new ArgumentOutOfRangeException(nameof(offset));
        }

        // Capping remaining at the destination size keeps the total copied within the span.
        int remaining = Math.Min(length, destination.Length);
        int curOffset = offset;
        int written = 0;
        while (remaining > 0)
        {
            ReadOnlyMemory<char> segment = TextBuffer.GetText(_buffer, curOffset, remaining);
            if (segment.Length == 0)
                break;

            segment.Span.CopyTo(destination.Slice(written));
            written += segment.Length;
            curOffset += segment.Length;
            remaining -= segment.Length;
        }

        return written;
    }

    /// <summary>
    /// Enumerates the descendant nodes of <see cref="Root"/>.
    /// </summary>
    public IEnumerable<SnapshotNode> EnumerateNodes() => Root.EnumerateDescendants();

    /// <summary>
    /// Because this method is an iterator, the null check on predicate runs when enumeration
    /// starts, not when the method is called.
    /// </summary>
    public IEnumerable<SnapshotNode> EnumerateNodes(Func<SnapshotNode, bool> predicate)
    {
        if (predicate == null)
        {
            throw new ArgumentNullException(nameof(predicate));
        }

        foreach (SnapshotNode n in EnumerateNodes())
        {
            if (predicate(n))
            {
                yield return n;
            }
        }
    }

    /// <summary>
    /// Runs with zero length are left out.
    /// </summary>
    public IEnumerable<SnapshotNode> EnumerateTextRuns() =>
        EnumerateNodes(n => n.Kind == TextDocumentNodeKind.Run && n.Length > 0);

    public IEnumerable<SnapshotNode> EnumerateParagraphs() =>
        EnumerateNodes(n => n.Kind == TextDocumentNodeKind.Paragraph);

    /// <summary>
    /// Recursively builds a <see cref="SnapshotNode"/> from a <see cref="TextNode"/>.
    /// UIContainer nodes (and their subtrees) are excluded from the snapshot.
    /// A cached node whose child count and bounds match the source is reused;
    /// other nodes are recreated.
    /// </summary>
    static SnapshotNode BuildNode(TextNode src)
    {
        // UIContainers (inline + block) never appear in the snapshot tree.
        if (src.Kind == TextDocumentNodeKind.InlineUIContainer
            || src.Kind == TextDocumentNodeKind.BlockUIContainer)
        {
            return null;
        }

        // Holds a cached node whose shape no longer matches, so the handler or the fallback can
        // still take its formatting.
        SnapshotNode cachedNode = null;
        if (src.CacheSnapshotNode)
        {
            SnapshotNode candidate = src.GetSnapshotNodeCache();
            if (candidate != null)
            {
                // The cache is returned as is only when child count, start and length all match.
                // For example, a cached node with 2 children at offset 5 and length 10, against a
                // source now 12 long, is rebuilt, and the old node is passed on as cachedNode.
                if (candidate.Children.Count == src.ChildNodes.Count
                    && candidate.StartOffset == src.StartOffset)
                {
                    if (candidate.Length == src.Length)
                    {
                        return candidate;
                    }
                }

                cachedNode = candidate;
            }
        }

        int childCount = src.ChildNodes.Count;
        SnapshotNodeChildren capturedChildren;
        if (childCount == 0)
        {
            capturedChildren = SnapshotNode.EmptyChildren;
        }
        else
        {
            // The array is sized to the source child count, but UI container children come back
            // null and are skipped. childIndex can therefore end below childCount, and the count
            // is passed to SnapshotNodeChildren; if every child is skipped, the shared
            // EmptyChildren is used.
            var children = new SnapshotNode[childCount];
            var childIndex = 0;
            for (var i = 0; i < childCount; i++)
            {
                SnapshotNode childNode = BuildNode(src.ChildNodes[i]);
                if (childNode != null)
                {
                    children[childIndex++] = childNode;
                }
            }
            capturedChildren = childIndex == 0
                ? SnapshotNode.EmptyChildren
                : new SnapshotNodeChildren(children, childIndex);
        }

        // A registered handler for the kind takes precedence. It receives the element as a
        // RichTextElement, or null if it is not one, along with any stale cached node and the
        // built children.
        INodeKindHandler handler = TextDocumentNodeKind.GetHandler(src.Kind);
        if (handler != null)
        {
            var richEl = src.Element as RichTextElement;
            return handler.CaptureSnapshot(
                src.Kind, src.StartOffset, src.Length, richEl, cachedNode, capturedChildren);
        }

        // The fallback formatting comes from the cached node first, is otherwise read from the
        // element, and stays default when neither exists. The Inline flag decides between an
        // inline node and a block node, both with default inline/block formatting.
        TextElementFormatting tef = default;
        if (cachedNode != null)
        {
            tef = cachedNode.TextElementFormatting;
        }
        else if (src.Element is RichTextElement richEl)
        {
            tef = CaptureTextElementFormatting(richEl);
        }

        return (src.Kind.Flags & NodeKindFlags.Inline) != 0
            ? new InlineSnapshotNode(
                src.Kind, src.StartOffset, src.Length,
                InlineFormatting.Default, capturedChildren, tef)
            : new BlockSnapshotNode(
                src.Kind, src.StartOffset, src.Length,
                BlockFormatting.Default, capturedChildren, tef);
    }

    /// <summary>
    /// Internal entry point to the recursive builder for callers outside this class.
    /// </summary>
    internal static SnapshotNode CreateSnapshotNode(TextNode src) => BuildNode(src);

    /// <summary>
    /// Builds a <see cref="SnapshotNode"/> hierarchy from a <see cref="TextNode"/> subtree,
    /// clipped to the provided offset range.
    /// Returns <c>null</c> if no content within the range is found within this subtree.
    /// </summary>
    internal static SnapshotNode CreateSnapshotNodeInRange(TextNode src, int start, int end)
    {
        if (src.Kind == TextDocumentNodeKind.InlineUIContainer
            || src.Kind == TextDocumentNodeKind.BlockUIContainer)
            return null;

        int nodeStart = src.StartOffset;
        int nodeLength = src.Length;
        int nodeEnd = nodeStart + nodeLength;

        // A zero-length node is kept only if its position lies in the half-open range [start,
        // end). For range [5,10), a node at 5 is kept and one at 10 is dropped.
        if (nodeLength == 0)
        {
            if (nodeStart < start || nodeStart >= end)
                return null;
            return BuildNode(src);
        }

        // Intersects the node with the range. For example, node [3,8) and range [5,10) give [5,8):
        // the clipped node starts at 5 with length 3. No overlap returns null.
        int intersectStart = Math.Max(nodeStart, start);
        int intersectEnd = Math.Min(nodeEnd, end);

        if (intersectStart >= intersectEnd)
            return null;

        // A node lying wholly inside the range is built unclipped, which lets BuildNode return its
        // cache.
        if (intersectStart == nodeStart && intersectEnd == nodeEnd)
            return BuildNode(src);

        // The cache is fetched without the shape check BuildNode makes, because a clipped node is
        // always rebuilt. The cache serves only as handler input and as a source of formatting.
        SnapshotNode cachedNode = null;
        if (src.CacheSnapshotNode)
            cachedNode = src.GetSnapshotNodeCache();

        SnapshotNodeChildren capturedChildren;
        int childCount = src.ChildNodes.Count;
        if (childCount == 0)
        {
            capturedChildren = SnapshotNode.EmptyChildren;
        }
        else
        {
            var children = new SnapshotNode[childCount];
            var childIndex = 0;
            for (var i = 0; i < childCount; i++)
            {
                // Children are clipped against the same absolute range, so children outside it
                // drop out and partly covered ones are trimmed.
                SnapshotNode childNode = CreateSnapshotNodeInRange(src.ChildNodes[i], start, end);
                if (childNode != null)
                {
                    children[childIndex++] = childNode;
                }
            }
            capturedChildren = childIndex == 0
                ? SnapshotNode.EmptyChildren
                : new SnapshotNodeChildren(children, childIndex);
        }

        int clippedLength = intersectEnd - intersectStart;
        INodeKindHandler handler = TextDocumentNodeKind.GetHandler(src.Kind);
        if (handler != null)
        {
            var richEl = src.Element as RichTextElement;
            SnapshotNode result = handler.CaptureSnapshot(
                src.Kind, intersectStart, clippedLength, richEl,
                cachedNode, capturedChildren);
            // If the handler set no FormatMetadata, the cached node's metadata is carried over to
            // the clipped result; BuildNode does not do this.
            if (result.FormatMetadata == null && cachedNode?.FormatMetadata != null)
            {
                result.FormatMetadata = cachedNode.FormatMetadata;
            }
            return result;
        }

        TextElementFormatting tef = default;
        if (cachedNode != null)
        {
            tef = cachedNode.TextElementFormatting;
        }
        else if (src.Element is RichTextElement richEl2)
        {
            tef = CaptureTextElementFormatting(richEl2);
        }

        return (src.Kind.Flags & NodeKindFlags.Inline) != 0
            ? new InlineSnapshotNode(
                src.Kind, intersectStart, clippedLength,
                InlineFormatting.Default, capturedChildren, tef)
            : new BlockSnapshotNode(
                src.Kind, intersectStart, clippedLength,
                BlockFormatting.Default, capturedChildren, tef);
    }

    /// <summary>
    /// Each property is captured only when IsSet reports it set on the element and is otherwise
    /// left null, so a consumer can tell unset from set. The font family is reduced to its name,
    /// and brushes go through ToUInt32, so a set brush that is not solid still gives null.
    /// </summary>
    public static TextElementFormatting CaptureTextElementFormatting(RichTextElement element)
    {
        FontFeature[] fontFeatures = null;
        // Font features are stored only when set and non-empty; an empty collection leaves the
        // field null.
        if (element.IsSet(RichTextElement.FontFeaturesProperty))
        {
            FontFeatureCollection coll = element.FontFeatures;
            if (coll != null && coll.Count > 0)
            {
                fontFeatures = System.Linq.Enumerable.ToArray(coll);
            }
        }

        return new TextElementFormatting
        {
            FontWeight = element.IsSet(RichTextElement.FontWeightProperty)
                ? (FontWeight?)element.FontWeight : null,
            FontStyle = element.IsSet(RichTextElement.FontStyleProperty)
                ? (FontStyle?)element.FontStyle : null,
            FontStretch = element.IsSet(RichTextElement.FontStretchProperty)
                ? (FontStretch?)element.FontStretch : null,
            FontSize = element.IsSet(RichTextElement.FontSizeProperty)
                ? (double?)element.FontSize : null,
            FontFamily = element.IsSet(RichTextElement.FontFamilyProperty)
                ? element.FontFamily?.Name : null,
            ForegroundArgb = element.IsSet(RichTextElement.ForegroundProperty)
                ? ToUInt32(element.Foreground) : null,
            BackgroundArgb = element.IsSet(RichTextElement.BackgroundProperty)
                ? ToUInt32(element.Background) : null,
            LetterSpacing = element.IsSet(RichTextElement.LetterSpacingProperty)
                ? (double?)element.LetterSpacing : null,
            FontFeatures = fontFeatures,
        };
    }

    /// <summary>
    /// Decorations combine the element's type (RichUnderline adds Underline) with every entry in a
    /// RichInline's TextDecorations. Baseline comes first from RichSuperscript or RichSubscript and
    /// only otherwise from an explicitly set BaselineAlignment. For example, a RichUnderline whose
    /// TextDecorations holds a strikethrough yields Underline plus Strikethrough.
    /// </summary>
    public static InlineFormatting CaptureInlineFormatting(RichTextElement element)
    {
        var decorations = TextDecorationFlags.None;
        BaselineAlignment? baseline = null;

        if (element is RichUnderline) decorations |= TextDecorationFlags.Underline;
        if (element is RichSuperscript) baseline = BaselineAlignment.Superscript;
        else if (element is RichSubscript) baseline = BaselineAlignment.Subscript;
        else if (element is RichInline ri && ri.IsSet(RichInline.BaselineAlignmentProperty))
            baseline = ri.BaselineAlignment;

        if (element is RichInline richInline && richInline.TextDecorations != null)
        {
            foreach (TextDecoration td in richInline.TextDecorations)
            {
                // Decoration locations other than the three listed add nothing.
                decorations |= td.Location switch
                {
                    TextDecorationLocation.Underline => TextDecorationFlags.Underline,
                    TextDecorationLocation.Strikethrough => TextDecorationFlags.Strikethrough,
                    TextDecorationLocation.Overline => TextDecorationFlags.Overline,
                    _ => TextDecorationFlags.None,
                };
            }
        }

        // No decorations gives null rather than None. IsSuperscript and IsSubscript are derived
        // from baseline, so an explicit Superscript alignment on a RichInline also sets
        // IsSuperscript.
        return new InlineFormatting
        {
            TextDecorations = decorations != TextDecorationFlags.None ? (TextDecorationFlags?)decorations : null,
            BaselineAlignment = baseline,
            IsSuperscript = baseline == BaselineAlignment.Superscript,
            IsSubscript = baseline == BaselineAlignment.Subscript,
        };
    }

    /// <summary>
    /// Set properties become values. A LineHeight of NaN counts as unset, and thicknesses that
    /// reduce to all zeros become null through ToThickness.
    /// </summary>
    public static BlockFormatting CaptureBlockFormatting(Block block)
    {
        return new BlockFormatting
        {
            TextAlignment = block.IsSet(Block.TextAlignmentProperty)
                ? (TextAlignment?)block.TextAlignment : null,
            LineHeight = block.IsSet(Block.LineHeightProperty) && !double.IsNaN(block.LineHeight)
                ? (double?)block.LineHeight : null,
            Margin = block.IsSet(Block.MarginProperty) ? ToThickness(block.Margin) : null,
            Padding = block.IsSet(Block.PaddingProperty) ? ToThickness(block.Padding) : null,
            FlowDirection = block.IsSet(Block.FlowDirectionProperty)
                ? (FlowDirection?)block.FlowDirection : null,
            BorderThickness = block.IsSet(Block.BorderThicknessProperty)
                ? ToThickness(block.BorderThickness) : null,
            BorderBrushArgb = block.IsSet(Block.BorderBrushProperty)
                ? ToUInt32(block.BorderBrush) : null,
        };
    }

    /// <summary>
    /// Like block capture but without Margin and with VerticalAlignment added. Column and row spans
    /// are recorded only above 1, so the ordinary span of 1 stays null.
    /// </summary>
    public static BlockFormatting CaptureTableCellFormatting(TableCell cell)
    {
        return new BlockFormatting
        {
            TextAlignment = cell.IsSet(TableCell.TextAlignmentProperty)
                ? (TextAlignment?)cell.TextAlignment : null,
            LineHeight = cell.IsSet(TableCell.LineHeightProperty) && !double.IsNaN(cell.LineHeight)
                ? (double?)cell.LineHeight : null,
            Padding = cell.IsSet(TableCell.PaddingProperty) ? ToThickness(cell.Padding) : null,
            FlowDirection = cell.IsSet(TableCell.FlowDirectionProperty)
                ? (FlowDirection?)cell.FlowDirection : null,
            BorderThickness = cell.IsSet(TableCell.BorderThicknessProperty)
                ? ToThickness(cell.BorderThickness) : null,
            BorderBrushArgb = cell.IsSet(TableCell.BorderBrushProperty)
                ? ToUInt32(cell.BorderBrush) : null,
            VerticalAlignment = cell.IsSet(TableCell.VerticalAlignmentProperty)
                ? (Layout.VerticalAlignment?)cell.VerticalAlignment : null,
            ColumnSpan = cell.ColumnSpan > 1 ? cell.ColumnSpan : null,
            RowSpan = cell.RowSpan > 1 ? cell.RowSpan : null,
        };
    }

    /// <summary>
    /// Only a set, positive row height is captured, stored as MinHeight; everything else stays
    /// unset.
    /// </summary>
    public static BlockFormatting CaptureTableRowFormatting(TableRow row)
    {
        return new BlockFormatting
        {
            MinHeight = row.IsSet(TableRow.HeightProperty) && row.Height > 0
                ? (double?)row.Height : null,
        };
    }

    /// <summary>
    /// Each column width is converted with FromGridLength, and Columns stays null when the table
    /// has no columns. The inside border is recorded only when its thickness is set and positive;
    /// otherwise the width is 0 and the color is null. The color is taken only when its brush is
    /// set.
    /// </summary>
    internal static TableFormatting CaptureTableFormatting(Table src)
    {
        TableColumnWidth[] columns = null;
        if (src.Columns.Count > 0)
        {
            columns = new TableColumnWidth[src.Columns.Count];
            for (int i = 0; i < src.Columns.Count; i++)
            {
                columns[i] = TableColumnWidth.FromGridLength(src.Columns[i].Width);
            }
        }

        double insideWidth = 0;
        uint? insideArgb = null;
        if (src.IsSet(Table.InsideBorderThicknessProperty)
            && src.InsideBorderThickness > 0)
        {
            insideWidth = src.InsideBorderThickness;
            insideArgb = src.IsSet(Table.InsideBorderBrushProperty)
                ? ToUInt32(src.InsideBorderBrush) : null;
        }

        return new TableFormatting
        {
            Columns = columns,
            InsideBorderWidth = insideWidth,
            InsideBorderArgb = insideArgb,
        };
    }

    /// <summary>
    /// NaN sides count as 0, and an all-zero result is reported as null. For example, (NaN,0,0,0)
    /// gives null, while (NaN,2,0,0) gives (0,2,0,0).
    /// </summary>
    static Thickness? ToThickness(Thickness t)
    {
        double left = double.IsNaN(t.Left) ? 0 : t.Left;
        double top = double.IsNaN(t.Top) ? 0 : t.Top;
        double right = double.IsNaN(t.Right) ? 0 : t.Right;
        double bottom = double.IsNaN(t.Bottom) ? 0 : t.Bottom;
        if (left == 0 && top == 0 && right == 0 && bottom == 0) return null;
        return new Thickness(left, top, right, bottom);
    }

    /// <summary>
    /// Only solid color brushes yield a value, their color packed by Color.ToUInt32. A null brush
    /// fails the type pattern and gives null, as do other brush types.
    /// </summary>
    static uint? ToUInt32(Media.IBrush brush)
    {
        return brush is Media.ISolidColorBrush scb ? scb.Color.ToUInt32() : null;
    }
}
