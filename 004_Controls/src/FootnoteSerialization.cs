/*
 * Renders Markdown footnotes. The footnote group becomes a section that opens with an empty
 * thematic-break container as a separator, followed by the footnotes. Each footnote reference
 * becomes a hyperlink to "#" plus the label without its first character, and the link shows that
 * text as a superscript run.
 */
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;

using Markdig.Extensions.Footnotes;

internal sealed class FootnoteGroupRenderer : NodeRenderer<FootnoteGroup>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,FootnoteGroup group )
    {
        renderer.SnapshotBuilder.StartSection( default,default );

        // The container is closed at once with no content. ThematicBreakKindHandler gives such an
        // element a rectangle child.
        renderer.SnapshotBuilder.StartContainer( MarkdownNodeKinds.ThematicBreak,default,default );
        renderer.SnapshotBuilder.EndContainer();

        renderer.WriteChildren( group );
        renderer.SnapshotBuilder.EndSection();
    }
}

internal sealed class FootnoteLinkRenderer : NodeRenderer<FootnoteLink>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,FootnoteLink link )
    {
        // Drops the label's first character: a label "^1" gives anchor "1" and target "#1". A
        // missing footnote or label gives target "#" and empty link text.
        var anchor = link.Footnote?.Label?.Substring( 1 );
        var target = $"#{anchor}";

        var hyperlinkDraft =
            new HyperlinkInlineDraft( target,default,default );

        // Superscript is requested both by baseline alignment and by the IsSuperscript flag.
        hyperlinkDraft.Inlines.Add( new RunInlineDraft( anchor ?? string.Empty,
            new InlineFormatting
            {
                BaselineAlignment = BaselineAlignment.Superscript,
                IsSuperscript = true,
            },default ) );

        renderer.AddInline( hyperlinkDraft );
    }
}
