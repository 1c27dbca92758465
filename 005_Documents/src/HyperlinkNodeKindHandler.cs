/*
 * Handles hyperlink inlines: it creates RichHyperlink elements, captures their navigation URI as a
 * string into a hyperlink snapshot, and turns that string back into a URI when formatting is
 * applied.
 */
using System;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class HyperlinkNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly HyperlinkNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichHyperlink();
    }

    protected override SnapshotNode CreateInlineSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot)
    {
        // The live element's URI overrides one from the deferred snapshot, so a hyperlink element
        // with no URI yields null here even if the deferred snapshot had one.
        string? navigateUri = null;

        // Preserve the original hyperlink URI across document round-trips.
        if (deferredSnapshot is HyperlinkSnapshotNode rawNode)
        {
            navigateUri = rawNode.HyperlinkUri;
        }

        if (element is RichHyperlink hyperlink)
        {
            navigateUri = hyperlink.NavigateUri?.ToString();
        }

        // A missing URI is stored as an empty string, so the snapshot never holds null.
        return new HyperlinkSnapshotNode(startOffset, length, inlineFormatting, children, navigateUri ?? string.Empty, textElementFormatting);
    }

    public override void ApplyFormatting(RichTextElement element, SnapshotNode snapshotNode)
    {
        base.ApplyFormatting(element, snapshotNode);

        if (snapshotNode is HyperlinkSnapshotNode hyperlinkNode && element is RichHyperlink hyperlink)
        {
            // A stored string that does not parse as a relative or absolute URI leaves NavigateUri
            // unchanged instead of clearing it.
            if (Uri.TryCreate(hyperlinkNode.HyperlinkUri, UriKind.RelativeOrAbsolute, out var uri))
            {
                hyperlink.NavigateUri = uri;
            }
        }
    }
}
