namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// The marker drawn before each item of a list. The numbered styles run from LowerRoman to Decimal.
/// </summary>
public enum TextMarkerStyle
{
    None,
    Disc,
    Circle,
    Square,
    Box,
    LowerRoman,
    UpperRoman,
    LowerLatin,
    UpperLatin,
    Decimal,
}
