/*
 * Handles text runs by creating RichRun elements and capturing them as run snapshot nodes.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class RunNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly RunNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichRun();
    }

    /// <summary>
    /// Kind, element and deferred snapshot are ignored here; the node is built only from the
    /// formatting the base class already resolved, so a run snapshot carries nothing beyond
    /// position, children, inline formatting and text element formatting.
    /// </summary>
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
        return new RunSnapshotNode(startOffset, length, inlineFormatting, children, textElementFormatting);
    }
}
