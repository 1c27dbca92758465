/*
 * Base handler for inline node kinds that turns a rich text element, or a snapshot deferred from
 * earlier, into a snapshot node, and writes snapshot formatting back onto an element.
 * CaptureSnapshot resolves formatting with the live element winning over the deferred snapshot. It
 * then passes the result to the overridable CreateInlineSnapshot hook so subclasses can build
 * their own node type. ApplyFormatting runs the other direction, and subclasses must supply
 * CreateElement.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.TextModel.Handlers;

public abstract class InlineNodeKindHandler : INodeKindHandler
{
    public abstract RichTextElement CreateElement(TextDocumentNodeKind kind);

    /// <summary>
    /// By default an inline kind produces no separate document node; a subclass must override this
    /// to supply one.
    /// </summary>
    public virtual DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return null;
    }

    public virtual SnapshotNode CaptureSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot,
        SnapshotNodeChildren children)
    {
        // Start from defaults, take values from the deferred snapshot, then overwrite both from
        // the live element, so element state wins when both exist.
        var textElementFormatting = default(TextElementFormatting);
        var inlineFormatting      = InlineFormatting.Default;

        if (deferredSnapshot is not null)
        {
            textElementFormatting = deferredSnapshot.TextElementFormatting;

            // A deferred snapshot that is not inline still supplies its text element formatting,
            // but inline formatting stays at the default.
            if (deferredSnapshot is InlineSnapshotNode inlineDeferredSnapshot)
            {
                inlineFormatting = inlineDeferredSnapshot.InlineFormatting;
            }
        }

        if (element is not null)
        {
            textElementFormatting = DocumentSnapshot.CaptureTextElementFormatting(element);
            inlineFormatting      = DocumentSnapshot.CaptureInlineFormatting(element);
        }

        var node = CreateInlineSnapshot(kind, startOffset, length, inlineFormatting, children, textElementFormatting, element, deferredSnapshot);

        // Custom data is carried over from the deferred snapshot only when the node built by the
        // subclass set none of its own.
        if (node.CustomData == null && deferredSnapshot?.CustomData != null)
        {
            node.CustomData = deferredSnapshot.CustomData;
        }

        return node;
    }

    public virtual void ApplyFormatting(RichTextElement element, SnapshotNode snapshotNode)
    {
        FlowDocument.ApplyTextElementFormatting(element, snapshotNode.TextElementFormatting);

        // Inline formatting is written only when both the snapshot and the element are inline;
        // otherwise only text element formatting is applied.
        if (snapshotNode is InlineSnapshotNode inlineSnapshot && element is RichInline inline)
        {
            FlowDocument.ApplyInlineFormatting(inline, inlineSnapshot.InlineFormatting);
        }
    }

    /// <summary>
    /// Hook that receives the already resolved formatting plus the raw element and deferred
    /// snapshot, so overrides can read kind-specific data; the default builds a plain inline node.
    /// </summary>
    protected virtual SnapshotNode CreateInlineSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot)
    {
        return new InlineSnapshotNode(kind, startOffset, length, inlineFormatting, children, textElementFormatting);
    }
}
