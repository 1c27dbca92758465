using System;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;

namespace Avalonia.Controls.Documents.TextModel.Handlers;

/// <summary>
/// Handler for bold inlines; the base handler does all the snapshot work.
/// </summary>
internal sealed class BoldNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly BoldNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind) => new RichBold();
}

/// <summary>
/// Handler for the document root: its element is the owning <see cref="FlowDocument"/>, which the
/// document sets itself, so none is created here. Its snapshot keeps the document's format metadata.
/// </summary>
internal sealed class DocumentNodeKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
        => throw new InvalidOperationException("The document root's element is its FlowDocument.");

    public override SnapshotNode CaptureSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot,
        SnapshotNodeChildren children)
    {
        var node = base.CaptureSnapshot(kind, startOffset, length, element, deferredSnapshot, children);
        if (deferredSnapshot?.FormatMetadata != null)
        {
            node.FormatMetadata = deferredSnapshot.FormatMetadata;
        }

        return node;
    }
}

/// <summary>
/// Handler for block UI containers; they lay out as their control.
/// </summary>
internal sealed class BlockUIContainerNodeKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement(TextDocumentNodeKind kind) => new BlockUIContainer();

    public override DocumentNode? CreateDocumentNode(RichTextElement element) => new BlockUIContainerNode((BlockUIContainer)element);
}

/// <summary>
/// Handler for inline UI containers.
/// </summary>
internal sealed class InlineUIContainerNodeKindHandler : InlineNodeKindHandler
{
    public override RichTextElement CreateElement(TextDocumentNodeKind kind) => new RichInlineUIContainer();
}
