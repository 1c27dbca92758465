/*
 * Two ITextSource implementations feed one paragraph of a TextDocument to the Avalonia text
 * formatter, one run per requested character index. Each one turns the formatter's
 * paragraph-relative index into an absolute document offset and finds the node at that offset. It
 * then makes a TextCharacters chunk, a TextEndOfLine for a line break, a ControlTextRun for an
 * embedded control, or a TextEndOfParagraph when the index is past the paragraph or no node
 * matches. Text and break chunks are clipped to both the node's end and the paragraph's end. The
 * two classes differ in how they resolve run properties and in which node kinds they embed.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Layout;
using Avalonia.Media.Immutable;
using Avalonia.Media.TextFormatting;

/// <summary>
/// Per-paragraph <see cref="ITextSource"/> that resolves run properties by merging the
/// formatting of the nodes between each leaf and the paragraph node.
/// </summary>
internal sealed class MergedParagraphTextSource : ITextSource
{
    private readonly TextDocument _document;
    private readonly TextNode _node;
    private readonly TextRunProperties _property;
    /// <summary>
    /// The start offset and length are copied into int fields once, at construction, so every later
    /// call measures against that range.
    /// </summary>
    private readonly int _markerStart;
    private readonly int _mergedLength;
    private readonly Size? _measuringSize;
    private readonly Action<Control>? _onMeasureChild;
    /// <summary>
    /// Created lazily by TextRunFactory.GetCachedBrush on the first run with a colour and kept for
    /// the lifetime of this source. Later runs with the same packed colour reuse one brush
    /// instance.
    /// </summary>
    private Dictionary<uint, ImmutableSolidColorBrush>? _solidBrushCache;

    /// <summary>Creates a per-paragraph text source over <paramref name="document"/>.</summary>
    public MergedParagraphTextSource(
        TextDocument document,
        TextNode paragraphNode,
        TextRunProperties defaultProperties,
        Size? measuringSize = null,
        Action<Control>? onMeasureChild = null)
    {
        _document = document ?? throw new ArgumentNullException(nameof(document));
        _node = paragraphNode ?? throw new ArgumentNullException(nameof(paragraphNode));
        _property = defaultProperties ?? throw new ArgumentNullException(nameof(defaultProperties));
        _markerStart = paragraphNode.StartOffset;
        _mergedLength = paragraphNode.Span.Length;
        _measuringSize = measuringSize;
        _onMeasureChild = onMeasureChild;
    }

    /// <inheritdoc />
    public TextRun GetTextRun(int textSourceCharacterIndex)
    {
        // The index is relative to the paragraph, so any index at or past the paragraph length
        // ends it. For a 12-character paragraph, index 12 gives TextEndOfParagraph.
        if (textSourceCharacterIndex >= _mergedLength)
            return new TextEndOfParagraph();

        // Gives the absolute document offset. For a paragraph starting at 100, index 5 maps to
        // offset 105.
        var offset = _markerStart + textSourceCharacterIndex;
        var node = GetParagraphNode(offset);
        if (node is null)
            return new TextEndOfParagraph();

        // Text run.
        if (node.Kind == TextDocumentNodeKind.Run)
            return CreateTextRun(node, offset);

        // Line break.
        if (node.Kind == TextDocumentNodeKind.LineBreak)
            return CreateLineBreakRun(node, offset);

        // Inline UI container — embedded as an atomic element.
        if (IsEmbeddedElement(node))
            return CreateEmbeddedRun(node);

        // Descend into the child that contains the offset.
        return DescendAndCreateRun(node, offset);
    }

    /// <summary>
    /// Returns the text from the offset up to whichever comes first, the end of the run node or the
    /// end of the paragraph. For a run at 100 with length 10, a paragraph at 95 with length 12 (so
    /// it ends at 107), and offset 103: remainingInNode is 7, remainingInParagraph is 4, and the
    /// chunk length is 4.
    /// </summary>
    private TextRun CreateTextRun(TextNode runNode, int absoluteOffset)
    {
        var nodeStart = runNode.StartOffset;
        var paraEnd = _markerStart + _mergedLength;
        var offsetInNode = absoluteOffset - nodeStart;
        var remainingInNode = runNode.Span.Length - offsetInNode;
        var remainingInParagraph = paraEnd - absoluteOffset;
        var chunkLength = Math.Min(remainingInNode, remainingInParagraph);
        // A zero or negative length means the offset is at or beyond one of the two ends. The
        // paragraph is ended here instead of emitting an empty run.
        if (chunkLength <= 0)
            return new TextEndOfParagraph();

        var text = _document.GetTextMemory(absoluteOffset, chunkLength);
        if (text.IsEmpty)
            return new TextEndOfParagraph();
        // A slice that does not start at offset zero of its backing store is copied to a new array
        // before the formatter receives it.
        text = ParagraphTextSource.EnsureOwnedMemory(text);

        // Merges formatting from the run node up to the paragraph node. Values no node sets come
        // from the default properties, and brushes come from this source's cache.
        var props = TextRunFactory.CreateRunProperties(runNode, _node, _property, ref _solidBrushCache);
        return new TextCharacters(text, props);
    }

    /// <summary>
    /// Uses the same clipping as text runs, and the clipped length becomes the TextEndOfLine
    /// length. A break node whose span is 2 characters therefore gives TextEndOfLine(2), and the
    /// formatter skips past both characters at once.
    /// </summary>
    private TextRun CreateLineBreakRun(TextNode lineBreakNode, int absoluteOffset)
    {
        var nodeStart = lineBreakNode.StartOffset;
        var paraEnd = _markerStart + _mergedLength;
        var offsetInNode = absoluteOffset - nodeStart;
        var remainingInNode = lineBreakNode.Span.Length - offsetInNode;
        var remainingInParagraph = paraEnd - absoluteOffset;
        var chunkLength = Math.Min(remainingInNode, remainingInParagraph);
        if (chunkLength <= 0)
            return new TextEndOfParagraph();

        return new TextEndOfLine(chunkLength);
    }

    /// <summary>
    /// The element is created with EnsureElement when it does not exist yet. Only a
    /// RichInlineUIContainer with a non-null Child gives a run; any other element, or a container
    /// with no child, ends the paragraph. The child is measured first and the callback runs after
    /// that, both before the ControlTextRun is created. The run uses the paragraph's default
    /// properties.
    /// </summary>
    private TextRun CreateEmbeddedRun(TextNode nodeWithUiContainer)
    {
        if ((nodeWithUiContainer.Element ?? nodeWithUiContainer.EnsureElement()) is RichInlineUIContainer { Child: { } child })
        {
            if (_measuringSize is { } measuringSize)
                child.Measure(measuringSize);

            _onMeasureChild?.Invoke(child);

            return new ControlTextRun(child, _property);
        }

        return new TextEndOfParagraph();
    }

    /// <summary>
    /// Child spans are relative to the parent, so each child's absolute range starts at
    /// parent.StartOffset + child.Span.Start and is half-open. For a parent at 50 and a child with
    /// start 4 and length 6, the child covers 54 to 59, and offset 60 misses it. The first child
    /// that contains the offset wins. If no child contains it, or the parent has no children, the
    /// paragraph ends.
    /// </summary>
    private TextRun DescendAndCreateRun(TextNode parentNode, int absoluteOffset)
    {
        if (parentNode.ChildNodes.Count > 0)
        {
            foreach (var child in parentNode.ChildNodes)
            {
                var childStart = parentNode.StartOffset + child.Span.Start;
                var childEnd = childStart + child.Span.Length;
                if (absoluteOffset >= childStart && absoluteOffset < childEnd)
                {
                    return CreateRunFromNode(child, absoluteOffset);
                }
            }
        }

        return new TextEndOfParagraph();
    }

    /// <summary>
    /// Applies to nodes reached by descent the same kind checks that GetTextRun applies. Container
    /// nodes recurse until a leaf kind is found.
    /// </summary>
    private TextRun CreateRunFromNode(TextNode node, int absoluteOffset)
    {
        if (node.Kind == TextDocumentNodeKind.Run)
        {
            return CreateTextRun(node, absoluteOffset);
        }

        if (node.Kind == TextDocumentNodeKind.LineBreak)
        {
            return CreateLineBreakRun(node, absoluteOffset);
        }

        if (IsEmbeddedElement(node))
        {
            return CreateEmbeddedRun(node);
        }

        return DescendAndCreateRun(node, absoluteOffset);
    }

    private static bool IsEmbeddedElement(TextNode node)
    {
        // InlineUIContainer nodes are atomic
        if (node.Kind == TextDocumentNodeKind.InlineUIContainer)
            return true;

        // Any other node counts as embedded only if its flags include Inline but neither
        // InlineContainer nor Leaf, and it has no children.
        return (node.Kind.Flags&(NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Leaf)) == NodeKindFlags.Inline &&
               node.ChildNodes.Count == 0;
    }

    /// <summary>
    /// Offsets outside the half-open range from the paragraph start to the paragraph end give null.
    /// The one exception is an empty paragraph, where the start offset maps to the paragraph node.
    /// </summary>
    private TextNode? GetParagraphNode(int absoluteOffset)
    {
        var merged0 = _markerStart;
        var merged1 = merged0 + _mergedLength;

        if (absoluteOffset < merged0 || absoluteOffset >= merged1)
        {
            // When the merged range is empty and offset is exactly at merged0,
            // return the paragraph node itself.
            if (_mergedLength == 0 && absoluteOffset == merged0)
                return _node;
            return null;
        }

        // A paragraph with no children is its own leaf. Otherwise the document looks up the leaf
        // below this paragraph.
        if (_node.ChildNodes.Count == 0)
            return _node;

        return _document.GetLeafAtOffset(_node, absoluteOffset);
    }
}

/// <summary>
/// Per-paragraph <see cref="ITextSource"/> that takes run properties from the nearest
/// <see cref="RichTextElement"/> of each leaf.
/// </summary>
internal sealed class ParagraphTextSource : ITextSource
{
    /// <summary>
    /// Unlike MergedParagraphTextSource, properties come whole from the nearest RichTextElement and are
    /// not merged across nodes. Image nodes are also embedded here.
    /// </summary>
    private readonly TextDocument _document;
    private readonly TextNode _node;
    private readonly TextRunProperties _paraProperties;
    private readonly int _contentStart;
    private readonly int _contentLength;
    /// <summary>
    /// The paragraph's own element, created once at construction if needed.
    /// ResolveCharacterProperties uses it as a fallback when no node on the leaf's chain maps to a
    /// RichTextElement.
    /// </summary>
    private readonly RichTextElement? _cachedRichText;
    /// <summary>
    /// Not readonly: the AvailableSize setter replaces it. The new size applies to every embedded
    /// child measured on later GetTextRun calls.
    /// </summary>
    private Size? _measuringSize;
    private readonly Action<Control>? _onMeasureChild;

    /// <summary>
    /// A write-only property that lets the same source measure embedded controls against a new
    /// available size.
    /// </summary>
    internal Size? AvailableSize
    {
        set => _measuringSize = value;
    }

    public ParagraphTextSource(
        TextDocument document,
        TextNode paragraphNode,
        TextRunProperties defaultProperties,
        Size? measuringSize = null,
        Action<Control>? onMeasureChild = null)
    {
        _document = document ?? throw new ArgumentNullException(nameof(document));
        _node = paragraphNode ?? throw new ArgumentNullException(nameof(paragraphNode));
        _paraProperties = defaultProperties ?? throw new ArgumentNullException(nameof(defaultProperties));
        _cachedRichText = (paragraphNode.Element ?? paragraphNode.EnsureElement()) as RichTextElement;

        _contentStart = paragraphNode.StartOffset;
        _contentLength = paragraphNode.Span.Length;
        _measuringSize = measuringSize;
        _onMeasureChild = onMeasureChild;
    }

    /// <inheritdoc />
    public TextRun GetTextRun(int textSourceCharacterIndex)
    {
        // Ends the paragraph once the relative index reaches the paragraph length.
        if (textSourceCharacterIndex >= _contentLength)
            return new TextEndOfParagraph();

        // Converts the formatter's relative index into an absolute document offset.
        var offset = _contentStart + textSourceCharacterIndex;
        var node = GetParagraphNode(offset);
        if (node is null)
            return new TextEndOfParagraph();

        if (node.Kind == TextDocumentNodeKind.Run)
            return CreateTextRun(node, offset);

        if (node.Kind == TextDocumentNodeKind.LineBreak)
            return CreateLineBreakRun(node, offset);

        // Image or inline UI container — embedded as an atomic element.
        if (IsEmbeddedElement(node))
            return CreateEmbeddedRun(node);

        // The node is a container, so the search continues into its children.
        return DescendAndCreateRun(node, offset);
    }

    private TextRun CreateTextRun(TextNode runNode, int absoluteOffset)
    {
        // Uses the same two-end clipping as the merged source. The chunk stops at whichever is
        // nearer, the run's end or the paragraph's end.
        var nodeStart = runNode.StartOffset;
        var paraEnd = _contentStart + _contentLength;
        var offsetInNode = absoluteOffset - nodeStart;
        var remainingInNode = runNode.Span.Length - offsetInNode;
        var remainingInParagraph = paraEnd - absoluteOffset;
        var chunkLength = Math.Min(remainingInNode, remainingInParagraph);
        if (chunkLength <= 0)
            return new TextEndOfParagraph();

        var text = _document.GetTextMemory(absoluteOffset, chunkLength);
        if (text.IsEmpty)
            return new TextEndOfParagraph();
        // Uses the same memory-ownership helper as MergedParagraphTextSource.
        text = EnsureOwnedMemory(text);

        // The whole property set comes from one element and is never merged across nodes.
        var props = ResolveCharacterProperties(runNode);
        return new TextCharacters(text, props);
    }

    private TextRun CreateLineBreakRun(TextNode lineBreakNode, int absoluteOffset)
    {
        // The clipped length becomes the TextEndOfLine length, so the formatter advances over
        // every remaining character of the break node at once.
        var nodeStart = lineBreakNode.StartOffset;
        var paraEnd = _contentStart + _contentLength;
        var offsetInNode = absoluteOffset - nodeStart;
        var remainingInNode = lineBreakNode.Span.Length - offsetInNode;
        var remainingInParagraph = paraEnd - absoluteOffset;
        var chunkLength = Math.Min(remainingInNode, remainingInParagraph);
        if (chunkLength <= 0)
            return new TextEndOfParagraph();

        return new TextEndOfLine(chunkLength);
    }

    private TextRun CreateEmbeddedRun(TextNode nodeWithUiContainer)
    {
        // Only a RichInlineUIContainer with a child gives a ControlTextRun. An Image node whose
        // element is not a RichInlineUIContainer ends the paragraph here.
        if ((nodeWithUiContainer.Element ?? nodeWithUiContainer.EnsureElement()) is RichInlineUIContainer { Child: { } child })
        {
            if (_measuringSize is { } measuringSize)
                child.Measure(measuringSize);

            _onMeasureChild?.Invoke(child);

            return new ControlTextRun(child, _paraProperties);
        }

        return new TextEndOfParagraph();
    }

    private TextRun DescendAndCreateRun(TextNode parentNode, int absoluteOffset)
    {
        // Descend into children to find the run containing the offset
        if (parentNode.ChildNodes.Count > 0)
        {
            foreach (var child in parentNode.ChildNodes)
            {
                // Child spans are relative to the parent's start. The half-open range test lets
                // each offset fall in at most one child.
                var childStart = parentNode.StartOffset + child.Span.Start;
                var childEnd = childStart + child.Span.Length;

                if (absoluteOffset >= childStart && absoluteOffset < childEnd)
                {
                    return CreateRunFromNode(child, absoluteOffset);
                }
            }
        }

        return new TextEndOfParagraph();
    }

    private TextRun CreateRunFromNode(TextNode node, int absoluteOffset)
    {
        if (node.Kind == TextDocumentNodeKind.Run)
        {
            return CreateTextRun(node, absoluteOffset);
        }

        if (node.Kind == TextDocumentNodeKind.LineBreak)
        {
            return CreateLineBreakRun(node, absoluteOffset);
        }

        if (IsEmbeddedElement(node))
        {
            return CreateEmbeddedRun(node);
        }

        return DescendAndCreateRun(node, absoluteOffset);
    }

    private static bool IsEmbeddedElement(TextNode node)
    {
        // InlineUIContainer/Image nodes are atomic
        if (node.Kind == TextDocumentNodeKind.InlineUIContainer || node.Kind == TextDocumentNodeKind.Image)
            return true;

        // Any other node counts as embedded only if its flags include Inline but neither
        // InlineContainer nor Leaf, and it has no children.
        return (node.Kind.Flags & (NodeKindFlags.Inline | NodeKindFlags.InlineContainer | NodeKindFlags.Leaf))
               == NodeKindFlags.Inline
               && node.ChildNodes.Count == 0;
    }

    /// <summary>
    /// Offsets outside the content range give null, except the start offset of an empty paragraph,
    /// which maps to the paragraph node.
    /// </summary>
    private TextNode? GetParagraphNode(int absoluteOffset)
    {
        var contentEnd = _contentStart + _contentLength;
        if (absoluteOffset < _contentStart || absoluteOffset >= contentEnd)
        {
            // When the content range is empty and the offset is exactly at it,
            // return the paragraph node itself.
            if (_contentLength == 0 && absoluteOffset == _contentStart)
                return _node;
            return null;
        }

        if (_node.ChildNodes.Count == 0)
            return _node;

        return _document.GetLeafAtOffset(_node, absoluteOffset);
    }

    // Walks up from the leaf to the nearest node that maps to a RichTextElement and uses
    // that element's run properties; falls back to the paragraph's element, then to the
    // default properties.
    private TextRunProperties ResolveCharacterProperties(TextNode textLeaf)
    {
        // The walk follows Parent links until they run out. It is not limited to the paragraph
        // node, so an ancestor above the paragraph can also supply properties.
        for (var current = textLeaf; current != null; current = current.Parent)
        {
            AvaloniaObject? element = current.Element;
            // EnsureElement() is consulted only when CanCreateElement is set and Element is null.
            if (element == null && current.CanCreateElement)
                element = current.EnsureElement();

            // The first RichTextElement found wins, so nearer elements take precedence over outer
            // ones.
            if (element is RichTextElement richTextElement)
                return ParagraphNode.GetTextRunProperties(richTextElement);
        }

        // Reached only when no node on the whole chain maps to a RichTextElement.
        if (_cachedRichText != null)
            return ParagraphNode.GetTextRunProperties(_cachedRichText);

        return _paraProperties;
    }

    /// <summary>
    /// Returns the slice unchanged when it starts at offset zero of its backing string,
    /// array or memory manager; otherwise returns a copy of it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ReadOnlyMemory<char> EnsureOwnedMemory(ReadOnlyMemory<char> slice)
    {
        // Each backing kind is checked in turn. A slice at offset zero is returned as is, and a
        // slice that starts later is copied with ToArray.
        if (MemoryMarshal.TryGetString(slice, out _, out var offset, out _))
        {
            // If memory is a string, the offset must start from zero.
            if (offset != 0)
                return slice.ToArray();
            return slice;
        }

        if (MemoryMarshal.TryGetArray(slice, out var array))
        {
            // If memory is an array, the offset must start from zero.
            if (array.Offset != 0)
                return slice.ToArray();
            return slice;
        }

        if (MemoryMarshal.TryGetMemoryManager<char, MemoryManager<char>>(slice, out _, out var accessibleOffset, out _))
        {
            if (accessibleOffset != 0)
                return slice.ToArray();
            return slice;
        }

        // Memory whose backing is none of the three kinds is always copied.
        return slice.ToArray();
    }
}
