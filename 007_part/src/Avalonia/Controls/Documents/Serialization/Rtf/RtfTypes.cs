using Avalonia.Controls.Documents.TextModel.Formatting;

namespace Avalonia.Controls.Documents.Serialization.Rtf;

internal enum BlockBorderStyle
{
    None,
    Single,
    Double,
    Dotted,
    Dashed,
    DashDot,
    DashDotDot,
    Thick,
    Wave
}

internal enum BorderLineStyle
{
    None,
    Single,
    Double,
    Dotted,
    Dashed,
    DashDot,
    DashDotDot
}

internal enum BorderSide
{
    None,
    Top,
    Left,
    Right,
    Bottom
}

internal enum UnderlineStyle
{
    None,
    Single,
    Double,
    Dotted,
    Dash,
    DashDot,
    DashDotDot,
    Thick,
    Wave,
    Words
}

/// <summary>
/// The parser stores the rule in paragraph metadata as an int, and the writer emits \slmult1 for 2.
/// </summary>
internal enum LineSpacingRule
{
    Auto = 1,
    Multiple = 2
}

internal enum TabStopAlignment
{
    Left,
    Center,
    Right,
    Decimal,
    Bar
}

internal enum TabStopLeader
{
    None,
    Dotted,
    Dashed,
    Underline,
    Thick,
    Equal
}

/// <summary>
/// A paragraph tab stop; Position is in pixels.
/// </summary>
internal record struct TabStop
{
    public double Position { get; set; }

    public TabStopAlignment Alignment { get; set; }

    public TabStopLeader Leader { get; set; }
}

/// <summary>
/// One border side as RTF wrote it: the border word (brdrs, brdrdb ...), width and spacing in twips
/// and the colour table index.
/// </summary>
internal record struct RtfBorderMetadata
{
    public string Type { get; set; }

    public int WidthTwips { get; set; }

    public int SpaceTwips { get; set; }

    public int? ColorIndex { get; set; }
}

/// <summary>
/// A tab stop as control words: alignment (tql, tqc ...), leader (tldot ...) or null, position in twips.
/// </summary>
internal record struct RtfTabStopMetadata
{
    public int PositionTwips { get; set; }

    public string? Alignment { get; set; }

    public string? Leader { get; set; }
}

internal sealed class ListFormatMetadata : RtfMetadataBase
{
    public int? ListNumber { get; set; }

    public int? ListOverrideId { get; set; }
}

internal sealed class TableFormatMetadata : RtfMetadataBase
{
    /// <summary>
    /// The {\*\acdtblcols} descriptor, e.g. "star:2;px:120".
    /// </summary>
    public string? ColumnSpec { get; set; }

    public TableColumnWidth[]? ColumnWidths { get; set; }

    public int[]? ColumnWidthsTwips { get; set; }

    public bool? IsHeaderRow { get; set; }

    public bool? KeepRowTogether { get; set; }

    public int? RowHeightTwips { get; set; }

    public RtfBorderMetadata? TopBorder { get; set; }

    public RtfBorderMetadata? LeftBorder { get; set; }

    public RtfBorderMetadata? RightBorder { get; set; }

    public RtfBorderMetadata? BottomBorder { get; set; }
}

/// <summary>
/// Receives parser state transitions and writer control-word events for diagnostics.
/// </summary>
internal interface IRtfTraceSink
{
    void Trace(string evt, RtfGroupState state, string? word, object? metadata);

    void Emit(string evt, string? category = null, object? metadata = null, string? text = null);
}
