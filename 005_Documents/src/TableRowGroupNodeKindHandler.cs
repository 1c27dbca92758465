/*
 * Handles table row groups by creating TableRowGroup elements wrapped in TableRowGroupNode
 * document nodes; capture and formatting come from the base block handler.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class TableRowGroupNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly TableRowGroupNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new TableRowGroup();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new TableRowGroupNode((TableRowGroup)element);
    }
}
