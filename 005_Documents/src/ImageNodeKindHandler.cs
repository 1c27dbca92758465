/*
 * Handles image inlines by capturing a RichImage's size, alt text and picture data into an image
 * snapshot and rebuilding an image source from it. Picture data takes one of three forms: a source
 * URI, encoded bytes with a MIME type, or raw pixels. Pixels are read only when there are no
 * encoded bytes and no URI. On restore the URI wins over bytes, and bytes win over pixels.
 */
using System;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Imaging;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;
using Avalonia.Media;

internal class ImageNodeKindHandler : InlineNodeKindHandler
{
    /// <summary>
    /// MIME type used when none is given and none can be detected from the bytes.
    /// </summary>
    private const string OctetStream = "application/octet-stream";

    /// <summary>
    /// Shared provider passed to every deferred source built on restore; it completes at once with
    /// a null image.
    /// </summary>
    private static readonly Func<System.Threading.Tasks.Task<IImage?>> s_fallbackProvider
        = () => System.Threading.Tasks.Task.FromResult<IImage?>(null);

    internal static readonly ImageNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new RichImage();
    }

    protected override SnapshotNode CreateInlineSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        InlineFormatting inlineFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot)
    {
        if (element is RichImage richImage)
        {
            var source          = richImage.Source;
            // With no source, encodedBytes stays at its default, which is empty.
            var encodedBytes    = source?.EncodedBytes ?? default;
            PixelHolder pixels  = default;

            // Pixels are fetched only for a non-null source that has neither encoded bytes nor a
            // URI; if TryGetPixels fails, pixels stay at their default.
            if (encodedBytes.IsEmpty && source is { SourceUri: null })
            {
                source.TryGetPixels(out pixels);
            }

            // The live element wins, and the deferred snapshot is consulted only when no RichImage
            // is given.
            return new ImageSnapshotNode(
                kind,
                startOffset,
                length,
                children,
                encodedBytes,
                ResolveMimeType(source?.MimeType, encodedBytes.Span),
                richImage.Width,
                richImage.Height,
                textElementFormatting,
                richImage.AltText,
                source?.SourceUri,
                pixels);
        }

        // With no live image, every image field is copied from the deferred snapshot; only kind,
        // position, children and text element formatting are replaced.
        if (deferredSnapshot is ImageSnapshotNode imageSnapshotNode)
        {
            return new ImageSnapshotNode(
                kind,
                startOffset,
                length,
                children,
                imageSnapshotNode.ImageData,
                imageSnapshotNode.ImageMimeType,
                imageSnapshotNode.Width,
                imageSnapshotNode.Height,
                textElementFormatting,
                imageSnapshotNode.AltText,
                imageSnapshotNode.SourceUri,
                imageSnapshotNode.Pixels);
        }

        // When there is neither a RichImage nor an image snapshot, a plain inline node is built,
        // which ApplyFormatting below will not treat as an image.
        return new InlineSnapshotNode(kind, startOffset, length, inlineFormatting, children, textElementFormatting);
    }

    public override void ApplyFormatting(RichTextElement element, SnapshotNode snapshotNode)
    {
        base.ApplyFormatting(element, snapshotNode);

        if (element is RichImage richImage && snapshotNode is ImageSnapshotNode imageSnapshot)
        {
            richImage.Width   = imageSnapshot.Width;
            richImage.Height  = imageSnapshot.Height;
            richImage.AltText = imageSnapshot.AltText;

            // Source choice is URI first, then encoded bytes, then pixels, and null when all are
            // empty. Example: empty bytes, no URI and non-empty pixels yield a PixelImageSource.
            richImage.Source = imageSnapshot.SourceUri is { } sourceUri
                ? new DeferredImageSource(s_fallbackProvider, sourceUri, imageSnapshot.ImageMimeType)
                : imageSnapshot.ImageData.IsEmpty
                    ? imageSnapshot.Pixels.IsEmpty
                        ? null
                        : new PixelImageSource(imageSnapshot.Pixels)
                    : new EmbeddedImageSource(imageSnapshot.ImageData, imageSnapshot.ImageMimeType);
        }
    }

    /// <summary>
    /// An explicit MIME type is kept as is; otherwise the type is detected from the bytes, falling
    /// back to octet-stream when detection returns null.
    /// </summary>
    private static string ResolveMimeType(string? mimeType, ReadOnlySpan<byte> data)
    {
        if (!string.IsNullOrEmpty(mimeType))
        {
            return mimeType;
        }

        var detected = MimeTypeUtilities.DetermineMimeType(data);
        return detected ?? OctetStream;
    }
}
