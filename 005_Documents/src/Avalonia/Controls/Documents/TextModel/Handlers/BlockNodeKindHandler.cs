/*
 * A base handler for block-level node kinds turns live elements into snapshot nodes and puts
 * snapshot formatting back on elements. CaptureSnapshot layers its values: defaults first, then a
 * deferred snapshot, then the live element. It passes the result to CreateBlockSnapshot, which
 * subclasses override to build their own node type. ApplyFormatting works the other way: it always
 * sets text element formatting, and it passes block formatting to ApplyBlockFormatting only when
 * the snapshot is a block node. Subclasses must supply CreateElement, and CreateDocumentNode
 * returns no layout node unless it is overridden.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.TextModel.Handlers;

/// <summary>
/// Base handler for block kinds: snapshots formatting as a block node.
/// </summary>
public abstract class BlockNodeKindHandler : INodeKindHandler
{
    public abstract RichTextElement CreateElement(TextDocumentNodeKind kind);

    public virtual DocumentNode? CreateDocumentNode(RichTextElement element) => null;

    public virtual SnapshotNode CaptureSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot,
        SnapshotNodeChildren children)
    {
        // Defaults, then the deferred snapshot, then the live element, as for inlines.
        var textElementFormatting = default(TextElementFormatting);
        var blockFormatting = BlockFormatting.Default;

        // A deferred snapshot that is not a block node supplies only its text element formatting.
        if (deferredSnapshot is not null)
        {
            textElementFormatting = deferredSnapshot.TextElementFormatting;
            if (deferredSnapshot is BlockSnapshotNode blockDeferredSnapshot)
            {
                blockFormatting = blockDeferredSnapshot.BlockFormatting;
            }
        }

        // A live element replaces the deferred values wholesale rather than merging with them.
        if (element is not null)
        {
            textElementFormatting = DocumentSnapshot.CaptureTextElementFormatting(element);
            // Elements other than these three kinds keep the block formatting from the deferred
            // snapshot, or the default.
            blockFormatting = element switch
            {
                Block block => DocumentSnapshot.CaptureBlockFormatting(block),
                TableCell cell => DocumentSnapshot.CaptureTableCellFormatting(cell),
                TableRow row => DocumentSnapshot.CaptureTableRowFormatting(row),
                _ => blockFormatting,
            };
        }

        var node = CreateBlockSnapshot(kind, startOffset, length, blockFormatting, children, textElementFormatting, element, deferredSnapshot);

        // CustomData carries over from the deferred snapshot only if the created node did not set
        // its own.
        if (node.CustomData == null && deferredSnapshot?.CustomData != null)
        {
            node.CustomData = deferredSnapshot.CustomData;
        }

        return node;
    }

    public virtual void ApplyFormatting(RichTextElement element, SnapshotNode snapshotNode)
    {
        FlowDocument.ApplyTextElementFormatting(element, snapshotNode.TextElementFormatting);

        if (snapshotNode is BlockSnapshotNode blockSnapshot)
        {
            ApplyBlockFormatting(element, blockSnapshot);
        }
    }

    /// <summary>
    /// Applies the block formatting of a snapshot node; blocks take it directly.
    /// </summary>
    protected virtual void ApplyBlockFormatting(RichTextElement element, BlockSnapshotNode snapshotNode)
    {
        // Non-block elements get no block formatting here; a subclass must override this method to
        // apply it to them.
        if (element is Block block)
        {
            FlowDocument.ApplyBlockFormatting(block, snapshotNode.BlockFormatting);
        }
    }

    protected virtual SnapshotNode CreateBlockSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        BlockFormatting blockFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot)
    {
        // The element and the deferred snapshot go unused here and are passed on for overrides.
        return new BlockSnapshotNode(kind, startOffset, length, blockFormatting, children, textElementFormatting);
    }
}
