/*
 * Prepares image bytes for a package. A signature check decides whether the stored bytes pass
 * through; when they are of no supported kind, the node's raw pixels are encoded into a minimal
 * PNG instead. The encoder writes the signature, an IHDR, one zlib-compressed IDAT and an IEND,
 * and closes each chunk with a CRC-32 taken from a table built once when the type loads.
 */
using System.Buffers.Binary;
using System.IO.Compression;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Platform;

internal enum ImageKind
{
    Png,
    Jpeg,
    Gif,
    Bmp,
    Tiff
}

/// <summary>
/// Turns an image node into bytes the package can store: encoded data of a supported kind passes
/// through, raw 32-bit pixels are encoded as PNG, anything else is refused.
/// </summary>
internal static class ImageReader
{
    /// <summary>
    /// The 256 entries of the byte-wise CRC-32 lookup, filled once by BuildCrcTable.
    /// </summary>
    private static readonly uint[] CrcTable = BuildCrcTable();

    public static bool TryCreateImagePayload(
        ImageSnapshotNode node,
        ImageKind[] supportedKinds,
        ImageKind fallbackKind,
        DocumentSerializerOptions options,
        out ReadOnlyMemory<byte> data,
        out ImageKind kind)
    {
        data = node.ImageData;
        var detected = DetectKind(data.Span);
        // Unknown bytes and known but unsupported kinds both go to the fallback. For example, JPEG
        // bytes with only PNG supported are replaced by a PNG encoded from the pixels, and a
        // fallback other than PNG gives no data.
        if (detected is null || Array.IndexOf(supportedKinds, detected.Value) < 0)
        {
            // Only PNG can be produced from raw pixels.
            data = fallbackKind == ImageKind.Png ? EncodePng(node) : ReadOnlyMemory<byte>.Empty;
            detected = data.IsEmpty ? null : ImageKind.Png;
        }

        kind = detected ?? fallbackKind;
        // kind falls back to fallbackKind even on failure, so callers must check the return value.
        // Data longer than MaxImageBytes also fails, and there is no size check when options or
        // the limit is null.
        return detected is not null && !(options?.MaxImageBytes is { } maxBytes && data.Length > maxBytes);
    }

    /// <summary>
    /// The kind from the file signature, or null when none matches.
    /// </summary>
    internal static ImageKind? DetectKind(ReadOnlySpan<byte> data)
    {
        if (data.StartsWith((ReadOnlySpan<byte>)[0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]))
        {
            return ImageKind.Png;
        }

        if (data.StartsWith((ReadOnlySpan<byte>)[0xFF, 0xD8, 0xFF]))
        {
            return ImageKind.Jpeg;
        }

        if (data.StartsWith("GIF8"u8))
        {
            return ImageKind.Gif;
        }

        if (data.StartsWith("BM"u8))
        {
            return ImageKind.Bmp;
        }

        if (data.StartsWith("II*\0"u8) || data.StartsWith("MM\0*"u8))
        {
            return ImageKind.Tiff;
        }

        return null;
    }

    /// <summary>
    /// Encodes Bgra8888 or Rgba8888 pixels as an 8-bit RGBA PNG; other formats give no data.
    /// </summary>
    private static ReadOnlyMemory<byte> EncodePng(ImageSnapshotNode node)
    {
        var pixels = node.Pixels;
        var isBgra = pixels.Format == PixelFormat.Bgra8888;
        if (pixels.IsEmpty || !(isBgra || pixels.Format == PixelFormat.Rgba8888))
        {
            return ReadOnlyMemory<byte>.Empty;
        }

        var width = pixels.Size.Width;
        var height = pixels.Size.Height;
        var source = pixels.Data.Span;
        // Every row must be readable: the last row starts at Stride*(height-1) and needs width*4
        // bytes. For width 2, height 3 and stride 8 that is 16+8=24 bytes, and fewer gives no
        // data.
        if (source.Length < (long)pixels.Stride * (height - 1) + width * 4)
        {
            return ReadOnlyMemory<byte>.Empty;
        }

        using var compressed = new MemoryStream();
        using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
        {
            // Each PNG scanline is a filter-type byte, left at zero for no filtering, followed by
            // width*4 RGBA bytes.
            var row = new byte[1 + width * 4];
            for (var y = 0; y < height; y++)
            {
                source.Slice(y * pixels.Stride, width * 4).CopyTo(row.AsSpan(1));
                if (isBgra)
                {
                    // x starts at 1 to skip the filter byte; swapping bytes x and x+2 turns each
                    // BGRA pixel into RGBA.
                    for (var x = 1; x < row.Length; x += 4)
                    {
                        (row[x], row[x + 2]) = (row[x + 2], row[x]);
                    }
                }

                zlib.Write(row);
            }
        }

        using var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        // IHDR bytes 8 and 9 are bit depth 8 and colour type 6 (RGBA); the compression, filter and
        // interlace bytes stay zero.
        header[8] = 8;
        header[9] = 6;
        WriteChunk(png, "IHDR"u8, header);
        WriteChunk(png, "IDAT"u8, compressed.ToArray());
        WriteChunk(png, "IEND"u8, []);
        return png.ToArray();
    }

    private static void WriteChunk(Stream stream, ReadOnlySpan<byte> type, ReadOnlySpan<byte> data)
    {
        Span<byte> number = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
        stream.Write(number);
        stream.Write(type);
        stream.Write(data);
        // The CRC covers the chunk type and data but not the length; it starts from all ones and
        // is inverted at the end, as PNG requires.
        var crc = Crc(Crc(0xFFFFFFFFu, type), data) ^ 0xFFFFFFFFu;
        BinaryPrimitives.WriteUInt32BigEndian(number, crc);
        stream.Write(number);
    }

    private static uint Crc(uint crc, ReadOnlySpan<byte> data)
    {
        foreach (var value in data)
        {
            crc = CrcTable[(crc ^ value) & 0xFF] ^ (crc >> 8);
        }

        return crc;
    }

    private static uint[] BuildCrcTable()
    {
        var table = new uint[256];
        for (uint n = 0; n < 256; n++)
        {
            var c = n;
            for (var k = 0; k < 8; k++)
            {
                // The reflected CRC-32 polynomial, shifted in bit by bit to precompute the
                // remainder for each byte value.
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            }

            table[n] = c;
        }

        return table;
    }
}
