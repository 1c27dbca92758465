using System;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Input;

namespace Avalonia.Controls.Documents.Primitives.Components;

public sealed partial class TextEditorKeyboard
{
    private static bool IsNavigationKey(Key key)
        => key is Key.Left or Key.Right or Key.Up or Key.Down or Key.Home or Key.End or Key.PageUp or Key.PageDown;

    /// <summary>The table cell a node lies in, if any.</summary>
    private static TextNode? FindTableCell(TextNode? node)
    {
        for (; node != null; node = node.Parent)
        {
            if (IsTableNode(node.Kind))
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Deletes the character before or after the caret; at the edge of a table cell the caret
    /// steps out of the cell instead, so cells are never merged.
    /// </summary>
    private void DeleteAtCaret(LogicalDirection direction)
    {
        TextPointer caret = Selection.CaretPosition;
        if (FindTableCell(caret.InternalNode) is { } cell)
        {
            int edge = direction == LogicalDirection.Backward ? cell.StartOffset : cell.EndOffset;
            if (caret.Offset == edge && StepOverTableBoundary(caret, direction))
            {
                return;
            }
        }

        DeleteCharacterAtCaret(caret, direction);
    }

    /// <summary>
    /// When the selection covers whole rows of one table, removes those rows.
    /// </summary>
    private bool DeleteTableRowsOnlySelection(TextPointer start, TextPointer end, out TextPointer? result)
    {
        result = null;
        TextNode? startRow = TextDocument.FindAncestorOfKind(start.InternalNode, TextDocumentNodeKind.TableRow);
        TextNode? endRow = TextDocument.FindAncestorOfKind(end.InternalNode, TextDocumentNodeKind.TableRow);
        if (startRow?.Parent == null || endRow?.Parent == null || !ReferenceEquals(startRow.Parent, endRow.Parent)
            || start.Offset != startRow.StartOffset || end.Offset != endRow.EndOffset)
        {
            return false;
        }

        TextNode group = startRow.Parent;
        int first = startRow.GetIndexInParent();
        int last = endRow.GetIndexInParent();
        for (int i = last; i >= first; i--)
        {
            TextSource.RemoveNode(group.ChildNodes[i]);
        }

        result = TextSource.CreatePointer(Math.Min(start.Offset, TextSource.Length), LogicalDirection.Forward);
        return true;
    }

    /// <summary>
    /// Outdents the list item at the caret (Backspace at its start, Shift+Tab): its paragraphs
    /// leave the list. Indenting is left to the tab character.
    /// </summary>
    private bool HandleIndent(CaretDirection direction, bool shift)
    {
        if (direction != CaretDirection.Forward || !Selection.IsEmpty)
        {
            return false;
        }

        TextPointer caret = Selection.CaretPosition;
        TextNode? item = TextDocument.FindAncestorOfKind(caret.InternalNode, TextDocumentNodeKind.ListItem);
        if (item == null || caret.Offset != item.StartOffset)
        {
            return false;
        }

        using (TextSource.BeginSelectionContext(Selection))
        using (TextSource.BeginChange())
        {
            if (TextSource.ExtractListItem(item) is { } position)
            {
                Selection.MoveTo(position);
            }
        }

        return true;
    }
}
