/*
 * Two shared instances, Before and After, insert a table row beside the row that holds the
 * selection, and the private constructor keeps creation inside the class. CanExecute needs an
 * editable host with a document and a selected row. Execute checks that again, then passes the row
 * and the stored side flag to the document inside a change scope.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Inserts a row before or after the selected row.
/// </summary>
public sealed class InsertTableRowAction : EditorAction
{
    /// <summary>
    /// False inserts above the selected row and true inserts below it. The value is set once, by
    /// the constructor.
    /// </summary>
    private readonly bool _isAfter;
    private readonly string _id;
    private readonly string _displayName;

    private InsertTableRowAction(bool isAfter, string id, string displayName)
    {
        _isAfter = isAfter;
        _id = id;
        _displayName = displayName;
    }

    public override string Id => _id;
    public override string DisplayName => _displayName;

    public override bool CanExecute(ITextEditorHost host)
    {
        if (host.IsReadOnly || host.TextDocument is null)
            return false;

        var row = EditorActions.GetSelectedRow(host);
        return row != null;
    }

    public override void Execute(ITextEditorHost host)
    {
        // Checking CanExecute again covers direct calls. The match also gives the document call a
        // row that is not null.
        if (!CanExecute(host) || EditorActions.GetSelectedRow(host) is not { } row)
            return;

        var document = host.TextDocument;
        using (document.BeginChange())
        {
            document.InsertTableRow(row, _isAfter);
        }
    }

    /// <summary>
    /// Each of these instances is created once, when the class is initialized, and is then shared
    /// by every caller.
    /// </summary>
    public static readonly InsertTableRowAction Before =
        new(isAfter: false, "Table.InsertRowBefore", "Insert Row Before");

    public static readonly InsertTableRowAction After =
        new(isAfter: true, "Table.InsertRowAfter", "Insert Row After");
}
