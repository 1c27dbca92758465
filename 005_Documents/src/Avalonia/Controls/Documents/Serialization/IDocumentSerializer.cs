using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls.Documents.Serialization.Snapshot;

namespace Avalonia.Controls.Documents.Serialization;

/// <summary>
/// A file format that reads documents into snapshots and writes snapshots out.
/// </summary>
public interface IDocumentSerializer
{
    Task<DocumentSnapshot> DeserializeAsync(Stream stream, CancellationToken cancellationToken = default);

    Task SerializeAsync(DocumentSnapshot snapshot, Stream stream, CancellationToken cancellationToken = default);
}
