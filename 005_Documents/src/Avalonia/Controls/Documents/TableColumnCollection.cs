/*
 * Mirrors a table's column list into that table's logical children, so each added column joins the
 * table's ChildLogicals and each removed column leaves them.
 */
using Avalonia.Collections;

namespace Avalonia.Controls.Documents;

/// <summary>
/// Represents the column definitions collection for a Table element.
/// </summary>
public class TableColumnCollection : AvaloniaList<TableColumn>
{
    private readonly Table _table;

    public TableColumnCollection(Table table)
    {
        _table = table;
        // With Remove, Clear reports each column as removed, so the columns leave the logical
        // children through OnItemRemoved instead of reaching the reset callback, which throws.
        ResetBehavior = ResetBehavior.Remove;
        this.ForEachItem(
            OnItemAdded, 
            OnItemRemoved, 
            () => { throw new System.NotSupportedException(); });
    }

    internal Table OwnerTable => _table;

    private void OnItemAdded(TableColumn column)
    {
        OwnerTable.ChildLogicals.Add(column);
    }

    private void OnItemRemoved(TableColumn column)
    {
        OwnerTable.ChildLogicals.Remove(column);
    }
}
