/*
 * Creates RichLineBreak elements for the line break inline kind and uses the base inline capture
 * and restore unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class LineBreakNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly LineBreakNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichLineBreak();
    }
}
