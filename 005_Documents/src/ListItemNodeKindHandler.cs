/*
 * Handles list items by creating ListItem elements, wrapping each in a ListMarkerNode as its
 * document node, and applying snapshot block formatting through the formatter specific to list
 * items.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class ListItemNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly ListItemNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new ListItem();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        // The cast throws if the element is not a ListItem.
        return new ListMarkerNode((ListItem)element);
    }

    protected override void ApplyBlockFormatting(RichTextElement element, BlockSnapshotNode snapshotNode)
    {
        // Elements that are not list items receive no block formatting.
        if (element is ListItem listItem)
        {
            FlowDocument.ApplyListItemFormatting(listItem, snapshotNode.BlockFormatting);
        }
    }
}
