/*
 * Converts document property values between their Avalonia types and the strings stored when a
 * flow document is written to or read from XAML, and supplies string constants for element and
 * attribute names. Each ToString method has a matching Parse method. Most enum writers write a
 * default name for values they don't list, and most readers map unknown text to that same default,
 * so any listed value survives a round trip. Doubles always go through DoubleToString and
 * ParseDouble, so the output does not depend on the current culture. The class holds no state, so
 * its methods can be called in any order.
 */
using Avalonia;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Shared type name and property name constants for XAML document serialization.
/// </summary>
internal static class DocumentValueFormatter
{
    /// <summary>
    /// Element type names written as XAML tags. Each value is the same text as its constant's name,
    /// and that literal is what appears in the markup.
    /// </summary>
    public const string FlowDocument = "FlowDocument";
    public const string Paragraph = "Paragraph";
    public const string Section = "Section";
    public const string List = "List";
    public const string ListItem = "ListItem";
    public const string Table = "Table";
    public const string TableColumn = "TableColumn";
    public const string TableRowGroup = "TableRowGroup";
    public const string TableRow = "TableRow";
    public const string TableCell = "TableCell";
    public const string RichRun = "RichRun";
    public const string RichSpan = "RichSpan";
    public const string RichBold = "RichBold";
    public const string RichItalic = "RichItalic";
    public const string RichUnderline = "RichUnderline";
    public const string RichSuperscript = "RichSuperscript";
    public const string RichSubscript = "RichSubscript";
    public const string RichHyperlink = "RichHyperlink";
    public const string RichLineBreak = "RichLineBreak";
    public const string RichInlineUIContainer = "RichInlineUIContainer";
    public const string BlockUIContainer = "BlockUIContainer";
    public const string RichImage = "RichImage";

    /// <summary>
    /// Attribute names for node properties. Renaming a constant leaves the markup unchanged, but
    /// editing a value changes what existing documents must contain.
    /// </summary>
    public const string Text = "Text";
    public const string NavigateUri = "NavigateUri";
    public const string Width = "Width";
    public const string Height = "Height";
    public const string MimeType = "MimeType";
    public const string AltText = "AltText";
    public const string SourceUri = "SourceUri";
    public const string MarkerStyle = "MarkerStyle";
    public const string StartIndex = "StartIndex";
    public const string ColumnSpan = "ColumnSpan";
    public const string RowSpan = "RowSpan";
    public const string TextAlignment = "TextAlignment";
    public const string LineHeight = "LineHeight";
    public const string TextIndent = "TextIndent";
    public const string Margin = "Margin";
    public const string Padding = "Padding";
    public const string BorderThickness = "BorderThickness";
    public const string BorderBrush = "BorderBrush";
    public const string Background = "Background";
    public const string FlowDirection = "FlowDirection";
    public const string TabStopPositions = "TabStopPositions";
    public const string FontFamily = "FontFamily";
    public const string FontSize = "FontSize";
    public const string FontWeight = "FontWeight";
    public const string FontStyle = "FontStyle";
    public const string FontStretch = "FontStretch";
    public const string Foreground = "Foreground";
    public const string TextDecorations = "TextDecorations";
    public const string BaselineAlignment = "BaselineAlignment";
    public const string PagePadding = "PagePadding";

    public const string ProjectUrl = "https://github.com/avaloniaui";

    /// <summary>
    /// Writes the shortest form that ParseThickness can read back. It uses one value when all sides
    /// match and two values (horizontal, vertical) when left equals right and top equals bottom.
    /// Otherwise it writes all four in Left, Top, Right, Bottom order. For example,
    /// Thickness(4,2,4,2) becomes "4,2" and Thickness(1,2,3,4) becomes "1,2,3,4".
    /// </summary>
    public static string ThicknessToString(Thickness t)
    {
        // These are exact double comparisons, so sides that differ by any amount fall through to a
        // longer form.
        if (t.Left == t.Top && t.Left == t.Right && t.Left == t.Bottom)
            return DoubleToString(t.Left);
        if (t.Left == t.Right && t.Top == t.Bottom)
            return DoubleToString(t.Left) + "," + DoubleToString(t.Top);
        return DoubleToString(t.Left) + "," + DoubleToString(t.Top) + "," +
               DoubleToString(t.Right) + "," + DoubleToString(t.Bottom);
    }

