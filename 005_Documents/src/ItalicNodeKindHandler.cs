/*
 * Creates RichItalic elements for the italic inline kind and uses the base inline capture and
 * restore unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class ItalicNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly ItalicNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichItalic();
    }
}
