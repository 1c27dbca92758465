/*
 * Reads font properties from an AvaloniaObject to build typefaces and line heights for text
 * layout.
 */
using Avalonia;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;

internal class TextFormattingHelper
{
    internal static System.Globalization.CultureInfo GetCulture(AvaloniaObject obj)
    {
        // The object is ignored; the result is always the current UI culture.
        return System.Globalization.CultureInfo.CurrentUICulture;
    }

    internal static double GetLineHeight(AvaloniaObject obj)
    {
        var lineHeight = obj.GetValue(Block.LineHeightProperty);

        // NaN means no explicit line height, so one is derived from the font metrics.
        if (double.IsNaN(lineHeight))
        {
            var fontFamily = obj.GetValue(RichTextElement.FontFamilyProperty);
            var fontSize = obj.GetValue(RichTextElement.FontSizeProperty);

            var typeface = new Typeface(fontFamily);

            var textMetrics = new TextMetrics(typeface.GlyphTypeface, (double)fontSize);

            // Ascent is negative above the baseline, so with Ascent -12, Descent 4 and LineGap 2
            // this gives 4 + 12 + 2 = 18.
            lineHeight = textMetrics.Descent - textMetrics.Ascent + textMetrics.LineGap;
        }

        return lineHeight;
    }

    internal static Typeface GetTypeface(AvaloniaObject obj)
    {
        var fontFamily = obj.GetValue(RichTextElement.FontFamilyProperty);
        var fontStyle = obj.GetValue(RichTextElement.FontStyleProperty);
        var fontWeight = obj.GetValue(RichTextElement.FontWeightProperty);
        var fontStretch = obj.GetValue(RichTextElement.FontStretchProperty);
        return new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
    }

    /// <summary>
    /// Keeps the object's style, weight and stretch but takes the family from the argument.
    /// </summary>
    internal static Typeface GetTypefaceForFamily(AvaloniaObject obj, FontFamily fontFamily)
    {
        var fontStyle = obj.GetValue(RichTextElement.FontStyleProperty);
        var fontWeight = obj.GetValue(RichTextElement.FontWeightProperty);
        var fontStretch = obj.GetValue(RichTextElement.FontStretchProperty);
        return new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
    }
}
