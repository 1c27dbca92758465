/*
 * Creates RichSpan elements for the span inline kind and uses the base inline capture and restore
 * unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class SpanNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly SpanNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichSpan();
    }
}
