/*
 * Wraps a block quote in a container of the quote-block kind. StartContainer and EndContainer
 * surround WriteChildren, so nested blocks are written inside the quote.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Syntax;

internal sealed class QuoteBlockRenderer : NodeRenderer<QuoteBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,QuoteBlock quote )
    {
        renderer.SnapshotBuilder.StartContainer( MarkdownNodeKinds.QuoteBlock,default,default );
        renderer.WriteChildren( quote );
        renderer.SnapshotBuilder.EndContainer();
    }
}
