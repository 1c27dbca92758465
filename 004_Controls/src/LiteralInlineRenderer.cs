/*
 * Writes a literal text inline's content slice to the renderer.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Syntax.Inlines;

internal sealed class LiteralInlineRenderer : NodeRenderer<LiteralInline>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,LiteralInline inline )
    {
        renderer.WriteSlice( ref inline.Content );
    }
}
