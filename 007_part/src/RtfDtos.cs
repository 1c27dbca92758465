using Avalonia.Controls.Documents.Serialization.Rtf;

internal abstract class RtfMetadataBase
{
    public string? Key { get; init; }
}

internal sealed class RunFormatMetadata : RtfMetadataBase
{
    /// <summary>
    /// This Key hides the base Key. Code holding an RtfMetadataBase reference reads the base
    /// property, which initializing this one does not set.
    /// </summary>
    public new string? Key { get; init; }

    public int? StartAt { get; init; }

    public int? LeftIndent { get; init; }

    public int? FirstLineIndent { get; init; }

    public int? TextIndent { get; init; }

    public int? TabPosition { get; init; }

    public int? Alignment { get; init; }
}

internal sealed class ImageMetadata : RtfMetadataBase
{
    /// <summary>
    /// This hides the base Key in the same way as RunFormatMetadata does, so base-typed access does
    /// not see this value.
    /// </summary>
    public new string? Key { get; init; }

    public int? StartAt { get; init; }

    public int? LeftIndent { get; init; }

    public int? FirstLineIndent { get; init; }

    public int? TextIndent { get; init; }

    public int? TabPosition { get; init; }

    public int? Alignment { get; init; }
}

internal sealed class ParagraphFormatMetadata : RtfMetadataBase
{
    /// <summary>
    /// This Key hides the base string Key with a tab stop array, so base-typed access sees only the
    /// string.
    /// </summary>
    public new RtfTabStopMetadata[]? Key { get; init; }

    public RtfBorderMetadata? LeftBorder { get; init; }

    public RtfBorderMetadata? RightBorder { get; init; }

    public RtfBorderMetadata? TopBorder { get; init; }

    public RtfBorderMetadata? BottomBorder { get; init; }

    public int? SpaceBefore { get; init; }

    public int? SpaceAfter { get; init; }

    public int? LeftIndent { get; init; }

    public int? RightIndent { get; init; }

    public int? FirstLineIndent { get; init; }

    public int? Alignment { get; init; }

    public int? LineSpacing { get; init; }

    public int? LineSpacingRule { get; init; }

    public int? OutlineLevel { get; init; }

    public int? ListId { get; init; }

    public int? ListLevel { get; init; }

    public int? StyleId { get; init; }

    public int? ContextId { get; init; }

    public bool? KeepLines { get; init; }

    public bool? KeepWithNext { get; init; }

    public bool? PageBreakBefore { get; init; }

    public bool? WidowControl { get; init; }
}
