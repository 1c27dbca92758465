using System;
using System.Text;

/// <summary>
/// The flat text of a document. Snapshots take immutable copies of it (<see cref="NodeRange"/>),
/// so later edits never change text a snapshot holds.
/// </summary>
internal sealed class TextBuffer
{
    private readonly StringBuilder _text = new();

    public int Length => _text.Length;

    public void Insert(int offset, string text) => Insert(offset, text.AsMemory());

    public void Insert(int offset, ReadOnlyMemory<char> text) => _text.Insert(offset, text.Span);

    public void InsertText(int offset, NodeRange range) => Insert(offset, range.Text);

    public void InsertContent(int offset, ReadOnlyMemory<char> content) => Insert(offset, content);

    /// <summary>
    /// Adds text at <paramref name="offset"/>; the snapshot builders pass the current end of the buffer.
    /// </summary>
    public void Append(int offset, ReadOnlyMemory<char> text) => Insert(offset, text);

    public void Remove(int offset, int length) => _text.Remove(offset, length);

    public void Delete(int offset, int length) => Remove(offset, length);

    public void Replace(int offset, int length, ReadOnlyMemory<char> text)
    {
        _text.Remove(offset, length);
        _text.Insert(offset, text.Span);
    }

    public string GetText(int offset, int length) => _text.ToString(offset, length);

    public ReadOnlyMemory<char> GetTextMemory(int offset, int length) => GetText(offset, length).AsMemory();

    public NodeRange GetRange(int offset, int length) => new(GetTextMemory(offset, length));

    public SnapshotData Capture(int offset, int length) => new(GetTextMemory(offset, length));

    public SnapshotData Copy(int offset, int length) => Capture(offset, length);

    public NodeRange CloneForSnapshot() => new(_text.ToString().AsMemory());

    /// <summary>
    /// Returns the whole text as one contiguous range.
    /// </summary>
    public NodeRange GetCoalescedFlatText() => CloneForSnapshot();

    /// <summary>
    /// Returns up to <paramref name="length"/> characters of a range from <paramref name="offset"/>;
    /// less when the range ends first.
    /// </summary>
    public static ReadOnlyMemory<char> GetText(NodeRange range, int offset, int length)
    {
        if (offset < 0 || offset >= range.Length || length <= 0)
        {
            return ReadOnlyMemory<char>.Empty;
        }

        return range.Text.Slice(offset, Math.Min(length, range.Length - offset));
    }

    /// <summary>
    /// Copies up to <paramref name="length"/> characters of a range into <paramref name="destination"/>
    /// at <paramref name="cursor"/> and advances the cursor by the number copied.
    /// </summary>
    public static void Read(NodeRange range, int offset, int length, char[] destination, ref int cursor)
    {
        ReadOnlyMemory<char> text = GetText(range, offset, Math.Min(length, destination.Length - cursor));
        text.Span.CopyTo(destination.AsSpan(cursor));
        cursor += text.Length;
    }

    /// <summary>
    /// An immutable piece of text taken from a buffer.
    /// </summary>
    internal sealed class NodeRange
    {
        public NodeRange(ReadOnlyMemory<char> text)
        {
            Text = text;
        }

        public ReadOnlyMemory<char> Text { get; }

        public int Length => Text.Length;
    }
}

/// <summary>
/// Text copied out of a <see cref="TextBuffer"/>, for undo records and moves within the document.
/// </summary>
internal readonly struct SnapshotData
{
    private readonly ReadOnlyMemory<char> _content;

    public SnapshotData(ReadOnlyMemory<char> content)
    {
        _content = content;
    }

    public int Length => _content.Length;

    public ReadOnlyMemory<char> GetContent() => _content;

    public ReadOnlyMemory<char> GetText() => _content;

    public string Text() => _content.ToString();

    public char[] ToOwnedArray() => _content.ToArray();
}
