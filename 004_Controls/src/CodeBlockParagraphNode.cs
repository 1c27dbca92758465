using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Lays out a code block as a paragraph.
/// </summary>
internal sealed class CodeBlockParagraphNode : ParagraphNode
{
    public CodeBlockParagraphNode( MarkdownCodeBlock codeBlock )
        : base( codeBlock )
    {
    }
}
