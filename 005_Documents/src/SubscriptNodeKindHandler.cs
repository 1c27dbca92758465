/*
 * Creates RichSubscript elements for the subscript inline kind and uses the base inline capture
 * and restore unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class SubscriptNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly SubscriptNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichSubscript();
    }
}
