/*
 * Classifies a marker style as numbered when it falls in the enum range from LowerRoman through
 * Decimal. The list actions use this to tell numbered lists from other lists.
 */
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Helpers for classifying list marker styles.
/// </summary>
internal static partial class ListMarkerStyles
{
    internal static bool IsListMarkerStyle(TextMarkerStyle style)
        => style is >= TextMarkerStyle.LowerRoman and <= TextMarkerStyle.Decimal;

    internal static bool IsNotListMarkerStyle(TextMarkerStyle style)
        => !IsListMarkerStyle(style);
}
