/*
 * Creates MarkdownCodeBlock paragraphs and wraps them in a code-block document node. Formatting
 * adds a codeBlock class and copies a string custom-data value into LanguageId.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class CodeBlockNodeKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement(TextDocumentNodeKind kind) => new MarkdownCodeBlock();

    /// <summary>
    /// Other elements get a plain ParagraphNode. They must be Paragraphs, or the cast throws an
    /// InvalidCastException.
    /// </summary>
    public override DocumentNode CreateDocumentNode(RichTextElement richTextElement)
        => richTextElement is MarkdownCodeBlock block
            ? new CodeBlockParagraphNode(block)
            : new ParagraphNode((Paragraph)richTextElement);

    /// <inheritdoc />
    public override void ApplyFormatting(RichTextElement element, SnapshotNode node)
    {
        base.ApplyFormatting(element, node);
        element.Classes.Add("codeBlock");
        // Custom data that is not a string leaves LanguageId unchanged.
        if (element is MarkdownCodeBlock codeBlock
            && node.CustomData is string languageId)
        {
            codeBlock.LanguageId = languageId;
        }
    }
}
