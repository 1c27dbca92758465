/*
 * Computes the effective paragraph and run properties of Word content by layering the style part
 * under direct formatting. Load must run first; it caches the document defaults, every style by id
 * and the default paragraph style. The resolve methods then build each style's basedOn chain and
 * fold layer after layer into a fresh source object, where a value a layer does not set keeps the
 * earlier one. Values stay in Word's units and attribute text: twips, half-points, hex colours and
 * rule names.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

/// <summary>
/// Resolves paragraph and run properties through the style part: document defaults first, then
/// the table style, the paragraph style and the run style, each with its basedOn chain (base
/// first), and last the properties given directly. A later layer overrides an earlier one value by
/// value.
/// </summary>
internal sealed class StylePropertyResolver
{
    /// <summary>
    /// Style ids compare case-sensitively, and a later style with the same id replaces the earlier
    /// one.
    /// </summary>
    private readonly Dictionary<string, Style> _styles = new(StringComparer.Ordinal);
    private DocDefaults? _docDefaults;
    private string? _defaultParagraphStyleId;

    /// <summary>
    /// Resolved paragraph values in Word's units, with the w:lineRule and w:jc attribute text; null
    /// means that no layer set the value.
    /// </summary>
    internal sealed class ParagraphSource
    {
        public int? FirstLineIndent { get; set; }
        public int? HangingIndent { get; set; }
        public int? LeftIndent { get; set; }
        public int? RightIndent { get; set; }
        public int? SpacingBefore { get; set; }
        public int? SpacingAfter { get; set; }
        public int? LineSpacing { get; set; }
        public string? LineSpacingRule { get; set; }
        public string? Justification { get; set; }
    }

    internal sealed class RunSource
    {
        public bool? Bold { get; set; }
        public bool? Italic { get; set; }
        public bool? Underline { get; set; }
        public bool? Strike { get; set; }

        /// <summary>
        /// In half-points.
        /// </summary>
        public int? FontSize { get; set; }
        public string? FontFamily { get; set; }

        /// <summary>
        /// Hex RGB or "auto".
        /// </summary>
        public string? Color { get; set; }
        public uint? BackgroundArgb { get; set; }
    }

    /// <summary>
    /// Clears everything first, so one resolver can be loaded again for another document; a null
    /// part leaves no styles and no defaults.
    /// </summary>
    public void Load(StyleDefinitionsPart? part)
    {
        _styles.Clear();
        _docDefaults = part?.Styles?.DocDefaults;
        _defaultParagraphStyleId = null;
        foreach (var style in part?.Styles?.Elements<Style>() ?? [])
        {
            if (style.StyleId?.Value is not { } id)
            {
                continue;
            }

            _styles[id] = style;
            // When several paragraph styles are marked default, the last one read wins.
            if (style.Type?.Value == StyleValues.Paragraph && style.Default?.Value == true)
            {
                _defaultParagraphStyleId = id;
            }
        }
    }

    /// <summary>
    /// The paragraph's own style, else the document's default paragraph style.
    /// </summary>
    public string? GetParagraphStyleId(ParagraphProperties? properties)
    {
        return properties?.ParagraphStyleId?.Val?.Value ?? _defaultParagraphStyleId;
    }

    public ParagraphSource ResolveParagraphProperties(ParagraphProperties? properties, string? styleId, string? tableStyleId)
    {
        var source = new ParagraphSource();
        ApplyParagraphLayer(source, _docDefaults?.ParagraphPropertiesDefault?.ParagraphPropertiesBaseStyle);
        // The table style's chain goes under the paragraph style's, so the paragraph style
        // overrides the table's values.
        foreach (var style in GetStyleChain(tableStyleId))
        {
            ApplyParagraphLayer(source, style.StyleParagraphProperties);
        }

        foreach (var style in GetStyleChain(styleId))
        {
            ApplyParagraphLayer(source, style.StyleParagraphProperties);
        }

        ApplyParagraphLayer(source, properties);
        return source;
    }

    public RunSource ResolveRunProperties(RunProperties? properties, string? paragraphStyleId)
    {
        var source = new RunSource();
        ApplyRunLayer(source, _docDefaults?.RunPropertiesDefault?.RunPropertiesBaseStyle);
        // Runs take no table-style layer; the paragraph style's run properties come before the
        // run's own character style.
        foreach (var style in GetStyleChain(paragraphStyleId))
        {
            ApplyRunLayer(source, style.StyleRunProperties);
        }

        foreach (var style in GetStyleChain(properties?.RunStyle?.Val?.Value))
        {
            ApplyRunLayer(source, style.StyleRunProperties);
        }

        ApplyRunLayer(source, properties);
        return source;
    }

    /// <summary>
    /// The style and its basedOn ancestors, base first. A cycle or an unknown id ends the chain.
    /// </summary>
    private List<Style> GetStyleChain(string? styleId)
    {
        var chain = new List<Style>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        while (styleId != null && seen.Add(styleId) && _styles.TryGetValue(styleId, out var style))
        {
            // Inserting at the front leaves the base first: Heading1 basedOn Normal gives [Normal,
            // Heading1]. For A basedOn B basedOn A, the loop stops when A repeats, giving [B, A].
            chain.Insert(0, style);
            styleId = style.BasedOn?.Val?.Value;
        }

        return chain;
    }

    private static void ApplyParagraphLayer(ParagraphSource source, OpenXmlElement? layer)
    {
        if (layer is null)
        {
            return;
        }

        if (layer.GetFirstChild<SpacingBetweenLines>() is { } spacing)
        {
            // An attribute that is missing or not an integer keeps the value from earlier layers.
            source.SpacingBefore = ParseInt(spacing.Before?.Value) ?? source.SpacingBefore;
            source.SpacingAfter = ParseInt(spacing.After?.Value) ?? source.SpacingAfter;
            // Line and rule are set as a pair, so a layer with a line but no rule resets the rule
            // to null.
            if (ParseInt(spacing.Line?.Value) is { } line)
            {
                source.LineSpacing = line;
                source.LineSpacingRule = spacing.LineRule?.InnerText;
            }
        }

        if (layer.GetFirstChild<Indentation>() is { } indentation)
        {
            // Left falls back to start, and right falls back to end.
            source.LeftIndent = ParseInt(indentation.Left?.Value ?? indentation.Start?.Value) ?? source.LeftIndent;
            source.RightIndent = ParseInt(indentation.Right?.Value ?? indentation.End?.Value) ?? source.RightIndent;
            // First-line and hanging exclude each other: the layer that sets one clears the other.
            if (ParseInt(indentation.FirstLine?.Value) is { } firstLine)
            {
                source.FirstLineIndent = firstLine;
                source.HangingIndent = null;
            }

            // Hanging is checked second, so a layer that gives both keeps only the hanging indent.
            if (ParseInt(indentation.Hanging?.Value) is { } hanging)
            {
                source.HangingIndent = hanging;
                source.FirstLineIndent = null;
            }
        }

        if (layer.GetFirstChild<Justification>()?.Val?.InnerText is { } justification)
        {
            source.Justification = justification;
        }
    }

    private static void ApplyRunLayer(RunSource source, OpenXmlElement? layer)
    {
        if (layer is null)
        {
            return;
        }

        // A present element with no val reads as on, so a bare w:b gives true. A w:b with val
        // false gives false and overrides a bold style, and an absent element leaves the earlier
        // value.
        source.Bold = IsOn(layer.GetFirstChild<Bold>()?.Val, layer.GetFirstChild<Bold>() != null) ?? source.Bold;
        source.Italic = IsOn(layer.GetFirstChild<Italic>()?.Val, layer.GetFirstChild<Italic>() != null) ?? source.Italic;
        source.Strike = IsOn(layer.GetFirstChild<Strike>()?.Val, layer.GetFirstChild<Strike>() != null) ?? source.Strike;
        // Underline is set only when the element has a val; any value but none counts as
        // underlined.
        if (layer.GetFirstChild<Underline>()?.Val?.Value is { } underline)
        {
            source.Underline = underline != UnderlineValues.None;
        }

        // Font size is in half-points as text, for example 24 for 12 pt; sizes that do not parse
        // are ignored.
        source.FontSize = ParseInt(layer.GetFirstChild<FontSize>()?.Val?.Value) ?? source.FontSize;
        var fonts = layer.GetFirstChild<RunFonts>();
        source.FontFamily = fonts?.Ascii?.Value ?? fonts?.HighAnsi?.Value ?? source.FontFamily;
        // Colour is kept as raw text, so auto passes through unchanged for the caller to
        // interpret.
        source.Color = layer.GetFirstChild<Color>()?.Val?.Value ?? source.Color;
        if (layer.GetFirstChild<Highlight>()?.Val?.InnerText is { } highlight &&
            DocxFormattingHelpers.TryGetHighlightArgb(highlight, out var highlightArgb))
        {
            source.BackgroundArgb = highlightArgb;
        }
        else if (layer.GetFirstChild<Shading>()?.Fill?.Value is { } fill)
        {
            // Shading applies only without a recognised highlight, and a fill that does not parse
            // keeps the earlier background.
            source.BackgroundArgb = DocxFormattingHelpers.ParseHexColor(fill) ?? source.BackgroundArgb;
        }
    }

    /// <summary>
    /// Null when the element is absent, so the caller's ?? keeps the earlier layer's value.
    /// </summary>
    private static bool? IsOn(OnOffValue? value, bool present) => present ? value is null || value.Value : null;

    /// <summary>
    /// Null for null or non-integer text, which every caller treats as not set.
    /// </summary>
    private static int? ParseInt(string? value) => int.TryParse(value, out var result) ? result : null;
}
