using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Lays out a code block as a paragraph; CopyCodeBlockAdorner finds code blocks through it.
/// </summary>
internal sealed class CodeBlockParagraphNode : ParagraphNode
{
    public CodeBlockParagraphNode( MarkdownCodeBlock codeBlock )
        : base( codeBlock )
    {
        CodeBlock = codeBlock;
    }

    public MarkdownCodeBlock CodeBlock { get; }
}
