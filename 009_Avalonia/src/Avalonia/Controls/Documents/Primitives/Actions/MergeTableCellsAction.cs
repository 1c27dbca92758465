/*
 * Merges table cells when at least two can be gathered from the selection. GetSelectedCells
 * prefers the selection's explicit cell set. Otherwise it combines the boundary cells from
 * TableSelectionHelper with any table cell elements in the selection, keeping each cell once.
 * Execute checks CanExecute again, then gathers the cells afresh and passes them to the document
 * inside a change scope.
 */
using System.Collections.Generic;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Merges the selected table cells into one cell.
/// </summary>
public sealed class MergeTableCellsAction : EditorAction
{
    public override string Id => "Table.MergeCells";
    public override string DisplayName => "Merge Cells";

    public override bool CanExecute(ITextEditorHost host)
    {
        if (host.IsReadOnly || host.TextDocument is null)
            return false;

        // The cells are gathered again on every query, so the result follows the current
        // selection. With one cell or none, merging is disabled.
        return GetSelectedCells(host).Count >= 2;
    }

    public override void Execute(ITextEditorHost host)
    {
        if (!CanExecute(host))
            return;

        var document = host.TextDocument;
        using (document.BeginChange())
        {
            document.MergeTableCells(GetSelectedCells(host));
        }
    }

    private static List<TableCell> GetSelectedCells(ITextEditorHost host)
    {
        var cells = new List<TableCell>();
        var selection = host.Selection;
        if (selection is null)
            return cells;

        var selectedCells = selection.SelectedCells;
        // An explicit cell selection takes priority. It is copied into a new list, so the document
        // is not handed the selection's own collection.
        if (selectedCells != null && selectedCells.Count > 0)
            return new List<TableCell>(selectedCells);

        var document = host.TextDocument;
        if (document is null)
            return cells;

        // The start cell is added first, then the end cell, then any other selected cells.
        // Contains keeps each cell once: a selection that starts and ends in the same cell adds
        // that cell a single time.
        TableSelectionHelper.GetBoundaryCells(document, selection, out var startCell, out var endCell);
        if (startCell != null)
            cells.Add(startCell);
        if (endCell != null && !cells.Contains(endCell))
            cells.Add(endCell);

        foreach (var element in EditorActions.GetSelectedElements(host, TextDocumentNodeKind.TableCell))
        {
            // Elements that are not TableCell instances are skipped.
            if (element is TableCell cell && !cells.Contains(cell))
                cells.Add(cell);
        }

        return cells;
    }
}
