/*
 * Creates RichUnderline elements for the underline inline kind and uses the base inline capture
 * and restore unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class UnderlineNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly UnderlineNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichUnderline();
    }
}
