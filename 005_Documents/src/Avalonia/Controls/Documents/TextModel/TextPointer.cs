using System;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

namespace Avalonia.Controls.Documents.TextModel;

/// <summary>
/// A position in a <see cref="TextDocument"/>: an offset, the direction it leans to, and the node
/// it was resolved in. A pointer is stale once the document's positions have changed.
/// </summary>
public sealed class TextPointer
{
    internal TextPointer(TextDocument document, int offset, LogicalDirection direction, TextNode node, long version)
    {
        TextDocument = document;
        Offset = offset;
        LogicalDirection = direction;
        InternalNode = node;
        Version = version;
    }

    public TextDocument TextDocument { get; }

    public int Offset { get; }

    public LogicalDirection LogicalDirection { get; }

    internal TextNode InternalNode { get; }

    internal long Version { get; }

    public bool IsStale => Version != TextDocument.PositionVersion;

    /// <summary>
    /// Creates a pointer at an offset of the same document.
    /// </summary>
    public TextPointer? CreatePointer(int offset, LogicalDirection direction) => TextDocument.CreatePointer(offset, direction);

    /// <summary>
    /// Returns the position <paramref name="delta"/> offsets away, clamped to the document.
    /// </summary>
    public TextPointer GetPositionAtOffset(int delta, LogicalDirection direction) => TextDocument.CreatePointer(Offset + delta, direction);

    /// <summary>
    /// Returns this position resolved again in the current tree.
    /// </summary>
    public TextPointer CreateNormalizedPosition() => TextDocument.CreatePointer(Offset, LogicalDirection);

    /// <summary>
    /// The element of the node this position lies in.
    /// </summary>
    public RichTextElement? GetContainingElement()
    {
        for (TextNode? node = InternalNode; node != null; node = node.Parent)
        {
            if ((node.Element ?? node.EnsureElement()) is RichTextElement element)
            {
                return element;
            }
        }

        return null;
    }

    /// <summary>
    /// The innermost block element around this position that can be selected as a whole (a
    /// table, image container or the block itself).
    /// </summary>
    public Block? GetSelectableAncestor()
    {
        for (TextNode? node = InternalNode; node != null; node = node.Parent)
        {
            if ((node.Kind.Flags & NodeKindFlags.Block) != 0 && node.Kind != TextDocumentNodeKind.Document
                && (node.Element ?? node.EnsureElement()) is Block block)
            {
                return block;
            }
        }

        return null;
    }

    public override string ToString() => $"{Offset} ({LogicalDirection})";
}

/// <summary>
/// The text between two positions.
/// </summary>
public sealed class TextRange
{
    public TextRange(TextPointer start, TextPointer end)
    {
        Start = start;
        End = end;
    }

    public TextPointer Start { get; }

    public TextPointer End { get; }

    /// <summary>
    /// Deletes the text of the range, as one change.
    /// </summary>
    public TextPointer DeleteText()
    {
        TextDocument document = Start.TextDocument;
        int start = Math.Min(Start.Offset, End.Offset);
        int count = Math.Abs(End.Offset - Start.Offset);
        using (document.BeginChange())
        {
            return document.DeleteText(start, count);
        }
    }
}

/// <summary>
/// A position that does not follow the document: an offset and a direction.
/// </summary>
public readonly struct StaticTextPointer : IEquatable<StaticTextPointer>
{
    public StaticTextPointer(int offset, LogicalDirection direction)
    {
        Offset = offset;
        Direction = direction;
    }

    public int Offset { get; }

    public LogicalDirection Direction { get; }

    public bool Equals(StaticTextPointer other) => Offset == other.Offset && Direction == other.Direction;

    public override bool Equals(object? obj) => obj is StaticTextPointer other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(Offset, Direction);

    public static bool operator ==(StaticTextPointer left, StaticTextPointer right) => left.Equals(right);

    public static bool operator !=(StaticTextPointer left, StaticTextPointer right) => !left.Equals(right);
}
