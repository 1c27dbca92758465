/*
 * Tests for DocumentValueFormatter, which turns thicknesses, colours, font values, decorations,
 * marker styles and lists of numbers into strings and back. The file also tests the marker text
 * from ListMarkerFormatter.
 */
using System;
using Avalonia;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using Xunit;

namespace Security.Tests.Documents;

public class ValueFormattingTests
{
    [Theory]
    [InlineData(5, 5, 5, 5, "5")]
    [InlineData(10, 5, 10, 5, "10,5")]
    [InlineData(1, 2, 3, 4.5, "1,2,3,4.5")]
    public void ThicknessRoundTrips(double l, double t, double r, double b, string text)
    {
        // The shortest form is written: one value when all sides match, two for matching
        // left-right and top-bottom pairs, and all four otherwise.
        Assert.Equal(text, DocumentValueFormatter.ThicknessToString(new Thickness(l, t, r, b)));
        Assert.Equal(new Thickness(l, t, r, b), DocumentValueFormatter.ParseThickness(text));
    }

    /// <summary>
    /// With three digits, each digit is doubled and full alpha is added. Eight digits carry the
    /// alpha first. The five-digit string and the empty string both give opaque black.
    /// </summary>
    [Theory]
    [InlineData("#F80", 0xFFFF8800u)]
    [InlineData("#336699", 0xFF336699u)]
    [InlineData("#80FF0000", 0x80FF0000u)]
    [InlineData("#12345", 0xFF000000u)]
    [InlineData("", 0xFF000000u)]
    public void ColoursParse(string text, uint argb) => Assert.Equal(argb, DocumentValueFormatter.ParseColor(text));

    [Fact]
    public void FontAndMarkerValuesRoundTrip()
    {
        // Opaque colours are written as six digits, and any other colour as eight digits with the
        // alpha first.
        Assert.Equal("#336699", DocumentValueFormatter.ColorToString(0xFF336699));
        Assert.Equal("#80FF0000", DocumentValueFormatter.ColorToString(0x80FF0000));
        Assert.Equal(FontWeight.Bold, DocumentValueFormatter.ParseFontWeight(DocumentValueFormatter.FontWeightToString(FontWeight.Bold)));
        Assert.Equal(FontStyle.Italic, DocumentValueFormatter.ParseFontStyle(DocumentValueFormatter.FontStyleToString(FontStyle.Italic)));
        Assert.Equal(FontStretch.Condensed, DocumentValueFormatter.ParseFontStretch(DocumentValueFormatter.FontStretchToString(FontStretch.Condensed)));
        var decorations = TextDecorationFlags.Underline | TextDecorationFlags.Strikethrough;
        Assert.Equal(decorations, DocumentValueFormatter.ParseTextDecorations(DocumentValueFormatter.TextDecorationsToString(decorations)));
        Assert.Equal(TextMarkerStyle.LowerLatin, DocumentValueFormatter.ParseTextMarkerStyle(DocumentValueFormatter.TextMarkerStyleToString(TextMarkerStyle.LowerLatin)));
        Assert.Equal(new[] { 1.5, 20 }, DocumentValueFormatter.ParseDoubles(DocumentValueFormatter.DoublesToString(new[] { 1.5, 20 })));
        // An empty list of numbers survives the round trip as an empty list.
        Assert.Empty(DocumentValueFormatter.ParseDoubles(DocumentValueFormatter.DoublesToString([])));
    }

    [Fact]
    public void MalformedNumberIsRejected() => Assert.Throws<FormatException>(() => DocumentValueFormatter.ParseThickness("1,x"));

    /// <summary>
    /// Latin markers count in base 26 with no zero digit, so 26 is Z and 27 is aa. The 1994 case
    /// gives MCMXCIV, while 4000 is written in decimal. The None style gives no marker at all.
    /// </summary>
    [Theory]
    [InlineData(TextMarkerStyle.Decimal, 123, "123.")]
    [InlineData(TextMarkerStyle.LowerLatin, 27, "aa.")]
    [InlineData(TextMarkerStyle.UpperLatin, 26, "Z.")]
    [InlineData(TextMarkerStyle.UpperRoman, 1994, "MCMXCIV.")]
    [InlineData(TextMarkerStyle.LowerRoman, 4000, "4000.")]
    [InlineData(TextMarkerStyle.None, 1, "")]
    public void ListMarkersFormat(TextMarkerStyle style, int number, string marker)
        => Assert.Equal(marker, ListMarkerFormatter.GetMarkerText(style, number, 0));
}
