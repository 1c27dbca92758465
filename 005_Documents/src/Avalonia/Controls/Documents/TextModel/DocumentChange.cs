using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.Undo;

namespace Avalonia.Controls.Documents.TextModel;

public enum DocumentChangeKind
{
    Insert,
    Delete,
    Replace,
}

/// <summary>
/// One text change: where, how much was removed and inserted, in which node.
/// </summary>
public sealed class DocumentChange
{
    internal DocumentChange(int offset, int removedLength, int insertedLength, TextNode node, DocumentChangeKind kind, long version)
    {
        Offset = offset;
        RemovedLength = removedLength;
        InsertedLength = insertedLength;
        Node = node;
        Kind = kind;
        Version = version;
    }

    public int Offset { get; }

    public int RemovedLength { get; }

    public int InsertedLength { get; }

    internal TextNode Node { get; }

    public DocumentChangeKind Kind { get; }

    public long Version { get; }
}

public sealed class TextChangeEventArgs : EventArgs
{
    public TextChangeEventArgs(DocumentChange change, ReadOnlyMemory<char> text)
    {
        Change = change;
        Text = text;
    }

    public DocumentChange Change { get; }

    /// <summary>The inserted text.</summary>
    public ReadOnlyMemory<char> Text { get; }

    public DocumentChangeKind Kind => Change.Kind;
}

/// <summary>
/// Raised once when an outermost change ends: the text changes it made, the kind of the first,
/// and the undo unit they went into.
/// </summary>
public sealed class DocumentChangedEventArgs : EventArgs
{
    public DocumentChangedEventArgs(bool isContentChange, IReadOnlyList<TextChangeEventArgs> changes, DocumentChangeKind? firstChangeKind, IUndoUnit? undoUnit)
    {
        IsContentChange = isContentChange;
        Changes = changes;
        FirstChangeKind = firstChangeKind;
        UndoUnit = undoUnit;
    }

    public bool IsContentChange { get; }

    public IReadOnlyList<TextChangeEventArgs> Changes { get; }

    public DocumentChangeKind? FirstChangeKind { get; }

    public IUndoUnit? UndoUnit { get; }
}

/// <summary>
/// The selection at the start or end of a change, kept by undo units to restore it.
/// </summary>
public sealed class SelectionSnapshot
{
    public SelectionSnapshot(TextPointer anchor, int anchorOffsetInNode, int[] anchorNodePath, TextPointer caret, int caretOffsetInNode, int[] caretNodePath)
    {
        Anchor = anchor;
        AnchorOffsetInNode = anchorOffsetInNode;
        AnchorNodePath = anchorNodePath;
        Caret = caret;
        CaretOffsetInNode = caretOffsetInNode;
        CaretNodePath = caretNodePath;
    }

    public TextPointer Anchor { get; }

    public int AnchorOffsetInNode { get; }

    public int[] AnchorNodePath { get; }

    public TextPointer Caret { get; }

    public int CaretOffsetInNode { get; }

    public int[] CaretNodePath { get; }
}

/// <summary>
/// The property values of a node's block and run captured before a deletion, to put back on the
/// text that remains.
/// </summary>
internal sealed class FormattingSnapshot
{
    public FormattingSnapshot(TextNode node, List<(AvaloniaProperty Property, object? Value)>? blockProperties, List<(AvaloniaProperty Property, object? Value)>? runProperties)
    {
        Node = node;
        BlockProperties = blockProperties;
        RunProperties = runProperties;
    }

    public TextNode Node { get; }

    public List<(AvaloniaProperty Property, object? Value)>? BlockProperties { get; }

    public List<(AvaloniaProperty Property, object? Value)>? RunProperties { get; }
}

/// <summary>
/// Sets a flag for the lifetime of the scope and clears it on dispose.
/// </summary>
internal ref struct ChangeScope
{
    private readonly ref bool _flag;

    public ChangeScope(ref bool flag)
    {
        _flag = ref flag;
        _flag = true;
    }

    public void End() => _flag = false;

    public void Dispose() => End();
}

/// <summary>
/// Ends a change begun by <see cref="TextDocument.BeginChange"/> when disposed.
/// </summary>
internal sealed class DocumentChangeScope : IDisposable
{
    private TextDocument? _document;

    public DocumentChangeScope(TextDocument document)
    {
        _document = document;
    }

    public void Dispose()
    {
        TextDocument? document = _document;
        _document = null;
        document?.EndChange();
    }
}

/// <summary>
/// Puts back the previous selection context when disposed.
/// </summary>
internal sealed class SelectionScope : IDisposable
{
    private readonly TextDocument _document;
    private readonly TextSelection? _previous;
    private bool _disposed;

    public SelectionScope(TextDocument document, TextSelection? previous)
    {
        _document = document;
        _previous = previous;
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        _document.RestoreSelectionContext(_previous);
    }
}

/// <summary>
/// Groups the edits of one node in a change: begins a change on creation and ends it on dispose,
/// raising the node's content change.
/// </summary>
internal sealed class NodeScope : IDisposable
{
    private readonly TextDocument _document;
    private readonly TextNode _node;
    private readonly IDisposable _change;

    public NodeScope(TextDocument document, TextNode node)
    {
        _document = document;
        _node = node;
        _change = document.BeginChange();
    }

    public void Dispose()
    {
        _document.NotifyContentChanged(_node);
        _change.Dispose();
    }
}
