using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.Undo;

/// <summary>
/// Collects the text changes of one outermost change of a document.
/// </summary>
internal sealed class ChangeTracker
{
    public DocumentChangeKind? FirstTextChangeKind { get; set; }

    public IUndoUnit? FirstUndoUnit { get; set; }

    public List<TextChangeEventArgs> TextChanges { get; } = new();

    public void RecordChange(TextChangeEventArgs change)
    {
        TextChanges.Add(change);
        FirstTextChangeKind ??= change.Kind;
    }

    public void Reset()
    {
        FirstTextChangeKind = null;
        FirstUndoUnit = null;
        TextChanges.Clear();
    }
}

/// <summary>
/// Raised before the text of a document changes.
/// </summary>
internal sealed class DocumentChangingEventArgs : EventArgs
{
    public DocumentChangingEventArgs(int offset, int removedLength, int insertedLength, DocumentChangeKind kind)
    {
        Offset = offset;
        RemovedLength = removedLength;
        InsertedLength = insertedLength;
        Kind = kind;
    }

    public int Offset { get; }

    public int RemovedLength { get; }

    public int InsertedLength { get; }

    public DocumentChangeKind Kind { get; }
}

/// <summary>
/// A property value set on an element during a change; undo puts the old value back.
/// </summary>
internal sealed class PendingEdit : IUndoUnit
{
    private readonly AvaloniaObject _target;
    private readonly AvaloniaProperty _property;
    private readonly object? _oldValue;
    private readonly object? _newValue;

    public PendingEdit(AvaloniaObject target, AvaloniaProperty property, object? oldValue, object? newValue)
    {
        _target = target;
        _property = property;
        _oldValue = oldValue;
        _newValue = newValue;
    }

    public object? OldValue => _oldValue;

    public void Undo() => Apply(_oldValue);

    public void Redo() => Apply(_newValue);

    private void Apply(object? value)
    {
        if (value == AvaloniaProperty.UnsetValue)
        {
            _target.ClearValue(_property);
        }
        else
        {
            _target.SetValue(_property, value);
        }
    }
}

/// <summary>
/// The text and inline structure of a block, taken before its tail is cut off so the tail can be
/// rebuilt in a new block.
/// </summary>
internal sealed class SplitState
{
    private SplitState(SnapshotData content, SnapshotNode rootSnapshot)
    {
        Content = content;
        RootSnapshot = rootSnapshot;
    }

    public SnapshotData Content { get; }

    public SnapshotNode RootSnapshot { get; }

    public static SplitState Capture(TextDocument document, TextNode blockNode)
        => new(document.TextStore.Capture(blockNode.StartOffset, blockNode.Length), DocumentSnapshot.CreateSnapshotNode(blockNode));
}
