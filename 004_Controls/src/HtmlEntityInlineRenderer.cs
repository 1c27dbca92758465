/*
 * Writes an HTML entity's decoded text, so "&amp;" contributes "&" to the snapshot.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Helpers;
using Markdig.Syntax.Inlines;

internal sealed class HtmlEntityInlineRenderer : NodeRenderer<HtmlEntityInline>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,HtmlEntityInline inline )
    {
        // WriteSlice takes a ref, and StringSlice is a struct, so any change made through it stays
        // on this local copy and off the inline.
        StringSlice transcoded = inline.Transcoded;
        renderer.WriteSlice( ref transcoded );
    }
}
