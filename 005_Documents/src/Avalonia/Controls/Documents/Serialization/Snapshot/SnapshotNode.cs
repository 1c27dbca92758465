/*
 * Models a document snapshot as a tree of nodes, each with a kind, a start offset and length into
 * the snapshot text, element formatting, and a read-only child list. Subclasses add block, inline,
 * list, table, link or image data; only the metadata and custom-data slots can change after
 * construction. Children are a struct view over the first Count items of an array, and
 * EnumerateDescendants walks the tree with an explicit stack instead of recursion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia.Controls.Documents.Imaging;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.Serialization.Snapshot;

/// <summary>
/// An immutable node of a <see cref="DocumentSnapshot"/>: a kind, a text range and its children.
/// Only the format metadata and custom data can be set after construction.
/// </summary>
public abstract class SnapshotNode
{
    /// <summary>
    /// One shared empty list for leaf nodes, so leaves need no array of their own.
    /// </summary>
    public static readonly SnapshotNodeChildren EmptyChildren = new(Array.Empty<SnapshotNode>(), 0);

    protected SnapshotNode(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting)
    {
        Kind = kind;
        StartOffset = startOffset;
        Length = length;
        Children = children;
        TextElementFormatting = textElementFormatting;
    }

    public TextDocumentNodeKind Kind { get; }

    public int StartOffset { get; }

    public int Length { get; }

    public SnapshotNodeChildren Children { get; }

    public TextElementFormatting TextElementFormatting { get; }

    /// <summary>Data a format attaches to the node so that a round trip through it keeps what the model has no place for.</summary>
    public object? FormatMetadata { get; set; }

    /// <summary>Data an application attaches to the node.</summary>
    public object? CustomData { get; set; }

    /// <summary>
    /// Returns null both when nothing is stored and when the stored object is not a T.
    /// </summary>
    public T? GetFormatMetadata<T>() where T : class => FormatMetadata as T;

    public void SetFormatMetadata<T>(T? metadata) where T : class => FormatMetadata = metadata;

    /// <summary>
    /// Enumerates the descendants of this node (not the node itself), depth first, in document order.
    /// </summary>
    public IEnumerable<SnapshotNode> EnumerateDescendants()
    {
        // Each stack entry is a node and the index of its next child to visit, so deep trees use
        // heap memory rather than call depth.
        var stack = new Stack<(SnapshotNode Node, int Index)>();
        stack.Push((this, 0));
        while (stack.Count > 0)
        {
            // For a root R with children A (with child A1) and B, the pops yield A, A1, then B.
            var (node, index) = stack.Pop();
            if (index >= node.Children.Count)
            {
                continue;
            }

            // The parent's next index goes on first so the child pushed after it is visited before
            // the parent's remaining children.
            stack.Push((node, index + 1));
            SnapshotNode child = node.Children[index];
            // Values are produced lazily as the caller pulls them.
            yield return child;
            stack.Push((child, 0));
        }
    }
}

/// <summary>
/// The children of a <see cref="SnapshotNode"/>: the first <see cref="Count"/> items of an array.
/// </summary>
public readonly struct SnapshotNodeChildren : IReadOnlyList<SnapshotNode>
{
    /// <summary>
    /// The array may be longer than Count; items past Count are never read.
    /// </summary>
    private readonly SnapshotNode[] _items;

    /// <summary>
    /// A default instance has a null array and Count 0, so it enumerates nothing.
    /// </summary>
    public SnapshotNodeChildren(SnapshotNode[] items, int count)
    {
        _items = items;
        Count = count;
    }

    public int Count { get; }

    public SnapshotNode this[int index]
    {
        get
        {
            // The unsigned cast turns a negative index into a large value, so one comparison
            // rejects both negative indexes and those at or past Count.
            if ((uint)index >= (uint)Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return _items[index];
        }
    }

    public IEnumerator<SnapshotNode> GetEnumerator()
    {
        // Stops at Count, not at the array length.
        for (int i = 0; i < Count; i++)
        {
            yield return _items[i];
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>
/// Adds block-level formatting; list and table nodes build on it with their own formatting.
/// </summary>
public class BlockSnapshotNode : SnapshotNode
{
    public BlockSnapshotNode(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        BlockFormatting blockFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting = default)
        : base(kind, startOffset, length, children, textElementFormatting)
    {
        BlockFormatting = blockFormatting;
    }

    public BlockFormatting BlockFormatting { get; }
}

/// <summary>
/// Adds inline formatting; run and link nodes fix the kind to Run or Hyperlink.
/// </summary>
public class InlineSnapshotNode : SnapshotNode
{
    public InlineSnapshotNode(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting)
        : base(kind, startOffset, length, children, textElementFormatting)
    {
        InlineFormatting = inlineFormatting;
    }

    public InlineFormatting InlineFormatting { get; }
}

public sealed class RunSnapshotNode : InlineSnapshotNode
{
    public RunSnapshotNode(
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting = default)
        : base(TextDocumentNodeKind.Run, startOffset, length, inlineFormatting, children, textElementFormatting)
    {
    }
}

public sealed class HyperlinkSnapshotNode : InlineSnapshotNode
{
    public HyperlinkSnapshotNode(
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        string hyperlinkUri,
        TextElementFormatting textElementFormatting)
        : base(TextDocumentNodeKind.Hyperlink, startOffset, length, inlineFormatting, children, textElementFormatting)
    {
        HyperlinkUri = hyperlinkUri;
    }

    public string HyperlinkUri { get; }
}

public sealed class ListSnapshotNode : BlockSnapshotNode
{
    public ListSnapshotNode(
        int startOffset,
        int length,
        BlockFormatting blockFormatting,
        ListFormatting listFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting)
        : base(TextDocumentNodeKind.List, startOffset, length, blockFormatting, children, textElementFormatting)
    {
        ListFormatting = listFormatting;
    }

    public ListFormatting ListFormatting { get; }
}

public sealed class TableSnapshotNode : BlockSnapshotNode
{
    public TableSnapshotNode(
        int startOffset,
        int length,
        BlockFormatting blockFormatting,
        TableFormatting tableFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting)
        : base(TextDocumentNodeKind.Table, startOffset, length, blockFormatting, children, textElementFormatting)
    {
        TableFormatting = tableFormatting;
    }

    public TableFormatting TableFormatting { get; }
}

/// <summary>
/// An image: its encoded bytes (or a source URI, or raw pixels for in-memory images) and its size.
/// </summary>
public sealed class ImageSnapshotNode : SnapshotNode
{
    /// <summary>
    /// Source URI and raw pixels are optional, so a node can carry encoded bytes, a URI, or pixels,
    /// with the rest left empty.
    /// </summary>
    public ImageSnapshotNode(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        SnapshotNodeChildren children,
        ReadOnlyMemory<byte> imageData,
        string? imageMimeType,
        double width,
        double height,
        TextElementFormatting textElementFormatting,
        string? altText,
        string? sourceUri = null,
        PixelHolder pixels = default)
        : base(kind, startOffset, length, children, textElementFormatting)
    {
        // Holds the caller's buffer rather than a copy.
        ImageData = imageData;
        ImageMimeType = imageMimeType;
        Width = width;
        Height = height;
        AltText = altText;
        SourceUri = sourceUri;
        Pixels = pixels;
    }

    public ReadOnlyMemory<byte> ImageData { get; }

    public string? ImageMimeType { get; }

    public double Width { get; }

    public double Height { get; }

    public string? AltText { get; }

    public string? SourceUri { get; }

    /// <summary>
    /// A default PixelHolder when no raw pixels were given.
    /// </summary>
    public PixelHolder Pixels { get; }
}
