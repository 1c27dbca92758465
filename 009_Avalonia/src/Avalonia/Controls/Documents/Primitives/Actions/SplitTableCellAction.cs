/*
 * Splits a merged table cell. Both CanExecute and Execute map the selected cell through
 * GetContainingCell, and they act only on a TableCell that spans more than one column or row. The
 * document performs the split inside a change scope.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Splits a merged cell back into individual cells.
/// </summary>
public sealed class SplitTableCellAction : EditorAction
{
    public override string Id => "Table.SplitCell";
    public override string DisplayName => "Split Cell";

    public override bool CanExecute(ITextEditorHost host)
    {
        if (host.IsReadOnly || host.TextDocument is null)
            return false;

        // Cell must have col-span > 1 or row-span > 1
        var cell = EditorActions.GetSelectedCell(host)?.GetContainingCell() as TableCell;
        return cell != null && (cell.ColumnSpan > 1 || cell.RowSpan > 1);
    }

    public override void Execute(ITextEditorHost host)
    {
        // CanExecute is checked again for direct calls. The cell is looked up a second time so the
        // document call receives a value that is not null.
        if (!CanExecute(host) || EditorActions.GetSelectedCell(host)?.GetContainingCell() is not { } cell)
            return;

        var document = host.TextDocument;
        using (document.BeginChange())
        {
            document.SplitTableCell(cell);
        }
    }
}
