/*
 * Reads a Word run's properties back into the editor's inline and element formatting, plus a
 * DocxRunOptions holder for values only Word has. Each Word element maps to one formatting value,
 * and an absent element leaves that value null so the run's style can still supply it.
 */
using Avalonia.Controls.Documents.Serialization.Docx;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using DocumentFormat.OpenXml.Wordprocessing;

internal static partial class DocxFormattingHelpers {
    /// <summary>
    /// The inverse of ToRunProperties. On/off elements without a value mean on; an explicit off
    /// gives Normal weight or style, so the run overrides its style. The options object is null
    /// unless the run holds a Word-only value (style, theme colour, language, underline style,
    /// highlight, spacing, kerning).
    /// </summary>
    internal static (InlineFormatting, TextElementFormatting, DocxRunOptions?) FromRunProperties(RunProperties? properties) {
        // No properties means no direct formatting: both structs stay default and no options
        // object is made.
        if (properties is null) {
            return (default, default, null);
        }

        var options = new DocxRunOptions {
            StyleId = properties.RunStyle?.Val?.Value,
            Language = properties.Languages?.Val?.Value,
            CharacterSpacing = properties.Spacing?.Val?.Value,
            Kerning = properties.Kern?.Val is { } kern ? (int)kern.Value : null
        };

        var decorations = TextDecorationFlags.None;
        // An underline with val none adds no decoration. Any other style, such as double, is kept
        // by name in the options; plain single is left null so the flag alone stands for it.
        if (properties.Underline?.Val is { } underline && underline.Value != UnderlineValues.None) {
            decorations |= TextDecorationFlags.Underline;
            var underlineStyle = underline.InnerText;
            options.UnderlineStyle = underlineStyle == "single" ? null : underlineStyle;
        }

        // Same on/off rule as bold: w:strike with no val or val true strikes through, and val
        // false adds nothing.
        if (properties.Strike is { } strike && (strike.Val is null || strike.Val.Value)) {
            decorations |= TextDecorationFlags.Strikethrough;
        }

        var verticalAlignment = properties.VerticalTextAlignment?.Val?.Value;
        var inline = new InlineFormatting {
            TextDecorations = decorations == TextDecorationFlags.None ? null : decorations,
            IsSuperscript = verticalAlignment == VerticalPositionValues.Superscript,
            IsSubscript = verticalAlignment == VerticalPositionValues.Subscript
        };

        // Bold and italic have three states: absent gives null, present without val or with true
        // gives Bold or Italic, and an explicit false gives Normal. The font falls back from ascii
        // to hAnsi to complex script, and a font size that is not an integer string is dropped.
        var element = new TextElementFormatting {
            FontWeight = properties.Bold is { } bold ? (bold.Val is null || bold.Val.Value ? FontWeight.Bold : FontWeight.Normal) : null,
            FontStyle = properties.Italic is { } italic ? (italic.Val is null || italic.Val.Value ? FontStyle.Italic : FontStyle.Normal) : null,
            FontFamily = properties.RunFonts?.Ascii?.Value ?? properties.RunFonts?.HighAnsi?.Value ?? properties.RunFonts?.ComplexScript?.Value,
            FontSize = properties.FontSize?.Val?.Value is { } size && int.TryParse(size, out var halfPoints) ? HalfPointsToPixels(halfPoints) : null,
            ForegroundArgb = properties.Color?.Val?.Value is { } color ? ParseHexColor(color) : null,
            FontStretch = properties.CharacterScale?.Val?.Value is { } scale ? FromCharacterScale((int)scale) : null
        };

        if (properties.Color?.ThemeColor?.InnerText is { } themeColor) {
            options.ThemeColor = themeColor;
        }

        // A recognised highlight is the background, as ToRunProperties writes it instead of
        // shading.
        if (properties.Highlight?.Val?.InnerText is { } highlightName && TryGetHighlightArgb(highlightName, out var highlightArgb)) {
            options.HighlightColor = highlightName;
            element.BackgroundArgb = highlightArgb;
        } else if (properties.Shading?.Fill?.Value is { } fill) {
            element.BackgroundArgb = ParseHexColor(fill);
        }

        // Options are returned only when at least one of these Word-only values was found;
        // otherwise callers get null and have nothing to store.
        var hasOptions = options.StyleId != null || options.Language != null || options.CharacterSpacing.HasValue || options.Kerning.HasValue ||
                         options.UnderlineStyle != null || options.ThemeColor != null || options.HighlightColor != null;
        return (inline, element, hasOptions ? options : null);
    }
}
