/*
 * Registers the Markdown node kinds as static fields. Each pairs a name and structural flags with
 * a handler that creates and formats its element, and some also pass the element type they
 * produce. Registration happens in the type's static initialization, so reading any one field
 * registers all of them.
 */
using Avalonia.Controls.Documents.TextModel.Handlers;

namespace Avalonia.Controls.Documents.TextModel
{
    /// <summary>
    /// Node kinds registered for Markdown content.
    /// </summary>
    public static class MarkdownNodeKinds
    {
        public static readonly TextDocumentNodeKind Heading = TextDocumentNodeKind.Register("MarkdownHeading", NodeKindFlags.Block | NodeKindFlags.Formatted, new ParagraphKindHandler());

        /// <summary>
        /// CodeBlockNodeKindHandler creates the MarkdownCodeBlock type named here.
        /// </summary>
        public static readonly TextDocumentNodeKind CodeBlock = TextDocumentNodeKind.Register("MarkdownCodeBlock", NodeKindFlags.Block | NodeKindFlags.Formatted, typeof(MarkdownCodeBlock), new CodeBlockNodeKindHandler());

        /// <summary>
        /// Quote and alert blocks are container sections that hold other blocks. The alert handler
        /// builds a Section for its element.
        /// </summary>
        public static readonly TextDocumentNodeKind QuoteBlock = TextDocumentNodeKind.Register("MarkdownQuoteBlock", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.Section, new QuoteBlockKindHandler());

        public static readonly TextDocumentNodeKind AlertBlock = TextDocumentNodeKind.Register("MarkdownAlertBlock", NodeKindFlags.Block | NodeKindFlags.Container | NodeKindFlags.Section, new AlertBlockNodeKindHandler());

        public static readonly TextDocumentNodeKind ThematicBreak = TextDocumentNodeKind.Register("MarkdownThematicBreak", NodeKindFlags.Block, new ThematicBreakKindHandler());

        /// <summary>
        /// Inline-only kind; its handler produces a RichSpan with a code class.
        /// </summary>
        public static readonly TextDocumentNodeKind CodeInline = TextDocumentNodeKind.Register("MarkdownCodeInline", NodeKindFlags.Inline | NodeKindFlags.Formatted, new CodeInlineNodeKindHandler());

        public static readonly TextDocumentNodeKind Image = TextDocumentNodeKind.Register("MarkdownImage", NodeKindFlags.Inline, typeof(MarkdownImage),
            new ImageNodeKindHandler());

        public static readonly TextDocumentNodeKind TaskListItem = TextDocumentNodeKind.Register("MarkdownTaskListItem", NodeKindFlags.Block | NodeKindFlags.Container, typeof(MarkdownTaskListItem),
            new TaskListItemKindHandler());

        /// <summary>
        /// Ensures the markdown node kinds are registered before deserialization
        /// or text-model operations encounter them.
        /// </summary>
        internal static void EnsureRegistered()
        {
            // Reading one field forces the static initializer, which registers every kind. The
            // discard keeps the read.
            _ = Heading;
        }
    }
}
