/*
 * Renders an inline code span as a custom inline of the code-inline kind holding a single plain
 * run with the code's text, then adds it at the renderer's current inline position.
 */
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Syntax.Inlines;

internal sealed class CodeInlineRenderer : NodeRenderer<CodeInline>
{
    protected override void Write( SnapshotMarkdownRenderer builder,CodeInline inline )
    {
        var inlineDraft = new CustomInlineDraft(
            MarkdownNodeKinds.CodeInline,
            new InlineFormatting(),
            new TextElementFormatting()
        );

        // The wrapper carries the node kind and the child run carries the characters; both use
        // default formatting.
        inlineDraft.Inlines.Add( new RunInlineDraft(
            inline.Content,
            new InlineFormatting(),
            new TextElementFormatting()
        ) );

        builder.AddInline( inlineDraft );
    }
}
