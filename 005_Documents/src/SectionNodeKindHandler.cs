/*
 * Handles sections by creating Section elements and wrapping each in a SectionNode; snapshot
 * capture and formatting come from the base block handler.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class SectionNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly SectionNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new Section();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new SectionNode((Section)element);
    }
}
