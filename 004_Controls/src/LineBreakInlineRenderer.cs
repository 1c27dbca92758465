/*
 * Maps Markdown line breaks. Hard breaks become hard line-break inlines. Soft breaks become a
 * single space run, so wrapped source lines flow together as one line.
 */
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Syntax.Inlines;

internal sealed class LineBreakInlineRenderer : NodeRenderer<LineBreakInline>
{
    protected override void Write( SnapshotMarkdownRenderer builder,LineBreakInline inline )
    {
        if( inline.IsHard )
            builder.AddInline( new LineBreakInlineDraft( hard: true ) );
        else
            builder.AddInline( new RunInlineDraft( " ",new InlineFormatting(),new TextElementFormatting() ) );
    }
}
