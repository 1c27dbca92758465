using System.Text;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

internal sealed partial class ListMarkerFormatter
{
    /// <summary>
    /// Writes a number in Roman numerals (below 4000) followed by the separator: 1994 is
    /// "MCMXCIV.".
    /// </summary>
    internal static string FormatRomanNumber(int number, bool isUpperRoman)
    {
        var glyphs = ListMarkerFormatter.RomanTable[isUpperRoman ? 1 : 0];
        var builder = new StringBuilder();
        var divisor = 1000;
        for (var place = 0; place < glyphs.Length; place++, divisor /= 10)
        {
            ListMarkerFormatter.AddRomanToken(builder, number / divisor % 10, glyphs[place]);
        }

        builder.Append(ListMarkerFormatter.DecimalSeparator);
        return builder.ToString();
    }

    /// <summary>
    /// The marker text of the item with the given number: its counter for counting styles, its
    /// bullet for shape styles, nothing for None.
    /// </summary>
    internal static string GetMarkerText(TextMarkerStyle style, int number, int nestingLevel)
    {
        return style switch
        {
            TextMarkerStyle.Decimal => ListMarkerFormatter.GetMarkerString(number, false, ListMarkerFormatter.DecimalDigitTable),
            TextMarkerStyle.LowerLatin => ListMarkerFormatter.GetMarkerString(number, true, ListMarkerFormatter.LowerLatinDigitTable),
            TextMarkerStyle.UpperLatin => ListMarkerFormatter.GetMarkerString(number, true, ListMarkerFormatter.UpperLatinDigitTable),
            TextMarkerStyle.LowerRoman => number > 3999 ? ListMarkerFormatter.GetMarkerString(number, false, ListMarkerFormatter.DecimalDigitTable) : ListMarkerFormatter.FormatRomanNumber(number, false),
            TextMarkerStyle.UpperRoman => number > 3999 ? ListMarkerFormatter.GetMarkerString(number, false, ListMarkerFormatter.DecimalDigitTable) : ListMarkerFormatter.FormatRomanNumber(number, true),
            TextMarkerStyle.None => string.Empty,
            _ => BulletGlyphs.GetBulletGlyph(style, nestingLevel),
        };
    }
}
