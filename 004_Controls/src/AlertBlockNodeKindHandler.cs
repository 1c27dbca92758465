/*
 * Renders an alert block as a Section wrapped in an AlertBlockDocumentNode. Formatting adds an
 * alertBlock style class. When the snapshot node's custom data is a string, that string is added
 * lowercased as a second class.
 */
using System.Globalization;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Handlers;

internal sealed class AlertBlockNodeKindHandler : BlockNodeKindHandler
{
    public override RichTextElement CreateElement(TextDocumentNodeKind kind) => new Section();

    public override DocumentNode CreateDocumentNode(RichTextElement richTextElement)
        => new AlertBlockDocumentNode((Section)richTextElement);

    /// <inheritdoc />
    public override void ApplyFormatting(RichTextElement element, SnapshotNode node)
    {
        base.ApplyFormatting(element, node);
        element.Classes.Add("alertBlock");
        var kindName = node.CustomData as string;
        if (kindName is not null)
        {
            // Invariant-culture lowercasing keeps the class name the same whatever the current
            // culture's casing rules are.
            element.Classes.Add(kindName.ToLower(CultureInfo.InvariantCulture));
        }
    }
}
