/*
 * Handles tables by creating Table elements with a TableNode document node, capturing block and
 * table formatting into a table snapshot, and rebuilding columns and inside borders on restore.
 * Capture replaces the base method entirely. The live element wins over the deferred snapshot, and
 * defaults are used when neither supplies a value.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Controls.Documents.TextModel.Handlers;
using Avalonia.Media;

internal sealed class TableNodeKindHandler : BlockNodeKindHandler
{
    internal static readonly TableNodeKindHandler Instance = new();

    public override RichTextElement CreateElement(TextDocumentNodeKind kind)
    {
        return new Table();
    }

    public override DocumentNode? CreateDocumentNode(RichTextElement element)
    {
        return new TableNode((Table)element);
    }

    public override SnapshotNode CaptureSnapshot(
        TextDocumentNodeKind kind,
        int startOffset,
        int length,
        RichTextElement? element,
        SnapshotNode? deferredSnapshot,
        SnapshotNodeChildren children)
    {
        var textElementFormatting = default(TextElementFormatting);
        var blockFormatting       = BlockFormatting.Default;
        var tableFormatting       = TableFormatting.Default;

        // A deferred snapshot that is not a table snapshot still supplies its text element
        // formatting, while block and table formatting stay at their defaults.
        if (deferredSnapshot is not null)
        {
            textElementFormatting = deferredSnapshot.TextElementFormatting;
            if (deferredSnapshot is TableSnapshotNode tableSnapshotNode)
            {
                blockFormatting = tableSnapshotNode.BlockFormatting;
                tableFormatting = tableSnapshotNode.TableFormatting;
            }
        }

        if (element is not null)
        {
            textElementFormatting = DocumentSnapshot.CaptureTextElementFormatting(element);
            // Each formatting part is captured only when the element has the matching type, so a
            // block that is not a Table keeps table formatting from the deferred snapshot or the
            // default.
            if (element is Block block)
            {
                blockFormatting = DocumentSnapshot.CaptureBlockFormatting(block);
            }

            if (element is Table table)
            {
                tableFormatting = DocumentSnapshot.CaptureTableFormatting(table);
            }
        }

        return new TableSnapshotNode(startOffset, length, blockFormatting, tableFormatting, children, textElementFormatting);
    }

    protected override void ApplyBlockFormatting(RichTextElement element, BlockSnapshotNode snapshotNode)
    {
        if (snapshotNode is TableSnapshotNode tableSnapshotNode
            && element is Table table)
        {
            // Generic block formatting and table formatting both require a table snapshot and a
            // Table element.
            FlowDocument.ApplyBlockFormatting(table, snapshotNode.BlockFormatting);

            var val = tableSnapshotNode.TableFormatting;
            var columns = val.Columns;
            // One column is appended per stored width, after any columns the table already holds;
            // a null or empty array adds none. Example: two stored widths on a table with no
            // columns give two columns.
            if (columns?.Length > 0)
            {
                for (var i = 0; i < columns!.Length; i++)
                {
                    table.Columns.Add(new TableColumn
                    {
                        Width = columns[i].ToGridLength()
                    });
                }
            }

            // Inside border settings apply only for a positive width; with zero width a stored
            // colour is ignored, and with no colour the existing brush is kept.
            if (val.InsideBorderWidth > 0)
            {
                table.InsideBorderThickness = val.InsideBorderWidth;
                if (val.InsideBorderArgb is { } insideBorderArgb)
                {
                    // The stored colour is a packed 32-bit ARGB value turned into a solid brush
                    // through Color.FromUInt32.
                    table.InsideBorderBrush = new SolidColorBrush(Color.FromUInt32(insideBorderArgb));
                }
            }
        }
    }
}
