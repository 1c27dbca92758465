/*
 * Handles table rows by creating TableRow elements wrapped in TableRowNode document nodes; capture
 * and formatting come from the base block handler.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class TableRowNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly TableRowNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new TableRow();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new TableRowNode((TableRow)element);
    }
}
