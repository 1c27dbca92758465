using Avalonia.Controls.Documents.Serialization.Snapshot;

using Markdig.Syntax;

/// <summary>
/// Writes nothing, so HTML blocks are dropped from the snapshot.
/// </summary>
internal sealed class HtmlBlockRenderer : NodeRenderer<HtmlBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,HtmlBlock block )
    {
    }
}
