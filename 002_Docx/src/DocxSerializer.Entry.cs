using System.Buffers.Binary;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using DocumentFormat.OpenXml.Packaging;

/// <summary>
/// The DOCX format for <c>FlowDocument.Load/Save</c>: writing goes through <see cref="Write"/>,
/// reading through <see cref="DocumentSnapshotReader"/>.
/// </summary>
public sealed partial class DocxSerializer : IDocumentSerializer
{
    public string FormatName => "DOCX";
    public string FileExtension => ".docx";
    public string MimeType => "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

    /// <summary>
    /// True when a seekable stream starts with the ZIP signature a package has; the position is
    /// restored.
    /// </summary>
    public bool CanDeserialize(Stream stream)
    {
        ArgumentNullException.ThrowIfNull(stream);
        if (!stream.CanRead || !stream.CanSeek)
        {
            return false;
        }

        var position = stream.Position;
        Span<byte> header = stackalloc byte[4];
        var read = stream.ReadAtLeast(header, header.Length, throwOnEndOfStream: false);
        stream.Position = position;
        return read == header.Length && header.SequenceEqual("PK\x03\x04"u8);
    }

    public Task<DocumentSnapshot> DeserializeAsync(Stream stream, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(stream);

        using var document = WordprocessingDocument.Open(stream, false);
        return Task.FromResult(new DocumentSnapshotReader(document, _options).BuildSnapshot(cancellationToken));
    }

    public Task SerializeAsync(DocumentSnapshot snapshot, Stream stream, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(snapshot);
        ArgumentNullException.ThrowIfNull(stream);

        Write(snapshot, stream, cancellationToken);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The drawing extent in EMUs. A NaN width or height is taken from the pixel size in the image
    /// header (PNG, JPEG, GIF, BMP); a result that is not positive makes the caller skip the image.
    /// </summary>
    private static (long cx, long cy) ComputeImageExtent(ReadOnlySpan<byte> data, double width, double height)
    {
        if (double.IsNaN(width) || double.IsNaN(height))
        {
            var (pixelWidth, pixelHeight) = ReadPixelSize(data);
            width = double.IsNaN(width) ? pixelWidth : width;
            height = double.IsNaN(height) ? pixelHeight : height;
        }

        return (DocxFormattingHelpers.PixelsToEmus(width), DocxFormattingHelpers.PixelsToEmus(height));
    }

    private static (int Width, int Height) ReadPixelSize(ReadOnlySpan<byte> data)
    {
        switch (ImageReader.DetectKind(data))
        {
            case ImageKind.Png when data.Length >= 24:
                return (BinaryPrimitives.ReadInt32BigEndian(data[16..]), BinaryPrimitives.ReadInt32BigEndian(data[20..]));
            case ImageKind.Gif when data.Length >= 10:
                return (BinaryPrimitives.ReadUInt16LittleEndian(data[6..]), BinaryPrimitives.ReadUInt16LittleEndian(data[8..]));
            case ImageKind.Bmp when data.Length >= 26:
                return (BinaryPrimitives.ReadInt32LittleEndian(data[18..]), Math.Abs(BinaryPrimitives.ReadInt32LittleEndian(data[22..])));
            case ImageKind.Jpeg:
                // Walks the marker segments to the first start-of-frame (SOF0..SOF15 without DHT,
                // JPG and DAC), which holds height then width.
                for (var offset = 2; offset + 9 < data.Length && data[offset] == 0xFF;)
                {
                    var marker = data[offset + 1];
                    if (marker is >= 0xC0 and <= 0xCF and not 0xC4 and not 0xC8 and not 0xCC)
                    {
                        return (BinaryPrimitives.ReadUInt16BigEndian(data[(offset + 7)..]), BinaryPrimitives.ReadUInt16BigEndian(data[(offset + 5)..]));
                    }

                    offset += 2 + BinaryPrimitives.ReadUInt16BigEndian(data[(offset + 2)..]);
                }

                break;
        }

        return (0, 0);
    }
}
