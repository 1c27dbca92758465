/*
 * Builds a FlowDocument from a document snapshot. It passes a callback that copies block and table
 * cell formatting from a snapshot node onto the element built from it. It also translates RTF
 * border words into border styles.
 */
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Rtf;
using Avalonia.Controls.Documents.Serialization.Snapshot;

internal static partial class RtfSnapshotConverter
{
    public static FlowDocument ToFlowDocument(DocumentSnapshot snapshot)
    {
        return FlowDocument.FromSnapshot(snapshot, ApplyNodeMetadata);
    }

    private static void ApplyNodeMetadata(RichTextElement element, SnapshotNode node)
    {
        // The two checks are separate. An element that matches both gets block formatting first
        // and then cell formatting.
        if (element is Block block
            && node is BlockSnapshotNode blockNode)
        {
            ApplyBlockFormatting(block, blockNode.BlockFormatting, node);
        }

        if (element is TableCell tableCell
            && node is BlockSnapshotNode cellBlockNode)
        {
            ApplyTableCellFormatting(tableCell, cellBlockNode.BlockFormatting, node);
        }
    }

    /// <summary>
    /// Yields argb, or 0 when it is null. The colour index is not looked up: the converter has no
    /// colour table.
    /// </summary>
    private static uint GetBgr(int? colorIndex, uint? argb)
    {
        return argb.GetValueOrDefault();
    }

    private static BlockBorderStyle GetRtfBorderStyle(string controlWord)
    {
        // Any other word falls to None, so only these four words yield a visible border style.
        return controlWord switch
        {
            "brdrs" => BlockBorderStyle.Single,
            "brdrdb" => BlockBorderStyle.Double,
            "brdrdot" => BlockBorderStyle.Dotted,
            "brdrdash" => BlockBorderStyle.Dashed,
            _ => BlockBorderStyle.None
        };
    }

    private static BorderLineStyle GetBorderLineStyle(BlockBorderStyle style)
    {
        // Thick and Wave have no line style of their own and map to Single. DashDot and DashDotDot
        // keep theirs, and anything else gives None.
        return style switch
        {
            BlockBorderStyle.Single => BorderLineStyle.Single,
            BlockBorderStyle.Double => BorderLineStyle.Double,
            BlockBorderStyle.Dotted => BorderLineStyle.Dotted,
            BlockBorderStyle.Dashed => BorderLineStyle.Dashed,
            BlockBorderStyle.DashDot => BorderLineStyle.DashDot,
            BlockBorderStyle.DashDotDot => BorderLineStyle.DashDotDot,
            BlockBorderStyle.Thick => BorderLineStyle.Single,
            BlockBorderStyle.Wave => BorderLineStyle.Single,
            _ => BorderLineStyle.None
        };
    }
}
