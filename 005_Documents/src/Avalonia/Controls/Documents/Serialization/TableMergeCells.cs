using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Serialization;

/// <summary>
/// One grid slot of a table row (the merge plan of the RTF and DOCX writers): a cell at its starting column with its spans, or a continuation
/// slot for a column that a cell from an earlier row still covers (Node is then that cell).
/// </summary>
internal readonly record struct TableCellSlot(
    SnapshotNode Node,
    int StartColumn,
    int ColumnSpan,
    int RowSpan,
    bool IsContinuationCell);

internal static class TableMergeCells
{
    /// <summary>
    /// Places every cell of every row (direct rows or rows inside row groups) on the column grid.
    /// A cell starts at the first column not covered by a row span from above; covered columns get
    /// a continuation slot in order, also after the row's last cell.
    /// </summary>
    public static List<List<TableCellSlot>> BuildCellMaps(SnapshotNode table, int columnCount)
    {
        var maps = new List<List<TableCellSlot>>();
        var covering = new (SnapshotNode Node, int ColumnSpan, int RowsLeft)?[Math.Max(0, columnCount)];

        foreach (var row in EnumerateRows(table))
        {
            var slots = new List<TableCellSlot>();
            var column = 0;
            foreach (var cell in row.Children)
            {
                if (cell.Kind != TextDocumentNodeKind.TableCell)
                {
                    continue;
                }

                column = AddContinuations(slots, covering, column, stopAtFree: true);
                var formatting = cell is BlockSnapshotNode block ? block.BlockFormatting : default;
                var columnSpan = Math.Max(1, formatting.ColumnSpan ?? 1);
                var rowSpan = Math.Max(1, formatting.RowSpan ?? 1);
                slots.Add(new TableCellSlot(cell, column, columnSpan, rowSpan, false));
                if (rowSpan > 1 && column < covering.Length)
                {
                    covering[column] = (cell, columnSpan, rowSpan - 1);
                }

                column += columnSpan;
            }

            AddContinuations(slots, covering, column, stopAtFree: false);
            maps.Add(slots);
        }

        return maps;
    }

    private static int AddContinuations(
        List<TableCellSlot> slots,
        (SnapshotNode Node, int ColumnSpan, int RowsLeft)?[] covering,
        int column,
        bool stopAtFree)
    {
        while (column < covering.Length)
        {
            if (covering[column] is not { } cover)
            {
                if (stopAtFree)
                {
                    return column;
                }

                column++;
                continue;
            }

            slots.Add(new TableCellSlot(cover.Node, column, cover.ColumnSpan, 1, true));
            covering[column] = cover.RowsLeft > 1 ? cover with { RowsLeft = cover.RowsLeft - 1 } : null;
            column += cover.ColumnSpan;
        }

        return column;
    }

    private static IEnumerable<SnapshotNode> EnumerateRows(SnapshotNode table)
    {
        foreach (var child in table.Children)
        {
            if (child.Kind == TextDocumentNodeKind.TableRow)
            {
                yield return child;
            }
            else if (child.Kind == TextDocumentNodeKind.TableRowGroup)
            {
                foreach (var row in child.Children)
                {
                    if (row.Kind == TextDocumentNodeKind.TableRow)
                    {
                        yield return row;
                    }
                }
            }
        }
    }
}
