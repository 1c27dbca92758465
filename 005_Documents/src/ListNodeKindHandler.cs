/*
 * Handles lists by creating List elements with a ListNode document node, capturing marker style,
 * start index, marker offset and alignment into a list snapshot, and writing them back. On
 * capture, values come from the live list when present, otherwise from the deferred snapshot,
 * otherwise from defaults. Unset offset and alignment are kept as null, so restoring leaves the
 * list's own values alone.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;
using Avalonia.Media;

internal sealed class ListNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly ListNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new List();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new ListNode((List)element);
    }

    protected override SnapshotNode CreateBlockSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        BlockFormatting blockFormatting,
        SnapshotNodeChildren children,
        TextElementFormatting textElementFormatting,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot)
    {
        // Capture defaults are no marker, numbering from 1, and no offset or alignment.
        var style      = TextMarkerStyle.None;
        var startIndex = 1;
        double? offset = null;
        TextAlignment? align = null;

        if (deferredSnapshot is ListSnapshotNode rawNode)
        {
            var val = rawNode.ListFormatting;
            style      = val.MarkerStyle.GetValueOrDefault();
            // A missing start index in the deferred snapshot becomes 1, and a missing style
            // becomes the enum's default value.
            startIndex = val.StartIndex.GetValueOrDefault(1);
            offset     = val.MarkerOffset;
            align      = val.MarkerAlignment;
        }

        if (element is List list)
        {
            style      = list.MarkerStyle;
            startIndex = list.StartIndex;
            // A NaN offset means unset on the list and is stored as null; alignment is captured
            // only when set explicitly on the property, so default values are not recorded.
            offset     = double.IsNaN(list.MarkerOffset) ? null : list.MarkerOffset;
            align      = list.IsSet(List.MarkerAlignmentProperty) ? list.MarkerAlignment : null;
        }

        var formatting = new ListFormatting
        {
            MarkerStyle = style,
            StartIndex = startIndex,
            MarkerOffset = offset,
            MarkerAlignment = align,
        };

        return new ListSnapshotNode(startOffset, length, blockFormatting, formatting, children, textElementFormatting);
    }

    protected override void ApplyBlockFormatting(RichTextElement element, BlockSnapshotNode snapshotNode)
    {
        if (snapshotNode is ListSnapshotNode listSnapshotNode && element is List list)
        {
            // Restore defaults differ from capture defaults: a missing style becomes Disc here.
            // Example: a snapshot with null style and null start index gives a Disc list numbered
            // from 1.
            list.MarkerStyle = listSnapshotNode.ListFormatting.MarkerStyle ?? TextMarkerStyle.Disc;
            list.StartIndex  = listSnapshotNode.ListFormatting.StartIndex ?? 1;
            // Offset and alignment are assigned only when the snapshot holds them, leaving the
            // list's current values otherwise.
            if (listSnapshotNode.ListFormatting.MarkerOffset is { } offset)
            {
                list.MarkerOffset = offset;
            }

            if (listSnapshotNode.ListFormatting.MarkerAlignment is { } align)
            {
                list.MarkerAlignment = align;
            }

            // Generic block formatting is applied only inside this branch, so a non-list snapshot
            // or element gets none of it.
            FlowDocument.ApplyBlockFormatting(list, snapshotNode.BlockFormatting);
        }
    }
}