    /// <summary>
    /// The part count chooses the Thickness constructor, matching the three forms ThicknessToString
    /// writes. Any other count, such as "1,2,3", returns default (all sides zero) instead of
    /// throwing. A single part that is not a number still throws from ParseDouble.
    /// </summary>
    public static Thickness ParseThickness(string s)
    {
        var parts = s.Split(',');
        return parts.Length switch
        {
            1 => new Thickness(ParseDouble(parts[0])),
            2 => new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1])),
            4 => new Thickness(ParseDouble(parts[0]), ParseDouble(parts[1]),
                               ParseDouble(parts[2]), ParseDouble(parts[3])),
            _ => default,
        };
    }

    /// <summary>
    /// The top byte of argb is alpha. A fully opaque color drops it and is written as six uppercase
    /// hex digits; any other alpha keeps all eight. For example, 0xFF336699 gives "#336699" and
    /// 0x80336699 gives "#80336699".
    /// </summary>
    public static string ColorToString(uint argb)
    {
        if ((byte)(argb >> 24) == 255)
            return $"#{argb & 0xFFFFFFu:X6}";
        return $"#{argb:X8}";
    }

    /// <summary>
    /// Accepts three, six or eight hex digits, with or without a leading '#'. Null, empty or any
    /// other length returns opaque black instead of throwing.
    /// </summary>
    public static uint ParseColor(string s)
    {
        if (string.IsNullOrEmpty(s))
            return 0xFF000000;
        var span = s.AsSpan();
        if (span.Length > 0 && span[0] == '#')
            span = span.Slice(1);

        if (span.Length == 3)
        {
            // RGB shorthand
            var r = HexDigit(span[0]);
            var g = HexDigit(span[1]);
            var b = HexDigit(span[2]);
            // Shorthand copies each digit into both nibbles of its byte and forces alpha to FF.
            // For example, "#F80" gives r=15, g=8, b=0, which becomes 0xFFFF8800. Non-hex
            // characters count as 0 through HexDigit rather than raising an error.
            return (uint)(0xFF000000 | (r << 20) | (r << 16) | (g << 12) | (g << 8) | (b << 4) | b);
        }
        if (span.Length == 6)
        {
            // Six digits hold only red, green and blue, so alpha FF is ORed in. Unlike the
            // shorthand path, an invalid hex character here throws a FormatException.
            var packed = uint.Parse(span, System.Globalization.NumberStyles.HexNumber,
                System.Globalization.CultureInfo.InvariantCulture);
            return 0xFF000000 | packed;
        }
        if (span.Length == 8)
        {
            // Eight digits are used as-is, alpha included, so "#00000000" reads back as fully
            // transparent rather than being forced opaque.
            return uint.Parse(span, System.Globalization.NumberStyles.HexNumber,
                System.Globalization.CultureInfo.InvariantCulture);
        }
        return 0xFF000000;
    }

    /// <summary>
    /// The invariant culture keeps '.' as the decimal separator. The comma can then safely separate
    /// values in thickness and tab-stop strings.
    /// </summary>
    public static string DoubleToString(double d) =>
        d.ToString("G", System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Trimming lets "4, 2" parse part by part. Text that is not a number throws rather than
    /// defaulting.
    /// </summary>
    public static double ParseDouble(string s) =>
        double.Parse(s.Trim(), System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// Any alignment value not listed is written as "Left".
    /// </summary>
    public static string TextAlignmentToString(TextAlignment a) => a switch
    {
        Avalonia.Media.TextAlignment.Left => "Left",
        Avalonia.Media.TextAlignment.Center => "Center",
        Avalonia.Media.TextAlignment.Right => "Right",
        Avalonia.Media.TextAlignment.Justify => "Justify",
        _ => "Left",
    };

    /// <summary>
    /// Matching is case-sensitive. "Left" and any unknown text both produce Left, so Left needs no
    /// arm of its own.
    /// </summary>
    public static TextAlignment ParseTextAlignment(string s) => s switch
    {
        "Center" => Avalonia.Media.TextAlignment.Center,
        "Right" => Avalonia.Media.TextAlignment.Right,
        "Justify" => Avalonia.Media.TextAlignment.Justify,
        _ => Avalonia.Media.TextAlignment.Left,
    };

    /// <summary>
    /// Named weights are written by name. Any other numeric weight is written as its integer, so
    /// 450 becomes "450" and still reads back through ParseFontWeight.
    /// </summary>
    public static string FontWeightToString(FontWeight w) => w switch
    {
        Avalonia.Media.FontWeight.Thin => "Thin",
        Avalonia.Media.FontWeight.ExtraLight => "ExtraLight",
        Avalonia.Media.FontWeight.Light => "Light",
        Avalonia.Media.FontWeight.SemiLight => "SemiLight",
        Avalonia.Media.FontWeight.Normal => "Normal",
        Avalonia.Media.FontWeight.Medium => "Medium",
        Avalonia.Media.FontWeight.SemiBold => "SemiBold",
        Avalonia.Media.FontWeight.Bold => "Bold",
        Avalonia.Media.FontWeight.ExtraBold => "ExtraBold",
        Avalonia.Media.FontWeight.Black => "Black",
        Avalonia.Media.FontWeight.ExtraBlack => "ExtraBlack",
        _ => ((int)w).ToString(System.Globalization.CultureInfo.InvariantCulture),
    };

    /// <summary>
    /// Names are case-sensitive. Other text is parsed as an integer weight, so "450" gives weight
    /// 450, while text that is neither a listed name nor an integer throws a FormatException.
    /// </summary>
    public static FontWeight ParseFontWeight(string s) => s switch
    {
        "Thin" => Avalonia.Media.FontWeight.Thin,
        "ExtraLight" => Avalonia.Media.FontWeight.ExtraLight,
        "Light" => Avalonia.Media.FontWeight.Light,
        "SemiLight" => Avalonia.Media.FontWeight.SemiLight,
        "Normal" => Avalonia.Media.FontWeight.Normal,
        "Medium" => Avalonia.Media.FontWeight.Medium,
        "SemiBold" => Avalonia.Media.FontWeight.SemiBold,
        "Bold" => Avalonia.Media.FontWeight.Bold,
        "ExtraBold" => Avalonia.Media.FontWeight.ExtraBold,
        "Black" => Avalonia.Media.FontWeight.Black,
        "ExtraBlack" => Avalonia.Media.FontWeight.ExtraBlack,
        _ => (Avalonia.Media.FontWeight)int.Parse(s, System.Globalization.CultureInfo.InvariantCulture),
    };

    /// <summary>
    /// Unlisted style values are written as "Normal".
    /// </summary>
    public static string FontStyleToString(FontStyle s) => s switch
    {
        Avalonia.Media.FontStyle.Normal => "Normal",
        Avalonia.Media.FontStyle.Italic => "Italic",
        Avalonia.Media.FontStyle.Oblique => "Oblique",
        _ => "Normal",
    };

    /// <summary>
    /// Unknown text, and "Normal" itself, read as Normal.
    /// </summary>
    public static FontStyle ParseFontStyle(string s) => s switch
    {
        "Italic" => Avalonia.Media.FontStyle.Italic,
        "Oblique" => Avalonia.Media.FontStyle.Oblique,
        _ => Avalonia.Media.FontStyle.Normal,
    };

    /// <summary>
    /// Unlisted stretch values are written as "Normal", which reads back as FontStretch.Normal.
    /// </summary>
    public static string FontStretchToString(FontStretch s) => s switch
    {
        Avalonia.Media.FontStretch.UltraCondensed => "UltraCondensed",
        Avalonia.Media.FontStretch.ExtraCondensed => "ExtraCondensed",
        Avalonia.Media.FontStretch.Condensed => "Condensed",
        Avalonia.Media.FontStretch.SemiCondensed => "SemiCondensed",
        Avalonia.Media.FontStretch.Normal => "Normal",
        Avalonia.Media.FontStretch.SemiExpanded => "SemiExpanded",
        Avalonia.Media.FontStretch.Expanded => "Expanded",
        Avalonia.Media.FontStretch.ExtraExpanded => "ExtraExpanded",
        Avalonia.Media.FontStretch.UltraExpanded => "UltraExpanded",
        _ => "Normal",
    };

    /// <summary>
    /// Unknown text falls back to Normal, the same default the writer uses.
    /// </summary>
    public static FontStretch ParseFontStretch(string s) => s switch
    {
        "UltraCondensed" => Avalonia.Media.FontStretch.UltraCondensed,
        "ExtraCondensed" => Avalonia.Media.FontStretch.ExtraCondensed,
        "Condensed" => Avalonia.Media.FontStretch.Condensed,
        "SemiCondensed" => Avalonia.Media.FontStretch.SemiCondensed,
        "Normal" => Avalonia.Media.FontStretch.Normal,
        "SemiExpanded" => Avalonia.Media.FontStretch.SemiExpanded,
        "Expanded" => Avalonia.Media.FontStretch.Expanded,
        "ExtraExpanded" => Avalonia.Media.FontStretch.ExtraExpanded,
        "UltraExpanded" => Avalonia.Media.FontStretch.UltraExpanded,
        _ => Avalonia.Media.FontStretch.Normal,
    };

    /// <summary>
    /// None is written as the word "None". Otherwise the set flags are joined with commas in a
    /// fixed order: Underline, Strikethrough, Overline. For example, Underline|Overline becomes
    /// "Underline,Overline". Bits outside these three are not written, so a value holding only such
    /// bits yields an empty string.
    /// </summary>
    public static string TextDecorationsToString(TextDecorationFlags flags)
    {
        if (flags == TextDecorationFlags.None)
            return "None";
        var parts = new System.Collections.Generic.List<string>(3);
        if ((flags & TextDecorationFlags.Underline) != 0) parts.Add("Underline");
        if ((flags & TextDecorationFlags.Strikethrough) != 0) parts.Add("Strikethrough");
        if ((flags & TextDecorationFlags.Overline) != 0) parts.Add("Overline");
        return string.Join(",", parts);
    }

    /// <summary>
    /// Null, empty and "None" give None. Each comma part is trimmed and ORed in, and unknown parts
    /// are skipped, so "Underline, Bogus" gives Underline. Matching is case-sensitive.
    /// </summary>
    public static TextDecorationFlags ParseTextDecorations(string s)
    {
        if (string.IsNullOrEmpty(s) || s == "None")
            return TextDecorationFlags.None;
        var result = TextDecorationFlags.None;
        foreach (var part in s.Split(','))
        {
            var trimmed = part.Trim();
            if (trimmed == "Underline") result |= TextDecorationFlags.Underline;
            else if (trimmed == "Strikethrough") result |= TextDecorationFlags.Strikethrough;
            else if (trimmed == "Overline") result |= TextDecorationFlags.Overline;
        }
        return result;
    }

    /// <summary>
    /// Unlisted alignment values are written as "Baseline".
    /// </summary>
    public static string BaselineAlignmentToString(BaselineAlignment b) => b switch
    {
        Avalonia.Media.BaselineAlignment.Baseline => "Baseline",
        Avalonia.Media.BaselineAlignment.Superscript => "Superscript",
        Avalonia.Media.BaselineAlignment.Subscript => "Subscript",
        Avalonia.Media.BaselineAlignment.TextTop => "TextTop",
        Avalonia.Media.BaselineAlignment.TextBottom => "TextBottom",
        Avalonia.Media.BaselineAlignment.Center => "Center",
        Avalonia.Media.BaselineAlignment.Top => "Top",
        Avalonia.Media.BaselineAlignment.Bottom => "Bottom",
        _ => "Baseline",
    };

    /// <summary>
    /// Unknown text, and "Baseline" itself, read as Baseline.
    /// </summary>
    public static BaselineAlignment ParseBaselineAlignment(string s) => s switch
    {
        "Superscript" => Avalonia.Media.BaselineAlignment.Superscript,
        "Subscript" => Avalonia.Media.BaselineAlignment.Subscript,
        "TextTop" => Avalonia.Media.BaselineAlignment.TextTop,
        "TextBottom" => Avalonia.Media.BaselineAlignment.TextBottom,
        "Center" => Avalonia.Media.BaselineAlignment.Center,
        "Top" => Avalonia.Media.BaselineAlignment.Top,
        "Bottom" => Avalonia.Media.BaselineAlignment.Bottom,
        _ => Avalonia.Media.BaselineAlignment.Baseline,
    };

    /// <summary>
    /// The default here is Disc, not None, so an unlisted marker value comes back as Disc.
    /// </summary>
    public static string TextMarkerStyleToString(TextMarkerStyle s) => s switch
    {
        TextMarkerStyle.None => "None",
        TextMarkerStyle.Disc => "Disc",
        TextMarkerStyle.Circle => "Circle",
        TextMarkerStyle.Square => "Square",
        TextMarkerStyle.Box => "Box",
        TextMarkerStyle.LowerRoman => "LowerRoman",
        TextMarkerStyle.UpperRoman => "UpperRoman",
        TextMarkerStyle.LowerLatin => "LowerLatin",
        TextMarkerStyle.UpperLatin => "UpperLatin",
        TextMarkerStyle.Decimal => "Decimal",
        _ => "Disc",
    };

    /// <summary>
    /// "None" needs its own arm because the fallback for unknown text is Disc.
    /// </summary>
    public static TextMarkerStyle ParseTextMarkerStyle(string s) => s switch
    {
        "None" => TextMarkerStyle.None,
        "Disc" => TextMarkerStyle.Disc,
        "Circle" => TextMarkerStyle.Circle,
        "Square" => TextMarkerStyle.Square,
        "Box" => TextMarkerStyle.Box,
        "LowerRoman" => TextMarkerStyle.LowerRoman,
        "UpperRoman" => TextMarkerStyle.UpperRoman,
        "LowerLatin" => TextMarkerStyle.LowerLatin,
        "UpperLatin" => TextMarkerStyle.UpperLatin,
        "Decimal" => TextMarkerStyle.Decimal,
        _ => TextMarkerStyle.Disc,
    };

    /// <summary>
    /// Any direction other than RightToLeft is written as "LeftToRight".
    /// </summary>
    public static string FlowDirectionToString(FlowDirection f) => f switch
    {
        Avalonia.Media.FlowDirection.LeftToRight => "LeftToRight",
        Avalonia.Media.FlowDirection.RightToLeft => "RightToLeft",
        _ => "LeftToRight",
    };

    /// <summary>
    /// Only the exact text "RightToLeft" reverses the direction.
    /// </summary>
    public static FlowDirection ParseFlowDirection(string s) => s switch
    {
        "RightToLeft" => Avalonia.Media.FlowDirection.RightToLeft,
        _ => Avalonia.Media.FlowDirection.LeftToRight,
    };

    /// <summary>
    /// Each value is formatted with DoubleToString and the results are joined with commas. An empty
    /// array gives an empty string.
    /// </summary>
    public static string DoublesToString(double[] values)
    {
        var strs = new string[values.Length];
        for (var i = 0; i < values.Length; i++)
            strs[i] = DoubleToString(values[i]);
        return string.Join(",", strs);
    }

    /// <summary>
    /// An empty string reads back as an empty array, matching what DoublesToString writes for
    /// an empty array.
    /// </summary>
    public static double[] ParseDoubles(string s)
    {
        // Without this check, Split would return one empty part, and ParseDouble would throw on
        // it.
        if (s.Length == 0)
            return System.Array.Empty<double>();
        // Each part is trimmed by ParseDouble. An empty part, such as one left by a trailing
        // comma, throws.
        var parts = s.Split(',');
        var result = new double[parts.Length];
        for (var i = 0; i < parts.Length; i++)
            result[i] = ParseDouble(parts[i]);
        return result;
    }

    /// <summary>
    /// Maps one hex character, in either case, to 0 through 15. Any other character gives 0, so a
    /// malformed shorthand color yields a zero channel instead of an error.
    /// </summary>
    private static uint HexDigit(char c)
    {
        if (c >= '0' && c <= '9') return (uint)(c - '0');
        if (c >= 'A' && c <= 'F') return (uint)(c - 'A' + 10);
        if (c >= 'a' && c <= 'f') return (uint)(c - 'a' + 10);
        return 0;
    }
}
