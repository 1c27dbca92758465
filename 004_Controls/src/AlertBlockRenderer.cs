/*
 * Turns a Markdig alert block into a snapshot container of the alert kind. The kind name is
 * title-cased, stored as the container's custom data and written as a leading paragraph. The
 * alert's child blocks are then written inside the same container before it is closed.
 */
using System.Globalization;

using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;

using Markdig.Extensions.Alerts;

internal sealed class AlertBlockRenderer : NodeRenderer<AlertBlock>
{
    protected override void Write( SnapshotMarkdownRenderer renderer,AlertBlock block )
    {
        var kind = block.Kind.ToString();

        // Keeps the first character upper-case and lowers the rest invariantly, so a kind text of
        // "WARNING" becomes "Warning".
        kind = char.ToUpperInvariant( kind[0] ) + kind[1..].ToLower( CultureInfo.InvariantCulture );

        renderer.SnapshotBuilder.StartContainer( MarkdownNodeKinds.AlertBlock,default( BlockFormatting ),default( TextElementFormatting ) );
        renderer.SnapshotBuilder.SetContainerCustomData( kind );

        renderer.SnapshotBuilder.AddParagraph( kind );

        renderer.WriteChildren( block );
        renderer.SnapshotBuilder.EndContainer();
    }
}
