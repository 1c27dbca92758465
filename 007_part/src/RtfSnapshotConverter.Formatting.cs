using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;

internal static partial class RtfSnapshotConverter
{
    private static void ApplyBlockFormatting(Block block, BlockFormatting formatting, SnapshotNode node)
    {
        FlowDocument.ApplyBlockFormatting(block, formatting);
        ApplyBorderMetadata(block, formatting, node);
    }

    private static void ApplyTableCellFormatting(TableCell cell, BlockFormatting formatting, SnapshotNode node)
    {
        FlowDocument.ApplyTableCellFormatting(cell, formatting);
        ApplyBorderMetadata(cell, formatting, node);
    }

    /// <summary>
    /// Borders that only the RTF paragraph metadata holds (no thickness in the block formatting)
    /// are given to the element: the width of each side at 15 twips per pixel, and the block's
    /// border colour. Block and TableCell share the border properties.
    /// </summary>
    private static void ApplyBorderMetadata(RichTextElement element, BlockFormatting formatting, SnapshotNode node)
    {
        if (formatting.BorderThickness.HasValue || node.GetFormatMetadata<ParagraphFormatMetadata>() is not { } metadata)
        {
            return;
        }

        var borders = new[] { metadata.LeftBorder, metadata.TopBorder, metadata.RightBorder, metadata.BottomBorder };
        if (borders.All(border => border is null))
        {
            return;
        }

        var widths = borders.Select(border => border?.WidthTwips / 15.0 ?? 0).ToArray();
        element.SetValue(Block.BorderThicknessProperty, new Thickness(widths[0], widths[1], widths[2], widths[3]));
        var argb = GetBgr(borders.First(border => border is not null)!.Value.ColorIndex, formatting.BorderBrushArgb);
        if (argb != 0)
        {
            element.SetValue(Block.BorderBrushProperty, new SolidColorBrush(Color.FromUInt32(argb)));
        }
    }
}
