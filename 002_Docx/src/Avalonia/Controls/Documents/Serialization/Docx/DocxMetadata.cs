using Avalonia.Controls.Documents.Primitives.DocumentNodes;

namespace Avalonia.Controls.Documents.Serialization.Docx;

/// <summary>
/// Word paragraph settings kept on a paragraph node so they survive a round trip. Lengths are in
/// twips, border spaces in points.
/// </summary>
public sealed class DocxParagraphOptions
{
    public string? StyleId { get; set; }
    public int? NumberingId { get; set; }
    public int? NumberingLevel { get; set; }
    public bool? KeepNext { get; set; }
    public bool? KeepLines { get; set; }
    public bool? PageBreakBefore { get; set; }
    public bool? WidowControl { get; set; }
    public bool? ContextualSpacing { get; set; }
    public bool? SuppressAutoHyphens { get; set; }
    public int? OutlineLevel { get; set; }
    public string? ShadingFill { get; set; }
    public DocxTabStop[]? TabStops { get; set; }
    public uint? TopBorderSpace { get; set; }
    public uint? LeftBorderSpace { get; set; }
    public uint? RightBorderSpace { get; set; }
    public uint? BottomBorderSpace { get; set; }
    public int? LeftIndentTwips { get; set; }
    public int? RightIndentTwips { get; set; }
    public int? FirstLineIndentTwips { get; set; }
    public int? HangingIndentTwips { get; set; }
    public int? SpacingBeforeTwips { get; set; }
    public int? SpacingAfterTwips { get; set; }
    public int? LineSpacingTwips { get; set; }

    /// <summary>
    /// The w:lineRule value: "auto", "exact" or "atLeast".
    /// </summary>
    public string? LineSpacingRule { get; set; }
    public bool? BeforeAutoSpacing { get; set; }
    public bool? AfterAutoSpacing { get; set; }
}

/// <summary>
/// Word run settings that the formatting structs cannot hold.
/// </summary>
public sealed class DocxRunOptions
{
    public string? StyleId { get; set; }
    public string? ThemeColor { get; set; }
    public string? Language { get; set; }
    public string? UnderlineStyle { get; set; }
    public string? HighlightColor { get; set; }
    public int? CharacterSpacing { get; set; }
    public int? Kerning { get; set; }
    public int? FontSizeHalfPoints { get; set; }
}

/// <summary>
/// A tab stop as Word wrote it: position in twips, w:val and w:leader names.
/// </summary>
public sealed class DocxTabStop
{
    public int PositionTwips { get; set; }
    public string? Alignment { get; set; }
    public string? Leader { get; set; }
}

/// <summary>
/// One w:lvl of a numbering definition. Indents are in twips.
/// </summary>
public sealed class DocxNumberingLevelDefinition
{
    public int Level { get; init; }
    public TextMarkerStyle MarkerStyle { get; init; }
    public int StartIndex { get; init; }
    public int? LeftIndentTwips { get; init; }
    public int? RightIndentTwips { get; init; }
    public int? FirstLineIndentTwips { get; init; }
    public int? HangingIndentTwips { get; init; }
    public string? Justification { get; init; }
    public string? MarkerJustification { get; init; }
}

/// <summary>
/// The numbering a list was read from or written with.
/// </summary>
public sealed class ListMetadata
{
    /// <summary>
    /// The w:num id.
    /// </summary>
    public int? NumberingDefinitionId { get; set; }
    public int? AbstractNumberId { get; set; }
    public DocxNumberingLevelDefinition[]? LevelDefinitions { get; set; }
    public DocxLevelOverride[]? LevelOverrides { get; set; }
    public int? NumberingPropertyVariantId { get; set; }
    public string? StyleId { get; set; }
}

/// <summary>
/// The body section's page size and margins in twips.
/// </summary>
public sealed class SectionMetadata
{
    public int? PageWidthTwips { get; set; }
    public int? PageHeightTwips { get; set; }
    public int? TopMarginTwips { get; set; }
    public int? BottomMarginTwips { get; set; }
    public int? LeftMarginTwips { get; set; }
    public int? RightMarginTwips { get; set; }
    public int? HeaderDistanceTwips { get; set; }
    public int? FooterDistanceTwips { get; set; }
    public int? GutterTwips { get; set; }
}

/// <summary>
/// Word table settings: style, preferred width (value and w:type), layout ("fixed" or "autofit"),
/// cell spacing, grid column widths and default cell margins (left, top, right, bottom) in twips.
/// </summary>
public sealed class TableFormatMetadata
{
    public string? StyleId { get; set; }
    public int? PreferredTableWidthTwips { get; set; }
    public string? PreferredTableWidthUnitType { get; set; }
    public string? TableLayoutType { get; set; }
    public int? PreferredCellSpacingTwips { get; set; }
    public int[]? GridColumnWidthsTwips { get; set; }
    public int[]? CellMarginTwips { get; set; }
}

/// <summary>
/// A cell's preferred width (value and w:type) and vertical alignment ("top", "center", "bottom").
/// </summary>
public sealed class CellMetadata
{
    public int? PreferredWidthTwips { get; set; }
    public string? PreferredWidthUnitType { get; set; }
    public string? VerticalAlignment { get; set; }
}
