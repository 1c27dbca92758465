/*
 * Handles table cells by creating TableCell elements wrapped in TableCellNode document nodes and
 * applying block formatting through the formatter specific to table cells.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class TableCellNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly TableCellNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new TableCell();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        // The cast throws if the element is not a TableCell.
        return new TableCellNode((TableCell)element);
    }

    protected override void ApplyBlockFormatting(RichTextElement element, BlockSnapshotNode snapshotNode)
    {
        // Elements that are not table cells receive no block formatting.
        if (element is TableCell tableCell)
        {
            FlowDocument.ApplyTableCellFormatting(tableCell, snapshotNode.BlockFormatting);
        }
    }
}
