using System;
using System.Threading.Tasks;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.Imaging;

/// <summary>
/// Where an image of a document comes from: encoded bytes, raw pixels, or a URI.
/// </summary>
public abstract class DocumentImageSource
{
    /// <summary>The encoded image bytes, if the source has them.</summary>
    public virtual ReadOnlyMemory<byte> EncodedBytes => ReadOnlyMemory<byte>.Empty;

    public virtual string? MimeType => null;

    public virtual string? SourceUri => null;

    public virtual bool TryGetPixels(out PixelHolder pixels)
    {
        pixels = default;
        return false;
    }
}

/// <summary>
/// An image held as raw pixels.
/// </summary>
public sealed class PixelImageSource : DocumentImageSource
{
    private readonly PixelHolder _pixels;

    public PixelImageSource(PixelHolder pixels)
    {
        _pixels = pixels;
    }

    public override bool TryGetPixels(out PixelHolder pixels)
    {
        pixels = _pixels;
        return !pixels.IsEmpty;
    }
}

/// <summary>
/// An image held as encoded bytes (PNG, JPEG, ...).
/// </summary>
public sealed class EmbeddedImageSource : DocumentImageSource
{
    private readonly ReadOnlyMemory<byte> _data;
    private readonly string? _mimeType;

    public EmbeddedImageSource(ReadOnlyMemory<byte> data, string? mimeType)
    {
        _data = data;
        _mimeType = mimeType ?? MimeTypeUtilities.DetermineMimeType(data.Span);
    }

    public override ReadOnlyMemory<byte> EncodedBytes => _data;

    public override string? MimeType => _mimeType;
}

/// <summary>
/// An image referenced by a URI, with the callback that loads it.
/// </summary>
public sealed class DeferredImageSource : DocumentImageSource
{
    private readonly Func<Task<IImage?>> _loader;
    private readonly string _sourceUri;
    private readonly string? _mimeType;

    public DeferredImageSource(Func<Task<IImage?>> loader, string sourceUri, string? mimeType = null)
    {
        _loader = loader;
        _sourceUri = sourceUri;
        _mimeType = mimeType;
    }

    public override string? SourceUri => _sourceUri;

    public override string? MimeType => _mimeType;
}

/// <summary>
/// Finds an image's MIME type from the signature at the start of its bytes.
/// </summary>
public static class MimeTypeUtilities
{
    public static string? DetermineMimeType(ReadOnlySpan<byte> data)
    {
        if (data.StartsWith(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }))
            return "image/png";
        if (data.StartsWith(new byte[] { 0xFF, 0xD8, 0xFF }))
            return "image/jpeg";
        if (data.StartsWith("GIF87a"u8) || data.StartsWith("GIF89a"u8))
            return "image/gif";
        if (data.StartsWith("BM"u8))
            return "image/bmp";
        if (data.Length >= 12 && data.StartsWith("RIFF"u8) && data.Slice(8, 4).SequenceEqual("WEBP"u8))
            return "image/webp";
        if (data.StartsWith(new byte[] { 0x00, 0x00, 0x01, 0x00 }))
            return "image/x-icon";
        return null;
    }
}
