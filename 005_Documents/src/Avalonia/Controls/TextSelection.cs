/*
 * Tracks a selection in a TextDocument as an anchor and a caret, with Start and End ordered by
 * offset. Edits run inside the document's BeginChange scopes, and a BeginSelectionContext scope is
 * opened as well when a snapshot is inserted. Property methods walk the document's node tree to
 * pick target elements, choosing paragraphs or table cells for properties owned by Block or
 * TableCell types and runs for everything else. On an empty selection, inline values go into the
 * springload dictionary instead. Every Select, including MoveTo and SelectAll, clears that
 * dictionary, so moving the caret drops pending formatting.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls;

/// <summary>
/// The selection of a <see cref="TextDocument"/>: an anchor and a caret. Formatting applied to an
/// empty selection is kept ("springloaded") for the next text typed at the caret.
/// </summary>
public class TextSelection
{
    /// <summary>
    /// Values may be null, because ApplyPropertyValue stores whatever it is given;
    /// GetSpringloadProperties leaves null entries out.
    /// </summary>
    private readonly Dictionary<AvaloniaProperty, object?> _springload = new();

    public TextSelection(TextDocument document)
    {
        TextDocument = document;
        AnchorPosition = document.ContentStart;
        // A new selection is empty, with both ends at ContentStart.
        CaretPosition = AnchorPosition;
    }

    public TextDocument TextDocument { get; }

    public TextPointer AnchorPosition { get; private set; }

    public TextPointer CaretPosition { get; private set; }

    /// <summary>
    /// Ties go to the anchor. With the anchor at 10 and the caret at 4, Start is the caret (4) and
    /// End is the anchor (10).
    /// </summary>
    public TextPointer Start => AnchorPosition.Offset <= CaretPosition.Offset ? AnchorPosition : CaretPosition;

    public TextPointer End => AnchorPosition.Offset <= CaretPosition.Offset ? CaretPosition : AnchorPosition;

    public bool IsEmpty => AnchorPosition.Offset == CaretPosition.Offset;

    public event EventHandler? Changed;

    /// <summary>The table cells the selection spans when it covers more than one cell.</summary>
    public IReadOnlyList<TableCell> SelectedTableCells
    {
        get
        {
            var cells = new List<TableCell>();
            if (IsEmpty)
            {
                return cells;
            }

            CollectCells(TextDocument.RootNode, Start.Offset, End.Offset, cells);
            // A selection inside a single cell yields an empty list, so callers treat only a span
            // of two or more cells as a cell selection.
            if (cells.Count < 2)
            {
                cells.Clear();
            }

            return cells;
        }
    }

    public IReadOnlyList<TableCell> SelectedCells => SelectedTableCells;

    public void Select(TextPointer anchor, TextPointer caret)
    {
        AnchorPosition = anchor;
        CaretPosition = caret;
        // Any change of position discards springloaded formatting, so it is cleared before Changed
        // is raised.
        _springload.Clear();
        Changed?.Invoke(this, EventArgs.Empty);
    }

    public void SelectAll() => Select(TextDocument.ContentStart, TextDocument.ContentEnd);

    public void MoveTo(TextPointer position) => Select(position, position);

    public DocumentSnapshot CreateSnapshot() => TextDocument.CreateRangeSnapshot(Start, End);

    /// <summary>
    /// Replaces the selection with the paragraphs of a snapshot and puts the caret after them.
    /// </summary>
    public void InsertSnapshot(DocumentSnapshot snapshot)
    {
        using (TextDocument.BeginSelectionContext(this))
        using (TextDocument.BeginChange())
        {
            // A non-empty selection is deleted first, and the pointer DeleteText returns becomes
            // the insertion point.
            TextPointer position = IsEmpty ? CaretPosition : new TextRange(Start, End).DeleteText();
            bool first = true;
            foreach (SnapshotNode paragraph in snapshot.EnumerateParagraphs())
            {
                if (!first)
                {
                    // Every paragraph after the first begins by splitting the current block.
                    // Paragraphs "a" and "b" give: insert "a", split, insert "b".
                    position = TextDocument.SplitAt(position);
                }

                first = false;
                // Trailing CR/LF is dropped because breaks come from SplitAt. An empty paragraph
                // still causes a split but inserts no text.
                string text = snapshot.GetText(paragraph).TrimEnd('\r', '\n');
                if (text.Length > 0)
                {
                    position = TextDocument.InsertText(position, text);
                }
            }

            // The pointer is recreated from the final offset, and the selection collapses there.
            MoveTo(TextDocument.CreatePointer(position.Offset, LogicalDirection.Backward));
        }
    }

    /// <summary>
    /// Sets a property on the selected text, or keeps it for the next typed text when the
    /// selection is empty. Block properties go to the selected blocks.
    /// </summary>
    public void ApplyPropertyValue(AvaloniaProperty property, object? value)
    {
        // Block properties skip this branch and still apply to the paragraph or cell at the caret,
        // even when nothing is selected.
        if (IsEmpty && !IsBlockProperty(property))
        {
            _springload[property] = value;
            Changed?.Invoke(this, EventArgs.Empty);
            return;
        }

        using (TextDocument.BeginChange())
        {
            foreach (RichTextElement element in GetTargets(property))
            {
                element.SetValue(property, value);
            }
        }
    }

    public void ClearPropertyValue(AvaloniaProperty property)
    {
        if (IsEmpty && !IsBlockProperty(property))
        {
            ClearSpringloadProperty(property);
            return;
        }

        using (TextDocument.BeginChange())
        {
            foreach (RichTextElement element in GetTargets(property))
            {
                element.ClearValue(property);
            }
        }
    }

    /// <summary>
    /// Sets <paramref name="onValue"/>, or <paramref name="offValue"/> (clearing the property when
    /// it is null) when the selection already has the on value throughout.
    /// </summary>
    public void TogglePropertyValue(AvaloniaProperty property, object? onValue, object? offValue)
    {
        // On an empty selection that has a springloaded value for the property, that value
        // decides. Otherwise the value read over the selection decides. For example, when the
        // whole selection already holds onValue, isOn is true and offValue is chosen.
        bool isOn = (IsEmpty && _springload.TryGetValue(property, out var springloaded) ? Equals(springloaded, onValue) : TryGetPropertyValue<object?>(property, out var current) && Equals(current, onValue));
        object? value = isOn ? offValue : onValue;
        // A null choice clears the property instead of setting null.
        if (value == null)
        {
            ClearPropertyValue(property);
        }
        else
        {
            ApplyPropertyValue(property, value);
        }
    }

    /// <summary>
    /// Reads a property over the selection: false when the selected elements disagree.
    /// </summary>
    public bool TryGetPropertyValue<T>(AvaloniaProperty property, out T value)
    {
        value = default!;
        bool found = false;
        foreach (RichTextElement element in GetTargets(property))
        {
            object? current = element.GetValue(property);
            // The first target fixes the value. A non-null value that is not a T makes the read
            // fail at once.
            if (!found)
            {
                if (current is not T typed && current != null)
                {
                    return false;
                }

                value = (T)current!;
                found = true;
            }
            else if (!Equals(current, value))
            {
                value = default!;
                return false;
            }
        }

        return found;
    }

    public IReadOnlyDictionary<AvaloniaProperty, object> GetSpringloadProperties()
    {
        var result = new Dictionary<AvaloniaProperty, object>();
        foreach (var (property, value) in _springload)
        {
            // Nulls are skipped, which is why the result's value type is non-nullable.
            if (value != null)
            {
                result[property] = value;
            }
        }

        return result;
    }

    public bool TryGetSpringloadProperty<T>(AvaloniaProperty property, out T value)
    {
        if (_springload.TryGetValue(property, out var stored) && stored is T typed)
        {
            value = typed;
            return true;
        }

        value = default!;
        return false;
    }

    public void ClearSpringloadProperty(AvaloniaProperty property)
    {
        if (_springload.Remove(property))
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Empties the selected table cells and returns the position at the start of the first one.
    /// </summary>
    public TextPointer? ClearTableCellSelection()
    {
        IReadOnlyList<TableCell> cells = SelectedTableCells;
        if (cells.Count == 0)
        {
            return null;
        }

        // The first cell's start is read before the deletions. Emptying that cell does not move
        // its start.
        int firstStart = cells[0].Node.StartOffset;
        using (TextDocument.BeginChange())
        {
            // Cells are walked from last to first, so each deletion shifts only text after the
            // cells still waiting to be emptied.
            for (int i = cells.Count - 1; i >= 0; i--)
            {
                TextNode node = cells[i].Node;
                if (node.Length > 0)
                {
                    TextDocument.DeleteText(node.StartOffset, node.Length);
                }
            }
        }

        return TextDocument.CreatePointer(firstStart, LogicalDirection.Forward);
    }

    /// <summary>
    /// Any property owned by a Block or TableCell subclass counts as a block property, whatever
    /// element it is later set on.
    /// </summary>
    private static bool IsBlockProperty(AvaloniaProperty property)
        => typeof(Block).IsAssignableFrom(property.OwnerType) || typeof(TableCell).IsAssignableFrom(property.OwnerType);

    /// <summary>
    /// The elements a property applies to: the blocks the selection touches for block
    /// properties, otherwise the runs it covers (at an empty selection, the run at the caret).
    /// </summary>
    private List<RichTextElement> GetTargets(AvaloniaProperty property)
    {
        var targets = new List<RichTextElement>();
        int start = Start.Offset;
        int end = End.Offset;
        bool blocks = IsBlockProperty(property);
        Collect(TextDocument.RootNode);
        return targets;

        void Collect(TextNode node)
        {
            foreach (TextNode child in node.ChildNodes)
            {
                int childStart = child.StartOffset;
                int childEnd = childStart + child.Length;
                // An empty selection touches nodes whose range contains the caret, including both
                // ends, so a caret at 5 touches both 0..5 and 5..9. A non-empty selection uses
                // half-open overlap, so a selection of 3..5 does not touch a node starting at 5.
                bool touches = start == end ? childStart <= start && start <= childEnd : childStart < end && start < childEnd;
                if (!touches)
                {
                    continue;
                }

                // Paragraphs are targets for any block property. Table cells are targets only when
                // the property's owner is a TableCell type.
                bool isTarget = blocks
                    ? child.Kind == TextDocumentNodeKind.Paragraph || (child.Kind == TextDocumentNodeKind.TableCell && typeof(TableCell).IsAssignableFrom(property.OwnerType))
                    : child.Kind == TextDocumentNodeKind.Run;
                // EnsureElement may create and attach the element here. Elements on which the
                // property is not registered are passed over, but their children are still
                // searched.
                if (isTarget && (child.Element ?? child.EnsureElement()) is RichTextElement element && AvaloniaPropertyRegistry.Instance.IsRegistered(element, property))
                {
                    targets.Add(element);
                    // With an empty selection and an inline property, the first matching run ends
                    // the scan of this node's remaining children.
                    if (start == end && !blocks)
                    {
                        return;
                    }
                }

                // The walk descends into every touching child, including ones already added as
                // targets.
                Collect(child);
            }
        }
    }

    private static void CollectCells(TextNode node, int start, int end, List<TableCell> cells)
    {
        foreach (TextNode child in node.ChildNodes)
        {
            int childStart = child.StartOffset;
            // Half-open overlap is used, as in GetTargets for a non-empty range. A matching cell
            // is collected without descending into it.
            if (childStart >= end || childStart + child.Length <= start)
            {
                continue;
            }

            if (child.Kind == TextDocumentNodeKind.TableCell)
            {
                if ((child.Element ?? child.EnsureElement()) is TableCell cell)
                {
                    cells.Add(cell);
                }
            }
            else
            {
                CollectCells(child, start, end, cells);
            }
        }
    }
}
