/*
 * Creates RichSuperscript elements for the superscript inline kind and uses the base inline
 * capture and restore unchanged.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class SuperscriptNodeKindHandler : InlineNodeKindHandler
{
    internal static readonly SuperscriptNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichSuperscript();
    }
}
