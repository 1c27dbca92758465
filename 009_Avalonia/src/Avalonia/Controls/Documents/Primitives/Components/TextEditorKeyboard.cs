/*
 * Adds editing key handling on top of the base view keyboard, which handles each key first. In
 * read-only mode, or when the host is not an ITextEditorHost, keys that are neither navigation
 * keys nor carry the command modifier are swallowed. Otherwise, keys the base leaves unhandled are
 * matched in order: plain and formatted paste, cut, undo, redo, then bold, italic and underline,
 * and finally Delete, Backspace, Tab and Enter. Deletion runs through DeleteCharacter, which
 * clears selected table cells, deletes a non-empty selection, or deletes beside the caret, all
 * inside the source's selection context and change or undo scopes. Clipboard commands run
 * asynchronously through EditorActions against the host.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.Undo;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Media;
using Avalonia.Controls.Documents.Primitives.Actions;

namespace Avalonia.Controls.Documents.Primitives.Components;

public sealed partial class TextEditorKeyboard : TextViewKeyboard
{
    /// <summary>
    /// The host as an ITextEditorHost, or null when the host is not one or after detach; while null
    /// the component counts as read-only and the cut, paste, undo and redo methods do nothing.
    /// </summary>
    private ITextEditorHost? editorHost;

    private bool IsEditorReadOnly => editorHost?.IsReadOnly ?? true;

    protected override void OnAttached()
    {
        // Assigned before the base attach runs and cleared only after the base detach, so it is
        // set for the whole time the base is attached.
        editorHost = Host as ITextEditorHost;

        base.OnAttached();
    }

    protected override void OnDetached()
    {
        base.OnDetached();

        editorHost = null;
    }

    protected override void OnKeyDown(
        object? sender,
        KeyEventArgs e)
    {
        // Hotkeys are resolved on every key press from the host's UI scope, so the command
        // modifier follows the platform configuration.
        PlatformHotkeyConfiguration hotkeys = EditorHotkeys.FindHotKeys((Visual?)Host?.UIScope);

        KeyModifiers ctrl = hotkeys.CommandModifiers;

        // Read-only: typing keys are marked handled and dropped here, while navigation keys and
        // command-modified keys still reach the base handler.
        if (IsEditorReadOnly && !IsNavigationKey(e.Key)
                             && !e.KeyModifiers.HasFlag(ctrl))
        {
            e.Handled = true;

            return;
        }

        // The base handles navigation and shared shortcuts first; whatever it marks handled never
        // reaches the editing checks below.
        base.OnKeyDown(sender, e);

        if (e.Handled)
        {
            return;
        }

        bool shift = e.KeyModifiers.HasFlag(KeyModifiers.Shift);

        if (!IsEditorReadOnly)
        {
            // Command plus selection modifier with V means plain-text paste; it is tested before
            // the Paste hotkeys so this combination goes to PasteUnformatted first.
            if (new KeyGesture(Key.V, ctrl | hotkeys.SelectionModifiers).Matches(e))
            {
                PasteUnformatted();
                e.Handled = true;

                return;
            }

            if (EditorHotkeys.Check(hotkeys.Cut, e))
            {
                Cut();
                e.Handled = true;

                return;
            }

            if (EditorHotkeys.Check(hotkeys.Paste, e))
            {
                PasteFormatted();
                e.Handled = true;

                return;
            }

            if (EditorHotkeys.Check(hotkeys.Undo, e))
            {
                Undo();
                e.Handled = true;

                return;
            }

            if (EditorHotkeys.Check(hotkeys.Redo, e))
            {
                Redo();
                e.Handled = true;

                return;
            }

            // Formatting shortcuts need exactly the command modifier; with Shift or Alt also held,
            // the keys fall through to the switch below.
            if (e.KeyModifiers == ctrl)
            {
                switch (e.Key)
                {
                    case Key.B:
                        ToggleBold();
                        e.Handled = true;

                        return;
                    case Key.I:
                        ToggleItalic();
                        e.Handled = true;

                        return;
                    case Key.U:
                        ToggleUnderline();
                        e.Handled = true;

                        return;
                }
            }
        }

        // In read-only mode each of these keys breaks out with the event left unhandled.
        switch (e.Key)
        {
            case Key.Delete:
                if (IsEditorReadOnly)
                {
                    break;
                }

                MoveForward();
                e.Handled = true;

                break;
            case Key.Back:
                if (IsEditorReadOnly)
                {
                    break;
                }

                // If the indent handler consumes Backspace, no character is deleted.
                if (HandleIndent(CaretDirection.Forward, true))
                {
                    e.Handled = true;

                    return;
                }

                MoveBackward();
                e.Handled = true;

                break;
            case Key.Tab:
                if (IsEditorReadOnly)
                {
                    break;
                }

                // Shift+Tab passes Forward and plain Tab passes Backward to HandleIndent, together
                // with the shift flag.
                CaretDirection direction =
                    shift
                        ? CaretDirection.Forward
                        : CaretDirection.Backward;

                if (HandleIndent(direction, shift))
                {
                    e.Handled = true;

                    return;
                }

                // Shift+Tab that the indent handler did not consume is still marked handled, so it
                // inserts nothing.
                if (shift)
                {
                    e.Handled = true;

                    return;
                }

                // With no editor host or AcceptsTab false, Tab stays unhandled so other handlers
                // can act on it.
                if (!editorHost?.AcceptsTab ?? true)
                {
                    break;
                }

                // Without a typing component the tab is not inserted and the key stays unhandled.
                TextEditorTyping? typing = Host!.GetComponent<TextEditorTyping>();

                if (typing == null)
                {
                    break;
                }

                typing.InsertText(
                    Selection.CaretPosition,
                    "\t");

                e.Handled = true;

                break;
            // Shift+Enter inserts a line separator and plain Enter a paragraph break; when
            // AcceptsReturn is true the key is marked handled even if no typing component exists.
            case Key.Enter:
                if (!IsEditorReadOnly)
                {
                    if (editorHost?.AcceptsReturn ?? false)
                    {
                        TextEditorTyping? enterTyping = Host!.GetComponent<TextEditorTyping>();

                        if (enterTyping != null)
                        {
                            if (shift)
                            {
                                enterTyping.InsertLineSeparator();
                            }
                            else
                            {
                                enterTyping.InsertParagraphBreak();
                            }
                        }

                        e.Handled = true;
                    }
                }

                break;
        }
    }

    internal void MoveBackward()
    {
        DeleteCharacter(LogicalDirection.Backward);
    }

    internal void MoveForward()
    {
        DeleteCharacter(LogicalDirection.Forward);
    }

    /// <summary>
    /// A selection of table cells is cleared as one undo unit named "Delete" and the caret moves to
    /// the pointer returned, if any; otherwise a non-empty selection is deleted, or else one step
    /// beside the caret. The using scopes close at method exit, after the deletion.
    /// </summary>
    private void DeleteCharacter(LogicalDirection direction)
    {
        IReadOnlyList<TableCell>? selectedCells = Selection.SelectedTableCells;

        if (selectedCells is { Count: > 0 })
        {
            using IDisposable? selectionContext = TextSource.BeginSelectionContext(Selection);
            using IUndoScope? undoScope = TextSource.UndoManager?.BeginUndoUnit("Delete");

            TextPointer? cursor = Selection.ClearTableCellSelection();

            if (cursor is not null)
            {
                Selection.MoveTo(cursor);
            }

            return;
        }

        using IDisposable? context2 = TextSource.BeginSelectionContext(Selection);
        using IDisposable change = TextSource.BeginChange();

        if (DeleteSelection())
        {
            return;
        }

        DeleteAtCaret(direction);
    }

    /// <summary>
    /// Returns false for an empty selection so the caller deletes at the caret; a selection made
    /// only of table rows is removed by DeleteTableRowsOnlySelection before ordinary range
    /// deletion.
    /// </summary>
    private bool DeleteSelection()
    {
        if (Selection.IsEmpty)
        {
            return false;
        }

        TextPointer startPtr = Selection.Start;
        TextPointer endPtr = Selection.End;

        if (DeleteTableRowsOnlySelection(startPtr, endPtr, out TextPointer? resultPtr))
        {
            Selection.MoveTo(resultPtr);

            return true;
        }

        TextPointer result = new TextRange(Selection.Start, Selection.End).DeleteText();
        Selection.MoveTo(result);

        return true;
    }

    /// <summary>
    /// Inside a table cell the caret moves to the next or previous insertion position instead of
    /// deleting; returns false outside a cell or when no such position exists.
    /// </summary>
    private bool StepOverTableBoundary(
        TextPointer caret,
        LogicalDirection direction)
    {
        if (FindTableCell(caret.InternalNode) is null)
        {
            return false;
        }

        TextPointer? cursor = direction == LogicalDirection.Forward
                                  ? TextSource.GetNextInsertionPosition(caret)
                                  : TextSource.GetPreviousInsertionPosition(caret);

        if (cursor is null)
        {
            return false;
        }

        Selection.MoveTo(cursor);

        return true;
    }

    private static bool IsTableNode(TextDocumentNodeKind kind)
    {
        return kind == TextDocumentNodeKind.TableCell;
    }

    /// <summary>
    /// Example: caret at offset 10 deleting backward gives the neighbour at 9, so one character is
    /// removed starting at 9; forward gives 11, so one is removed starting at 10. The count is the
    /// distance between the two offsets, so a step that skips several offsets removes them all.
    /// </summary>
    private void DeleteCharacterAtCaret(TextPointer caret, LogicalDirection direction)
    {
        // If deleting forward we want the next character, backward we want the previous.
        var offsetDir = direction == LogicalDirection.Backward ? -1 : 1;
        var endOfAdjacentChar = direction == LogicalDirection.Backward ? LogicalDirection.Backward : LogicalDirection.Forward;
        TextPointer adjacentChar = caret.GetPositionAtOffset(offsetDir, endOfAdjacentChar);

        if (adjacentChar.Offset == caret.Offset)
        {
            // Adjacent character is at the beginning/end so we can't delete.
            return;
        }

        // A neighbour on the wrong side of the caret is ignored, so nothing is deleted.
        if (((direction == LogicalDirection.Backward) && (adjacentChar.Offset >= caret.Offset))
            || ((direction == LogicalDirection.Forward) && (adjacentChar.Offset <= caret.Offset)))
        {
            return;
        }

        int deleteCaretPosition = direction == LogicalDirection.Backward ? adjacentChar.Offset : caret.Offset;
        int deleteCount = Math.Abs(adjacentChar.Offset - caret.Offset);

        // The caret is placed at the position DeleteText returns.
        TextPointer newCaretPosition = TextSource.DeleteText(deleteCaretPosition, deleteCount);

        Selection.MoveTo(newCaretPosition);
    }

    /// <summary>
    /// Fire-and-forget: OnKeyDown marks the key handled without waiting for the clipboard work to
    /// finish.
    /// </summary>
    public async void Cut()
    {
        if (editorHost == null)
        {
            return;
        }

        await EditorActions.Cut.ExecuteAsync(editorHost);
    }

    /// <summary>
    /// Without an editor host this falls back to the base copy, whereas cut and paste do nothing.
    /// </summary>
    public override async void Copy()
    {
        if (editorHost == null)
        {
            base.Copy();

            return;
        }

        await EditorActions.Copy.ExecuteAsync(editorHost);
    }

    internal async void PasteFormatted()
    {
        if (editorHost == null)
        {
            return;
        }

        await EditorActions.Paste.ExecuteAsync(editorHost);
    }

    internal async void PasteUnformatted()
    {
        if (editorHost == null)
        {
            return;
        }

        await EditorActions.PasteUnformatted.ExecuteAsync(editorHost);
    }

    internal void Undo()
    {
        editorHost?.Undo();
    }

    internal void Redo()
    {
        editorHost?.Redo();
    }

    /// <summary>
    /// Passes Bold as the on value and Normal as the off value to the selection's toggle.
    /// </summary>
    internal void ToggleBold()
    {
        Selection?.TogglePropertyValue(
            RichTextElement.FontWeightProperty,
            FontWeight.Bold,
            FontWeight.Normal);
    }

    internal void ToggleItalic()
    {
        Selection?.TogglePropertyValue(
            RichTextElement.FontStyleProperty,
            FontStyle.Italic,
            FontStyle.Normal);
    }

    /// <summary>
    /// Underline uses null as its off value instead of a named decoration.
    /// </summary>
    internal void ToggleUnderline()
    {
        Selection?.TogglePropertyValue(
            RichInline.TextDecorationsProperty,
            TextDecorations.Underline,
            null);
    }

    public TextEditorKeyboard()
    {
    }

    /// <summary>
    /// Used only as the direction argument of HandleIndent, separate from LogicalDirection.
    /// </summary>
    private enum CaretDirection
    {
        Backward = 0,
        Forward = 1,
    }
}
