/*
 * Wraps a heading in a container of the heading kind. The container's custom data is the level,
 * and its single paragraph receives the heading's inlines.
 */
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Syntax;

internal sealed class HeadingBlockRenderer : NodeRenderer<HeadingBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,HeadingBlock block )
    {
        renderer.SnapshotBuilder.StartContainer( MarkdownNodeKinds.Heading,default,default );
        // Stored as an int. ParagraphKindHandler turns int custom data into an "hN" class, for
        // example "h2".
        renderer.SnapshotBuilder.SetContainerCustomData( block.Level );

        renderer.SnapshotBuilder.AddParagraph();
        renderer.WriteInlines( block );

        renderer.SnapshotBuilder.EndContainer();
    }
}
