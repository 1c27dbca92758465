/*
 * Two shared instances, Before and After, insert a table column beside the cell that holds the
 * selection, and the private constructor keeps all creation inside the class. CanExecute needs an
 * editable host with a document and a selected cell. Execute checks that again, then asks the
 * document to insert the column inside a change scope, passing the side flag stored on the
 * instance.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Inserts a column before or after the selected cell.
/// </summary>
public sealed class InsertTableColumnAction : EditorAction
{
    /// <summary>
    /// Chooses the side of the selected cell's column: false inserts before it and true inserts
    /// after it. The value is fixed for each instance.
    /// </summary>
    private readonly bool _isAfter;
    private readonly string _id;
    private readonly string _displayName;

    private InsertTableColumnAction(bool isAfter, string id, string displayName)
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

        var cell = EditorActions.GetSelectedCell(host);
        return cell != null;
    }

    public override void Execute(ITextEditorHost host)
    {
        // CanExecute is checked again because Execute can be called without it. The pattern match
        // also gives the insert call a cell that is not null.
        if (!CanExecute(host) || EditorActions.GetSelectedCell(host) is not { } cell)
            return;

        var document = host.TextDocument;
        // The insert runs inside the document's change scope, which ends when the using block
        // disposes it.
        using (document.BeginChange())
        {
            document.InsertTableColumn(cell, _isAfter);
        }
    }

    public static readonly InsertTableColumnAction Before =
        new(isAfter: false, "Table.InsertColumnBefore", "Insert Column Before");

    public static readonly InsertTableColumnAction After =
        new(isAfter: true, "Table.InsertColumnAfter", "Insert Column After");
}
