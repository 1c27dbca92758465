using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;

namespace Avalonia.Controls.Documents.TextModel.Handlers;

/// <summary>
/// What a node kind does: creates its element and layout node, captures its snapshot node and
/// applies a snapshot node's formatting to an element.
/// </summary>
public interface INodeKindHandler
{
    RichTextElement CreateElement(TextDocumentNodeKind kind);

    DocumentNode? CreateDocumentNode(RichTextElement element);

    SnapshotNode CaptureSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot,
        SnapshotNodeChildren children);

    void ApplyFormatting(RichTextElement element, SnapshotNode snapshotNode);
}
