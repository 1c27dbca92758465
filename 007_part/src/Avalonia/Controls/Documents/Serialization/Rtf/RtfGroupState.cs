/*
 * Holds every formatting setting the RTF reader tracks for one group as public fields, sorted into
 * character, paragraph, list, table and destination settings. Sizes and distances keep the units
 * RTF writes them in, half-points and twips, and the type offers two conversions from those units
 * to pixels. Default begins with 12-point, left-aligned, left-to-right text, widow control on,
 * disc list markers starting at 1 and a Unicode skip count of 1. Every other field keeps its
 * default value.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Layout;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.Serialization.Rtf;

/// <summary>
/// The formatting state of one RTF group. It is a mutable value: the parser pushes a copy when a
/// group opens and restores it when the group closes. The row and cell lists are shared by
/// reference between a group and its copies.
/// </summary>
internal struct RtfGroupState
{
    /// <summary>
    /// A new value is built on each access, so changing the returned copy never alters later
    /// defaults.
    /// </summary>
    public static RtfGroupState Default => new()
    {
        FontSizeHalfPoints = 24,
        TextAlignment = TextAlignment.Left,
        FlowDirection = FlowDirection.LeftToRight,
        LineSpacingRule = LineSpacingRule.Auto,
        WidowControl = true,
        ListMarkerStyle = TextMarkerStyle.Disc,
        ListStart = 1,
        UnicodeSkipCount = 1
    };

    /// <summary>
    /// 15 twips per pixel (1440 twips and 96 pixels per inch).
    /// </summary>
    public static double TwipsToPixels(int twips) => twips / 15.0;

    // Character formatting
    public bool Bold;
    public bool Italic;
    public bool Underline;
    public UnderlineStyle UnderlineStyle;
    public bool Strikethrough;
    public bool Overline;
    public bool Superscript;
    public bool Subscript;
    public int FontIndex;
    public bool HasFontIndex;
    public int FontSizeHalfPoints;
    public int ForegroundColorIndex;
    public int BackgroundColorIndex;

    /// <summary>
    /// Half-points to pixels: 24 half-points (12 pt) give 16 px.
    /// </summary>
    public readonly double FontSizePixels => FontSizeHalfPoints * 2.0 / 3.0;

    // Paragraph formatting
    public TextAlignment TextAlignment;
    public FlowDirection FlowDirection;
    /// <summary>
    /// Twip fields hold raw RTF values; TwipsToPixels divides by 15, so 720 twips, half an inch,
    /// become 48 px.
    /// </summary>
    public int LeftIndentTwips;
    public int RightIndentTwips;
    public int FirstLineIndentTwips;
    public int SpaceBeforeTwips;
    public int SpaceAfterTwips;
    public int LineSpacingTwips;
    public LineSpacingRule LineSpacingRule;
    public bool KeepWithNext;
    public bool KeepTogether;
    public bool PageBreakBefore;
    public bool WidowControl;
    public int StyleIndex;
    /// <summary>
    /// Like the table lists, this is a reference, so a copy made for an inner group shares the
    /// outer group's tab stops and any change to them.
    /// </summary>
    public List<TabStop>? TabStops;
    public TabStopAlignment PendingTabAlignment;
    public TabStopLeader PendingTabLeader;
    public BorderSpec TopBorder;
    public BorderSpec LeftBorder;
    public BorderSpec RightBorder;
    public BorderSpec BottomBorder;
    /// <summary>
    /// Nullable, so a side with no color set stays distinct from color index 0.
    /// </summary>
    public int? TopBorderColorIndex;
    public int? LeftBorderColorIndex;
    public int? RightBorderColorIndex;
    public int? BottomBorderColorIndex;
    public BorderSide CurrentBorderSide;
    public ShadingSpec Shading;
    /// <summary>
    /// Null means no padding is held for that side, which stays distinct from an explicit 0.
    /// </summary>
    public int? AuthoredPaddingLeft;
    public int? AuthoredPaddingTop;
    public int? AuthoredPaddingRight;
    public int? AuthoredPaddingBottom;

    // Lists
    public bool InList;
    public int ListId;
    public int ListLevelIndex;
    public IReadOnlyList<ListLevel>? ListLevels;
    public TextMarkerStyle ListMarkerStyle;
    public int ListStart;
    public int ListOverrideIndex;
    public int ParentListLeftIndentTwips;

    // Tables
    public bool InTable;
    public bool RowDefinitionActive;
    public List<int>? CellRightBoundaries;
    public List<int>? CellBackgroundIndices;
    public List<BorderSpec>? CellTopBorders;
    public List<BorderSpec>? CellLeftBorders;
    public List<BorderSpec>? CellRightBorders;
    public List<BorderSpec>? CellBottomBorders;
    public List<(int, int, int, int)>? CellPaddings;
    public List<bool>? CellVMergeFirst;
    public List<bool>? CellVMergeContinue;
    public List<VerticalAlignment?>? CellVerticalAlignments;
    public bool PendingVMergeFirst;
    public bool PendingVMergeContinue;
    public VerticalAlignment? PendingCellVerticalAlignment;
    public int PendingCellBackgroundIndex;
    public BorderSpec PendingCellTopBorder;
    public BorderSpec PendingCellLeftBorder;
    public BorderSpec PendingCellRightBorder;
    public BorderSpec PendingCellBottomBorder;
    public (int, int, int, int) PendingCellPadding;
    /// <summary>
    /// Unlike CellPaddings and PendingCellPadding, each side here is nullable, so an unset side
    /// stays distinct from 0.
    /// </summary>
    public (int?, int?, int?, int?) RowPadding;
    public int RowBackgroundIndex;
    public BorderSide CurrentCellBorderSide;
    public BorderSide CurrentRowBorderSide;
    public int RowGapHalfTwips;
    public int RowLeftTwips;
    public int RowHeightTwips;
    public bool RowIsHeader;
    public bool RowKeepTogether;
    public BorderSpec RowTopBorder;
    public BorderSpec RowLeftBorder;
    public BorderSpec RowRightBorder;
    public BorderSpec RowBottomBorder;

    // Destination of the group
    public string? Destination;
    public bool SkipDestination;
    public int UnicodeSkipCount;
}
