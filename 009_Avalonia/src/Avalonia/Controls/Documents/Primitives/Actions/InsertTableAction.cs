using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;

namespace Avalonia.Controls.Documents.Primitives.Actions;

/// <summary>
/// Inserts a table, next to the selected block when there is one.
/// Uses 3x3 by default.
/// </summary>
public sealed class InsertTableAction : EditorAction
{
    private const int DefaultRows = 3;
    private const int DefaultColumns = 3;

    public override string Id => "Table.Insert";
    public override string DisplayName => "Insert Table";

    /// <summary>
    /// Only read-only mode and the lack of a document block insertion; a selection is not required.
    /// </summary>
    public override bool CanExecute(ITextEditorHost host)
        => !host.IsReadOnly && host.TextDocument is not null;

    public override void Execute(ITextEditorHost host)
    {
        ExecuteWithSize(host, DefaultRows, DefaultColumns);
    }

    /// <summary>
    /// Inserts a table of the given dimensions.
    /// </summary>
    public void ExecuteWithSize(ITextEditorHost host, int rowCount, int colCount)
    {
        var document = host.TextDocument;
        if (document is null)
            return;

        // Insert relative to the selected block when it has a document node;
        // otherwise use the document's default insertion point.
        var selection = (host as RichTextEditor)?.Selection;
        // The context is null when the host is not a RichTextEditor or has no selection; a using
        // on null is allowed and does nothing.
        var context = selection != null ? document.BeginSelectionContext(selection) : null;
        using (context)
        using (document.BeginChange())
        {
            // The paragraph is looked up inside the change scope so that the insert position and
            // the edit come from the same document state.
            var paragraph = EditorActions.GetSelectedParagraph(host);
            if (paragraph?.Node != null)
            {
                document.InsertTableBetweenParagraphs(paragraph.Node, rowCount, colCount);
            }
            else
            {
                document.InsertTable(rowCount, colCount);
            }

            // This runs after either insert path and inside the same change, so the table and its
            // trailing paragraph are applied as one change.
            document.EnsureParagraphAfterTable();
        }
    }
}
