/*
 * Starts a new snapshot paragraph and then writes the paragraph's inlines, so the inlines follow
 * that paragraph.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Syntax;

internal sealed class ParagraphBlockRenderer : NodeRenderer<ParagraphBlock>
{
    protected override void Write( SnapshotMarkdownRenderer builder,ParagraphBlock paragraph )
    {
        builder.SnapshotBuilder.AddParagraph();
        builder.WriteInlines( paragraph );
    }
}
