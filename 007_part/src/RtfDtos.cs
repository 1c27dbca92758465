/*
 * Plain property bags for RTF formatting: run formatting, pictures and paragraph layout. Every
 * value is nullable, so null marks a property that was not set, apart from an explicit zero or
 * false.
 */
using Avalonia.Controls.Documents.Serialization.Rtf;

/// <summary>
/// The base shared by the three metadata kinds below, holding only an optional key.
/// </summary>
internal abstract class RtfMetadataBase
{
    public string? Key { get; set; }
}

internal sealed class RunFormatMetadata : RtfMetadataBase
{
    public int? AsciiFontIndex { get; set; }

    public int? ForeColorIndex { get; set; }

    public int? BackColorIndex { get; set; }

    /// <summary>
    /// The underline word (uldb, uld, ulwave ...) when it is not a plain ul.
    /// </summary>
    public string? UnderlineKeyword { get; set; }
}

internal sealed class ImageMetadata : RtfMetadataBase
{
    /// <summary>
    /// The picture type word, pngblip or jpegblip.
    /// </summary>
    public string? RtfType { get; set; }

    /// <summary>
    /// Twips are twentieths of a point, so a two-inch width is stored as 2880.
    /// </summary>
    public int? PictWidthTwips { get; set; }

    public int? PictHeightTwips { get; set; }

    public int? GoalWidthTwips { get; set; }

    public int? GoalHeightTwips { get; set; }

    /// <summary>
    /// Scale values are whole percentages, so 100 leaves the size as it is.
    /// </summary>
    public int? ScaleXPercent { get; set; }

    public int? ScaleYPercent { get; set; }
}

/// <summary>
/// Paragraph layout. Indents, spacing and line spacing are in twips, like the picture sizes.
/// </summary>
internal sealed class ParagraphFormatMetadata : RtfMetadataBase
{
    public RtfTabStopMetadata[]? TabStops { get; set; }

    public RtfBorderMetadata? LeftBorder { get; set; }

    public RtfBorderMetadata? RightBorder { get; set; }

    public RtfBorderMetadata? TopBorder { get; set; }

    public RtfBorderMetadata? BottomBorder { get; set; }

    public int? SpaceBeforeTwips { get; set; }

    public int? SpaceAfterTwips { get; set; }

    public int? LeftIndentTwips { get; set; }

    public int? RightIndentTwips { get; set; }

    public int? FirstLineIndentTwips { get; set; }

    public int? Alignment { get; set; }

    public int? LineSpacingTwips { get; set; }

    public int? LineSpacingRule { get; set; }

    public int? OutlineLevel { get; set; }

    public int? ListId { get; set; }

    public int? ListLevel { get; set; }

    public int? StyleIndex { get; set; }

    public int? ContextId { get; set; }

    public bool? KeepTogether { get; set; }

    public bool? KeepWithNext { get; set; }

    public bool? PageBreakBefore { get; set; }

    public bool? WidowOrphanControl { get; set; }

    /// <summary>
    /// The \shadingN percentage.
    /// </summary>
    public int? ShadingPercent { get; set; }

    public int? ShadingForegroundColorIndex { get; set; }

    public int? ShadingBackgroundColorIndex { get; set; }

    /// <summary>
    /// The list item's own indents, kept on the list item rather than its paragraph.
    /// </summary>
    public int? ListLeftIndentTwips { get; set; }

    /// <summary>
    /// Pairs with ListLeftIndentTwips; both are in twips, and null leaves that list indent unset.
    /// </summary>
    public int? ListFirstLineIndentTwips { get; set; }
}
