/*
 * Writes only a delimiter inline's children, so the delimiter itself adds no content to the
 * snapshot.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Syntax.Inlines;

internal sealed class DelimiterInlineRenderer : NodeRenderer<DelimiterInline>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,DelimiterInline inline )
    {
        renderer.WriteChildren( inline );
    }
}
