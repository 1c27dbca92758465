/*
 * Handles paragraphs by creating Paragraph elements and wrapping each in a ParagraphNode; snapshot
 * capture and formatting come from the base block handler.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class ParagraphNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly ParagraphNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new Paragraph();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new ParagraphNode((Paragraph)element);
    }
}
