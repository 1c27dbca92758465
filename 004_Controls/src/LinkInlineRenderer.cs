/*
 * Renders links and images. Images become image drafts that carry only their URL and alt text.
 * Other links become hyperlink drafts whose children are written inside them.
 */
using Avalonia.Controls.Documents.Serialization.Authoring;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;

using Markdig.Syntax.Inlines;

internal sealed class LinkInlineRenderer : NodeRenderer<LinkInline>
{
    protected override void Write( SnapshotMarkdownRenderer builder,LinkInline link )
    {
        // GetDynamicUrl wins when it is set, unless it returns null, in which case Url is used.
        var url = link.GetDynamicUrl is not null
            ? link.GetDynamicUrl() ?? link.Url
            : link.Url;

        // An empty or missing title falls back to the URL; for images this value becomes the alt
        // text.
        var title = !string.IsNullOrEmpty( link.Title ) ? link.Title : url;

        if( link.IsImage )
        {
            // No image bytes are loaded here. The draft has empty data, a generic MIME type and
            // NaN sizes, and SourceUri holds the URL, or an empty string when the URL is null.
            var imageDraft = new ImageInlineDraft(
                kind: MarkdownNodeKinds.Image,
                data: ReadOnlyMemory<byte>.Empty,
                mimeType: "application/octet-stream",
                width: double.NaN,
                height: double.NaN,
                altText: title
            )
            { SourceUri = url ?? string.Empty };
            builder.AddInline( imageDraft );
        }
        else
        {
            var hyperlinkDraft = new HyperlinkInlineDraft( url,default,default );

            // The link text is written while the hyperlink frame is current, so it ends up inside
            // the link.
            builder.PushFrame( new InlineFrame( hyperlinkDraft ) );
            builder.WriteChildren( link );
            builder.PopFrame();
        }
    }
}
