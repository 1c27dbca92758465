using System;
using Avalonia.Platform;

namespace Avalonia.Controls.Documents.Imaging;

/// <summary>
/// Raw pixels of an in-memory image: the pixel bytes, their size, row stride and format.
/// </summary>
public readonly struct PixelHolder
{
    public PixelHolder(ReadOnlyMemory<byte> data, PixelSize size, int stride, PixelFormat format)
    {
        Data = data;
        Size = size;
        Stride = stride;
        Format = format;
    }

    public ReadOnlyMemory<byte> Data { get; }

    public PixelSize Size { get; }

    public int Stride { get; }

    public PixelFormat Format { get; }

    public bool IsEmpty => Data.IsEmpty || Size.Width <= 0 || Size.Height <= 0;
}
