using System.Text;
using Avalonia.Controls.Documents.Serialization.Snapshot;

namespace Avalonia.Controls.Documents.Serialization.Rtf;

/// <summary>
/// The RTF format for <c>FlowDocument.Load/Save</c>: reading goes through <see cref="RtfParser"/>,
/// writing through <see cref="RtfWriter"/>.
/// </summary>
public sealed class RtfSerializer : IDocumentSerializer
{
    private readonly DocumentSerializerOptions? _options;

    public RtfSerializer(DocumentSerializerOptions? options = null)
    {
        _options = options;
    }

    public string FormatName => "RTF";
    public string FileExtension => ".rtf";
    public string MimeType => "application/rtf";

    /// <summary>
    /// True when a seekable stream starts with "{\rtf"; the position is restored.
    /// </summary>
    public bool CanDeserialize(Stream stream)
    {
        ArgumentNullException.ThrowIfNull(stream);
        if (!stream.CanRead || !stream.CanSeek)
        {
            return false;
        }

        var position = stream.Position;
        Span<byte> header = stackalloc byte[5];
        var read = stream.ReadAtLeast(header, header.Length, throwOnEndOfStream: false);
        stream.Position = position;
        return read == header.Length && header.SequenceEqual("{\\rtf"u8);
    }

    public Task<DocumentSnapshot> DeserializeAsync(Stream stream, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(stream);

        // RTF is 7-bit text with escapes; Latin-1 keeps every byte as one character for the tokenizer.
        using var reader = new StreamReader(stream, Encoding.Latin1, detectEncodingFromByteOrderMarks: false, leaveOpen: true);
        var parser = new RtfParser(new RtfTokenizer(reader), null, _options);
        return Task.FromResult(parser.ParseDocument(cancellationToken));
    }

    public Task SerializeAsync(DocumentSnapshot snapshot, Stream stream, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(snapshot);
        ArgumentNullException.ThrowIfNull(stream);

        new RtfWriter(stream, leaveOpen: true, null, _options).WriteDocument(snapshot, cancellationToken);
        return Task.CompletedTask;
    }
}
