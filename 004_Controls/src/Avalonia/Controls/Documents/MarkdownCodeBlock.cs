/*
 * Paragraph used for code blocks. It adds two styled properties, a language id and a
 * CodeHighlighter, which styles or bindings can set.
 */
using Avalonia.Controls.Documents;
using Avalonia.Data;

namespace Avalonia.Controls.Documents
{
    public class MarkdownCodeBlock : Paragraph
    {
        public static readonly StyledProperty<CodeHighlighter?> HighlighterProperty =
            AvaloniaProperty.Register<MarkdownCodeBlock, CodeHighlighter?>(
                nameof(Highlighter));

        /// <summary>
        /// CodeBlockNodeKindHandler fills this from the snapshot node's custom data when that data
        /// is a string.
        /// </summary>
        public static readonly StyledProperty<string?> LanguageIdProperty =
            AvaloniaProperty.Register<MarkdownCodeBlock, string?>(
                nameof(LanguageId));

        public string? LanguageId
        {
            get => GetValue(LanguageIdProperty);
            set => SetValue(LanguageIdProperty, value);
        }

        public CodeHighlighter? Highlighter
        {
            get => GetValue(HighlighterProperty);
            set => SetValue(HighlighterProperty, value);
        }
    }
}
