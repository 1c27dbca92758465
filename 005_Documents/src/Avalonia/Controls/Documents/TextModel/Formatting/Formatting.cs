/*
 * Plain value types carry formatting between live elements and snapshot nodes: block, inline, text
 * element, list, table and document settings, plus decoration flags and column widths. Most
 * members are nullable, so a default value means nothing is set and a reader falls back on its own
 * default; the table merge plan, for instance, reads a null ColumnSpan or RowSpan as 1. Colours
 * are packed ARGB integers, which the table code fills from Color.ToUInt32. As record structs they
 * compare member by member, but array members such as tab stops, font features and columns compare
 * by reference.
 */
using System;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Layout;
using Avalonia.Media;

namespace Avalonia.Controls.Documents.TextModel.Formatting;

/// <summary>
/// Flags combine by bitwise OR: Underline | Overline is 5, and each Has check masks out one bit.
/// </summary>
[Flags]
public enum TextDecorationFlags : byte
{
    None = 0,
    Underline = 1,
    Strikethrough = 2,
    Overline = 4,
}

/// <summary>
/// Block-level formatting of a snapshot node; null means not set.
/// </summary>
public record struct BlockFormatting
{
    /// <summary>
    /// Every property is null, so no block formatting is set.
    /// </summary>
    public static readonly BlockFormatting Default = default;

    public TextAlignment? TextAlignment { get; set; }
    public double? LineHeight { get; set; }
    public Thickness? Margin { get; set; }
    public Thickness? Padding { get; set; }
    public FlowDirection? FlowDirection { get; set; }
    public Thickness? BorderThickness { get; set; }
    public uint? BorderBrushArgb { get; set; }
    public VerticalAlignment? VerticalAlignment { get; set; }
    /// <summary>
    /// These are the spans of table cells; the merge plans read null, zero or a negative value as
    /// 1.
    /// </summary>
    public int? ColumnSpan { get; set; }
    public int? RowSpan { get; set; }
    public double? MinHeight { get; set; }
    public double? TextIndent { get; set; }
    public double[]? TabStopPositions { get; set; }
}

/// <summary>
/// Inline formatting of a snapshot node; null means not set.
/// </summary>
public record struct InlineFormatting
{
    public static readonly InlineFormatting Default = default;

    public TextDecorationFlags? TextDecorations { get; set; }
    public BaselineAlignment? BaselineAlignment { get; set; }
    /// <summary>
    /// These are plain bools, not nullable, so unlike the other members they default to false
    /// rather than unset.
    /// </summary>
    public bool IsSubscript { get; set; }
    public bool IsSuperscript { get; set; }

    /// <summary>
    /// A null TextDecorations reads as None; with Underline | Overline (5), 5 &amp; 4 is 4, so this
    /// is true.
    /// </summary>
    public readonly bool HasOverline => (TextDecorations.GetValueOrDefault() & TextDecorationFlags.Overline) != 0;

    public readonly bool HasStrikethrough => (TextDecorations.GetValueOrDefault() & TextDecorationFlags.Strikethrough) != 0;
}

/// <summary>
/// Font, colour and spacing values set on an element; null means inherited.
/// </summary>
public record struct TextElementFormatting
{
    public string? FontFamily { get; set; }
    public double? FontSize { get; set; }
    public FontWeight? FontWeight { get; set; }
    public FontStyle? FontStyle { get; set; }
    public FontStretch? FontStretch { get; set; }
    public uint? ForegroundArgb { get; set; }
    public uint? BackgroundArgb { get; set; }
    public double? LetterSpacing { get; set; }
    public FontFeature[]? FontFeatures { get; set; }

    public readonly bool HasForeground => ForegroundArgb.HasValue;
}

public record struct ListFormatting
{
    public static readonly ListFormatting Default = default;

    public TextMarkerStyle? MarkerStyle { get; set; }
    public int? StartIndex { get; set; }
    public double? MarkerOffset { get; set; }
    public TextAlignment? MarkerAlignment { get; set; }
}

public record struct TableFormatting
{
    public static readonly TableFormatting Default = default;

    public TableColumnWidth[]? Columns { get; set; }
    /// <summary>
    /// This is not nullable, so an unset width is 0.
    /// </summary>
    public double InsideBorderWidth { get; set; }
    public uint? InsideBorderArgb { get; set; }
}

public record struct DocumentFormatting
{
    public Thickness? PagePadding { get; set; }
    public double? PageWidth { get; set; }
    public bool IsPageWidthFixed { get; set; }
    public double? PageHeight { get; set; }
    public bool IsPageHeightFixed { get; set; }
}

/// <summary>
/// The width of a table column: a value and its unit (pixels, star weight or auto).
/// </summary>
public readonly record struct TableColumnWidth
{
    /// <summary>
    /// Value is read by its unit: 2 with Star is a weight of 2, while 2 with Pixel is 2 pixels.
    /// </summary>
    public TableColumnWidth(double value, GridUnitType unitType)
    {
        Value = value;
        UnitType = unitType;
    }

    public double Value { get; }

    public GridUnitType UnitType { get; }

    /// <summary>
    /// Both conversions copy value and unit unchanged, so a GridLength round-trips through this
    /// struct.
    /// </summary>
    public static TableColumnWidth FromGridLength(GridLength length) => new(length.Value, length.GridUnitType);

    public GridLength ToGridLength() => new(Value, UnitType);
}
