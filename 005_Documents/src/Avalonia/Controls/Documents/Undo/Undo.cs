/*
 * Keeps a document's undo and redo history. Record adds a unit to the group opened by
 * BeginUndoUnit, or, when no group is open, pushes it straight onto the undo stack and clears
 * redo. Nested BeginUndoUnit calls share one group, which is pushed when the outermost scope is
 * disposed and only if it recorded something. Undo and Redo pop a unit from one stack and apply it
 * with State set to Undoing or Redoing, so Record ignores the edits the replay makes, then push it
 * onto the other stack. The text units store an offset and text, and replay by calling the
 * document's core edit methods inside a change.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Undo;

/// <summary>
/// One step that can be undone and redone.
/// </summary>
public interface IUndoUnit
{
    void Undo();

    void Redo();
}

/// <summary>
/// An open undo unit: the steps recorded until it is disposed are undone together.
/// </summary>
public interface IUndoScope : IDisposable
{
    /// <summary>The unit the scope collects into.</summary>
    IUndoUnit? Unit { get; }

    /// <summary>
    /// Redo of the group restores this selection; Undo restores the one captured when the unit
    /// began.
    /// </summary>
    void SetSelectionAfter(SelectionSnapshot selection);
}

public interface IUndoManager
{
    bool IsEnabled { get; }

    bool CanRedo { get; }

    IUndoScope BeginUndoUnit(string name, SelectionSnapshot? selectionBefore = null);

    void Record(IUndoUnit unit);

    void Undo();

    void Redo();
}

/// <summary>
/// Any state other than Normal makes IsEnabled false, so Record drops units and Move refuses to
/// start another replay.
/// </summary>
public enum UndoState
{
    Normal,
    Undoing,
    Redoing,
}

/// <summary>
/// The undo and redo stacks of a document. Steps recorded while a unit is open are grouped into
/// it; nothing is recorded while undoing or redoing.
/// </summary>
public sealed class UndoStack : IUndoManager
{
    private readonly Stack<IUndoUnit> _undo = new();
    private readonly Stack<IUndoUnit> _redo = new();
    /// <summary>
    /// _open receives recorded units while _depth, the count of scopes not yet disposed, is above
    /// zero.
    /// </summary>
    private UndoGroup? _open;
    private int _depth;

    public UndoState State { get; private set; }

    public bool IsEnabled => State == UndoState.Normal;

    public bool CanRedo => _redo.Count > 0;

    /// <summary>The kind of the last text change recorded.</summary>
    public DocumentChangeKind? LastChangeKind { get; private set; }

    /// <summary>The last unit put on the undo stack.</summary>
    public IUndoUnit? LastUndoUnit => _undo.Count > 0 ? _undo.Peek() : null;

    /// <summary>
    /// Only the outermost call creates the group, and the names of inner calls are ignored. For
    /// example, outer with a null selection then inner with S gives the group S, and a later inner
    /// with T keeps S.
    /// </summary>
    public IUndoScope BeginUndoUnit(string name, SelectionSnapshot? selectionBefore = null)
    {
        if (_depth++ == 0)
        {
            _open = new UndoGroup(name, selectionBefore);
        }
        else
        {
            // A unit opened without a selection takes the one its first inner change captured.
            _open!.SelectionBefore ??= selectionBefore;
        }

        // Every call returns a new scope that must be disposed once to bring _depth back down.
        return new Scope(this);
    }

    public void Record(IUndoUnit unit)
    {
        // While replaying, the unit is dropped and LastChangeKind is left as it was.
        if (!IsEnabled)
        {
            return;
        }

        LastChangeKind = unit switch
        {
            InsertUndoUnit => DocumentChangeKind.Insert,
            DeleteUndoUnit => DocumentChangeKind.Delete,
            ReplaceUndoUnit => DocumentChangeKind.Replace,
            _ => LastChangeKind,
        };

        if (_open != null)
        {
            _open.Units.Add(unit);
        }
        else
        {
            // Push clears the redo stack, so a change outside any group discards redoable steps.
            Push(unit);
        }
    }

    public void Undo() => Move(_undo, _redo, UndoState.Undoing, static unit => unit.Undo());

    public void Redo() => Move(_redo, _undo, UndoState.Redoing, static unit => unit.Redo());

    private void Move(Stack<IUndoUnit> from, Stack<IUndoUnit> to, UndoState state, Action<IUndoUnit> apply)
    {
        // Does nothing when the stack is empty or a replay is already running, so a unit that
        // calls Undo during its own replay has no effect.
        if (from.Count == 0 || State != UndoState.Normal)
        {
            return;
        }

        // If apply throws, State is still reset and the exception propagates, with the popped unit
        // on neither stack.
        IUndoUnit unit = from.Pop();
        State = state;
        try
        {
            apply(unit);
        }
        finally
        {
            State = UndoState.Normal;
            // Cleared because the replayed edits were not recorded, so the previous value no
            // longer describes the last change.
            LastChangeKind = null;
        }

        to.Push(unit);
    }

    private void Push(IUndoUnit unit)
    {
        _undo.Push(unit);
        _redo.Clear();
    }

    private void End()
    {
        // With two nested scopes, the first Dispose takes _depth from 2 to 1 and returns; the
        // second takes it to 0 and finishes the group.
        if (--_depth > 0 || _open == null)
        {
            return;
        }

        UndoGroup group = _open;
        _open = null;
        // An empty group is discarded, so opening and closing a scope without edits leaves the
        // redo stack intact.
        if (group.Units.Count > 0)
        {
            Push(group);
        }
    }

    private sealed class Scope : IUndoScope
    {
        private UndoStack? _owner;
        private readonly UndoGroup? _unit;

        public Scope(UndoStack owner)
        {
            _owner = owner;
            // The group is captured at creation, so Unit and SetSelectionAfter still reach it
            // after End has pushed it.
            _unit = owner._open;
        }

        /// <summary>
        /// Callers get EmptyUndoUnit instead of an empty group.
        /// </summary>
        public IUndoUnit? Unit => _unit is { Units.Count: > 0 } ? _unit : EmptyUndoUnit.Instance;

        public void SetSelectionAfter(SelectionSnapshot selection)
        {
            if (_unit != null)
            {
                _unit.SelectionAfter = selection;
            }
        }

        /// <summary>
        /// _owner is cleared first, so a second Dispose does not call End again and unbalance
        /// _depth.
        /// </summary>
        public void Dispose()
        {
            UndoStack? owner = _owner;
            _owner = null;
            owner?.End();
        }
    }

    /// <summary>
    /// The steps of one undo unit, with the selection before and after them.
    /// </summary>
    private sealed class UndoGroup : CompositeUndoRecord
    {
        public UndoGroup(string name, SelectionSnapshot? selectionBefore)
            : base(new List<IUndoUnit>())
        {
            Name = name;
            SelectionBefore = selectionBefore;
        }

        public string Name { get; }

        public SelectionSnapshot? SelectionBefore { get; set; }

        public SelectionSnapshot? SelectionAfter { get; set; }

        public override void Undo()
        {
            // The steps are undone first, and the selection is restored afterwards, on the text as
            // it was before the unit.
            base.Undo();
            RestoreSelection(SelectionBefore);
        }

        public override void Redo()
        {
            base.Redo();
            RestoreSelection(SelectionAfter);
        }

        /// <summary>
        /// A null snapshot restores nothing; the document is reached through the snapshot's anchor.
        /// </summary>
        private static void RestoreSelection(SelectionSnapshot? selection) => selection?.Anchor.TextDocument.RestoreSelection(selection);
    }
}

/// <summary>
/// Several steps undone in reverse order and redone in order.
/// </summary>
public class CompositeUndoRecord : IUndoUnit
{
    public CompositeUndoRecord(IEnumerable<IUndoUnit> units)
    {
        // Copies the sequence into a new list. UndoGroup passes an empty list and adds to Units as
        // steps are recorded.
        Units = new List<IUndoUnit>(units);
    }

    public List<IUndoUnit> Units { get; }

    public virtual void Undo()
    {
        // Reverse order matters because later offsets depend on earlier steps. For example, after
        // inserting "ab" at 0 and then deleting offset 1, the delete must be undone before the
        // insert.
        for (int i = Units.Count - 1; i >= 0; i--)
        {
            Units[i].Undo();
        }
    }

    public virtual void Redo()
    {
        foreach (IUndoUnit unit in Units)
        {
            unit.Redo();
        }
    }
}

/// <summary>
/// Stands for "nothing recorded".
/// </summary>
public sealed class EmptyUndoUnit : IUndoUnit
{
    public static readonly EmptyUndoUnit Instance = new();

    private EmptyUndoUnit()
    {
    }

    public void Undo()
    {
    }

    public void Redo()
    {
    }
}

/// <summary>
/// Text inserted at an offset.
/// </summary>
internal sealed class InsertUndoUnit : IUndoUnit
{
    private readonly TextDocument _document;
    private readonly int _offset;
    private readonly ReadOnlyMemory<char> _text;
    private readonly LogicalDirection _direction;

    public InsertUndoUnit(TextDocument document, int offset, ReadOnlyMemory<char> text, TextNode? node, LogicalDirection direction)
    {
        _document = document;
        _offset = offset;
        // ToArray copies the characters, so later changes to the caller's buffer do not alter what
        // Redo inserts.
        _text = text.ToArray();
        _direction = direction;
    }

    public void Undo()
    {
        using (_document.BeginChange())
        {
            // Removes exactly the span the insert produced: _text.Length characters starting at
            // _offset.
            _document.DeleteRangeCore(_offset, _text.Length);
        }
    }

    public void Redo()
    {
        using (_document.BeginChange())
        {
            _document.InsertTextCore(_offset, null, _direction, _text);
        }
    }
}

/// <summary>
/// Text deleted at an offset.
/// </summary>
internal sealed class DeleteUndoUnit : IUndoUnit
{
    private readonly TextDocument _document;
    private readonly int _offset;
    private readonly SnapshotData _text;

    public DeleteUndoUnit(TextDocument document, int offset, SnapshotData text, TextNode? node)
    {
        _document = document;
        _offset = offset;
        _text = text;
    }

    public void Undo()
    {
        using (_document.BeginChange())
        {
            // Puts the deleted content back at its offset, leaning forward.
            _document.InsertTextCore(_offset, null, LogicalDirection.Forward, _text.GetContent());
        }
    }

    public void Redo()
    {
        using (_document.BeginChange())
        {
            _document.DeleteRangeCore(_offset, _text.Length);
        }
    }
}

/// <summary>
/// Text replaced at an offset.
/// </summary>
internal sealed class ReplaceUndoUnit : IUndoUnit
{
    private readonly TextDocument _document;
    private readonly int _offset;
    private readonly SnapshotData _deleted;
    private readonly ReadOnlyMemory<char> _inserted;

    public ReplaceUndoUnit(TextDocument document, int offset, SnapshotData deleted, ReadOnlyMemory<char> inserted, TextNode? node)
    {
        _document = document;
        _offset = offset;
        _deleted = deleted;
        _inserted = inserted.ToArray();
    }

    public void Undo()
    {
        using (_document.BeginChange())
        {
            // For "cat" replaced by "dog!" at 5, Undo replaces 4 characters at 5 with "cat", and
            // Redo replaces 3 characters at 5 with "dog!".
            _document.ReplaceTextCore(_offset, _inserted.Length, _deleted.GetContent());
        }
    }

    public void Redo()
    {
        using (_document.BeginChange())
        {
            _document.ReplaceTextCore(_offset, _deleted.Length, _inserted);
        }
    }
}
