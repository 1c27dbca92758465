/*
 * Converts text and paragraph formatting between the Avalonia document model (InlineFormatting,
 * TextElementFormatting, BlockFormatting) and WordprocessingML run and paragraph properties, in
 * both directions. Model values are pixels at 96 per inch, while Open XML uses twips, half-points,
 * points, eighths of a point and EMUs, so reads and writes go through the unit helpers at the top.
 * Writers accept optional Docx options whose exact twip, style and rule values take precedence
 * over derived ones, and readers fill those options so a later write reproduces the source.
 * Padding travels as border spacing plus indentation, or in private-namespace attributes. Merge
 * methods combine a primary over a fallback, mostly field by field.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization;
using Avalonia.Controls.Documents.Serialization.Docx;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Color = DocumentFormat.OpenXml.Wordprocessing.Color;
using TextAlignment = Avalonia.Media.TextAlignment;

internal static partial class DocxFormattingHelpers {
    /// <summary>
    /// Extension attributes are written under this namespace URI with the prefix below. The readers
    /// match on local name plus namespace URI only, so the prefix may differ in a read document but
    /// the URI may not.
    /// </summary>
    private const string ExtensionNamespace = "urn:avalonia:docx";

    private const string ExtensionPrefix = "acd";

    /// <summary>
    /// Local name of the attribute that holds paragraph padding as four comma-separated twip values
    /// in left, top, right, bottom order.
    /// </summary>
    private const string ParagraphPaddingAttribute = "paragraph-padding-twips";

    /// <summary>
    /// Uses the same four-value twip format as the paragraph attribute, but holds list padding.
    /// </summary>
    private const string ListPaddingAttribute = "list-padding-twips";

    /// <summary>
    /// One pixel at 96 per inch is 0.75 pt, and a point is 20 twips, giving 15 twips per pixel;
    /// PixelsPerTwip is its exact inverse.
    /// </summary>
    internal const double TwipsPerPixel = 15.0;

    internal const double HalfPointsPerPixel = 1.5;

    internal const double PixelsPerTwip = 1.0 / 15.0;

    /// <summary>
    /// Inverse of HalfPointsPerPixel: 1.5 half-points per pixel gives 2/3 pixel per half-point, so
    /// 24 half-points (12 pt) is 16 px.
    /// </summary>
    internal const double PixelsPerHalfPoint = 2.0 / 3.0;

    /// <summary>
    /// 914400 EMUs per inch divided by 96 pixels per inch.
    /// </summary>
    internal const double EmusPerPixel = 9525;

    /// <summary>
    /// Rounded to the nearest whole EMU, for example 100 px gives 952500; EmusToPixels divides
    /// without rounding, so 952500 reads back as exactly 100.
    /// </summary>
    internal static long PixelsToEmus(double pixels) => (long)Math.Round(pixels * EmusPerPixel);

    internal static double EmusToPixels(long emus) => emus / EmusPerPixel;

    /// <summary>
    /// Math.Round rounds halves to even: 1.5 px is 22.5 twips and gives 22, while 10.5 px is 157.5
    /// twips and gives 158. Every indent, spacing, tab and padding value written below goes through
    /// this rounding.
    /// </summary>
    internal static int PixelsToTwips(double pixels) => (int)Math.Round(pixels * TwipsPerPixel);

    /// <summary>
    /// No rounding on the way back: 270 twips gives 18 px, and 10 twips gives about 0.667 px.
    /// </summary>
    internal static double TwipsToPixels(int twips) => twips * PixelsPerTwip;

    /// <summary>
    /// 1 px is 0.75 pt, which is 1.5 half-points. Results are rounded to even, for example 11 px
    /// gives 16 (16.5; Math.Round uses banker's rounding).
    /// </summary>
    internal static int PixelsToHalfPoints(double pixels) => (int)Math.Round(pixels * HalfPointsPerPixel);

    internal static double HalfPointsToPixels(int halfPoints) => halfPoints * PixelsPerHalfPoint;

    /// <summary>
    /// Drops the alpha byte and writes the remaining channels as six uppercase hex digits, the form
    /// WordprocessingML color and fill attributes take; for example 0x80336699 gives "336699". The
    /// static lambda receives the channels through the state tuple, so nothing is captured.
    /// </summary>
    internal static string ArgbToHexRgb(uint argb) {
        var red = (byte)((argb >> 16) & 0xFF);
        var green = (byte)((argb >> 8) & 0xFF);
        var blue = (byte)(argb & 0xFF);
        return string.Create(
            6, (red, green, blue), static (span, state) => {
                state.Item1.TryFormat(span, out _, "X2");
                state.Item2.TryFormat(span[2..], out _, "X2");
                state.Item3.TryFormat(span[4..], out _, "X2");
            });
    }

    /// <summary>
    /// Accepts six hex digits with or without a leading '#' and returns them with an opaque alpha
    /// byte, for example "#FF8000" gives 0xFFFF8000. Null, empty and "auto" give null, so callers
    /// treat an automatic color as unset.
    /// </summary>
    internal static uint? ParseHexColor(string value) {
        if (string.IsNullOrEmpty(value) || value == "auto") {
            return null;
        }

        if (value[0] == '#') {
            value = value[1..];
        }

        // The length is checked after stripping '#', so a three-digit value or an eight-digit ARGB
        // value is rejected rather than padded or truncated.
        if (value.Length != 6) {
            return null;
        }

        if (uint.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out var rgb)) {
            return 0xFF000000 | rgb;
        }

        return null;
    }

    /// <summary>
    /// Justify is written as Both; any alignment not listed falls back to Left.
    /// </summary>
    internal static JustificationValues ToJustification(TextAlignment alignment) => alignment switch {
        TextAlignment.Left => JustificationValues.Left,
        TextAlignment.Right => JustificationValues.Right,
        TextAlignment.Center => JustificationValues.Center,
        TextAlignment.Justify => JustificationValues.Both,
        _ => JustificationValues.Left
    };

    /// <summary>
    /// Null stays null so callers can tell "not set" from Left. Start and End read as Left and
    /// Right, Distribute reads as Justify, and any other value falls back to Left rather than null.
    /// </summary>
    internal static TextAlignment? FromJustification(JustificationValues? justification) {
        if (justification is not { } value) {
            return null;
        }

        if (value == JustificationValues.Left || value == JustificationValues.Start) {
            return TextAlignment.Left;
        }

        if (value == JustificationValues.Right || value == JustificationValues.End) {
            return TextAlignment.Right;
        }

        if (value == JustificationValues.Center) {
            return TextAlignment.Center;
        }

        if (value == JustificationValues.Both || value == JustificationValues.Distribute) {
            return TextAlignment.Justify;
        }

        return TextAlignment.Left;
    }

    /// <summary>
    /// All four bullet styles collapse to Bullet; which bullet is shown is carried by the character
    /// from GetBulletCharacter and the font from GetBulletFont, and FromNumberFormat recovers the
    /// style from that pair through GetBulletStyle.
    /// </summary>
    internal static NumberFormatValues ToNumberFormat(TextMarkerStyle style) => style switch {
        TextMarkerStyle.Disc => NumberFormatValues.Bullet,
        TextMarkerStyle.Circle => NumberFormatValues.Bullet,
        TextMarkerStyle.Square => NumberFormatValues.Bullet,
        TextMarkerStyle.Box => NumberFormatValues.Bullet,
        TextMarkerStyle.Decimal => NumberFormatValues.Decimal,
        TextMarkerStyle.LowerLatin => NumberFormatValues.LowerLetter,
        TextMarkerStyle.UpperLatin => NumberFormatValues.UpperLetter,
        TextMarkerStyle.LowerRoman => NumberFormatValues.LowerRoman,
        TextMarkerStyle.UpperRoman => NumberFormatValues.UpperRoman,
        _ => NumberFormatValues.Bullet
    };

    /// <summary>
    /// A missing format reads as Disc. bulletText and bulletFont matter only for Bullet; any format
    /// not listed here also reads as Disc.
    /// </summary>
    internal static TextMarkerStyle FromNumberFormat(NumberFormatValues? format, string bulletText = null, string bulletFont = null) {
        if (format is not { } value) {
            return TextMarkerStyle.Disc;
        }

        if (value == NumberFormatValues.Bullet) {
            return GetBulletStyle(bulletText, bulletFont);
        }

        if (value == NumberFormatValues.Decimal) {
            return TextMarkerStyle.Decimal;
        }

        if (value == NumberFormatValues.LowerLetter) {
            return TextMarkerStyle.LowerLatin;
        }

        if (value == NumberFormatValues.UpperLetter) {
            return TextMarkerStyle.UpperLatin;
        }

        if (value == NumberFormatValues.LowerRoman) {
            return TextMarkerStyle.LowerRoman;
        }

        if (value == NumberFormatValues.UpperRoman) {
            return TextMarkerStyle.UpperRoman;
        }

        return TextMarkerStyle.Disc;
    }

    /// <summary>
    /// Recognises the character and font pairs written by GetBulletCharacter and GetBulletFont,
    /// plus one other character each for Square and Box; anything else, including a null or empty
    /// text or font, gives Disc. Round trip: Circle is written as "o" in Courier New, which this
    /// returns as Circle.
    /// </summary>
    internal static TextMarkerStyle GetBulletStyle(string bulletText, string bulletFont) {
        if (string.IsNullOrEmpty(bulletText) || string.IsNullOrEmpty(bulletFont)) {
            return TextMarkerStyle.Disc;
        }

        const string squareBullet = "\uF0A7";
        const string boxBullet = "\uF0A8";

        if (string.Equals(bulletFont, "Courier New", StringComparison.OrdinalIgnoreCase) && bulletText == "o") {
            return TextMarkerStyle.Circle;
        }

        // Each Wingdings branch accepts either the code point GetBulletCharacter writes or one
        // other character; any other Wingdings character falls through to Disc.
        if (string.Equals(bulletFont, "Wingdings", StringComparison.OrdinalIgnoreCase)) {
            if (bulletText == squareBullet || bulletText == "§") {
                return TextMarkerStyle.Square;
            }

            if (bulletText == boxBullet || bulletText == "¨") {
                return TextMarkerStyle.Box;
            }
        }

        return TextMarkerStyle.Disc;
    }

    /// <summary>
    /// The character is only meaningful in the font GetBulletFont returns for the same style.
    /// Non-bullet styles get the Disc character.
    /// </summary>
    internal static string GetBulletCharacter(TextMarkerStyle style) => style switch {
        TextMarkerStyle.Disc => "\uF0B7",
        TextMarkerStyle.Circle => "o",
        TextMarkerStyle.Square => "\uF0A7",
        TextMarkerStyle.Box => "\uF0A8",
        _ => "\uF0B7"
    };

    /// <summary>
    /// Both items hold the same family name for every style; non-bullet styles get the Disc font.
    /// </summary>
    internal static (string FontFamily, string AbstractFontFamily) GetBulletFont(TextMarkerStyle style) => style switch {
        TextMarkerStyle.Disc => ("Symbol", "Symbol"),
        TextMarkerStyle.Circle => ("Courier New", "Courier New"),
        TextMarkerStyle.Square => ("Wingdings", "Wingdings"),
        TextMarkerStyle.Box => ("Wingdings", "Wingdings"),
        _ => ("Symbol", "Symbol")
    };

    /// <summary>
    /// Matches exactly the four styles that GetBulletCharacter and GetBulletFont list.
    /// </summary>
    internal static bool IsBulletStyle(TextMarkerStyle style) => style is TextMarkerStyle.Disc or TextMarkerStyle.Circle or TextMarkerStyle.Square or TextMarkerStyle.Box;

    /// <summary>
    /// Builds run properties from the model, adding an element only for values that are set, so an
    /// empty model gives an empty RunProperties, which ToParagraphMarkRunProperties checks.
    /// options, when given, supplies what the model cannot hold: style id, underline kind, exact
    /// half-point size, theme color, highlight name, character spacing, kerning and language.
    /// </summary>
    internal static RunProperties ToRunProperties(InlineFormatting inline, TextElementFormatting element, DocxRunOptions options = null) {
        var properties = new RunProperties();

        if (options?.StyleId != null) {
            properties.RunStyle = new RunStyle {
                Val = options.StyleId
            };
        }

        // Only FontWeight.Bold itself is written; other heavy weights produce no bold element, and
        // Normal or null writes nothing rather than an explicit off.
        if (element.FontWeight == FontWeight.Bold) {
            properties.Bold = new Bold();
        }

        if (element.FontStyle == FontStyle.Italic) {
            properties.Italic = new Italic();
        }

        if (inline.TextDecorations is { } decorations) {
            if ((decorations & TextDecorationFlags.Underline) != 0) {
                // The underline kind comes from options when present; ToUnderlineValue maps
                // unknown kinds to Single, so an unknown name still underlines.
                var underlineStyle = options?.UnderlineStyle ?? "single";
                properties.Underline = new Underline {
                    Val = ToUnderlineValue(underlineStyle)
                };
            }

            if ((decorations & TextDecorationFlags.Strikethrough) != 0) {
                properties.Strike = new Strike();
            }
        }

        // Superscript wins when both flags are set, since only one vertical alignment element is
        // written.
        if (inline.IsSuperscript) {
            properties.VerticalTextAlignment = new VerticalTextAlignment {
                Val = VerticalPositionValues.Superscript
            };
        } else if (inline.IsSubscript) {
            properties.VerticalTextAlignment = new VerticalTextAlignment {
                Val = VerticalPositionValues.Subscript
            };
        }

        // The same family fills the ASCII, high-ANSI and complex-script slots; the East Asian slot
        // is left unset.
        if (!string.IsNullOrEmpty(element.FontFamily)) {
            properties.RunFonts = new RunFonts {
                Ascii = element.FontFamily,
                HighAnsi = element.FontFamily,
                ComplexScript = element.FontFamily
            };
        }

        if (element.FontSize is { } fontSize) {
            // An explicit half-point size in options takes precedence over converting the pixel
            // size, which keeps sizes read from a document exact; otherwise 16 px becomes 24
            // half-points (12 pt). The options value is used only when the model also has a size.
            var halfPoints = options?.FontSizeHalfPoints ?? PixelsToHalfPoints(fontSize);
            properties.FontSize = new FontSize {
                Val = halfPoints.ToString()
            };
        }

        // The hex value is always written from the model color; a theme color from options is
        // added beside it, not instead of it.
        if (element.ForegroundArgb is { } foreground) {
            var color = new Color {
                Val = ArgbToHexRgb(foreground)
            };

            if (options?.ThemeColor != null) {
                color.ThemeColor = ToThemeColor(options.ThemeColor);
            }

            properties.Color = color;
        }

        // A highlight name from options that TryParseHighlight accepts wins, and the model
        // background is then not written at all; an unknown name falls through to shading with a
        // clear pattern and the background as fill.
        if (options?.HighlightColor is { } highlightName && TryParseHighlight(highlightName, out var highlight)) {
            properties.Highlight = new Highlight {
                Val = highlight
            };
        } else if (element.BackgroundArgb is { } background) {
            properties.Shading = new Shading {
                Val = ShadingPatternValues.Clear,
                Fill = ArgbToHexRgb(background)
            };
        }

        // Normal stretch is skipped, so a 100% scale element is never written; other values use
        // the fixed percentages in ToCharacterScale, for example Condensed gives 75.
        if (element.FontStretch is { } stretch && stretch != FontStretch.Normal) {
            var scale = ToCharacterScale(stretch);
            properties.CharacterScale = new CharacterScale {
                Val = scale
            };
        }

        // Character spacing and kerning come only from options and are written as given; the
        // model's LetterSpacing is not used in this method.
        if (options?.CharacterSpacing is { } characterSpacing) {
            properties.Spacing = new Spacing {
                Val = characterSpacing
            };
        }

        if (options?.Kerning is { } kerning) {
            properties.Kern = new Kern {
                Val = (uint)kerning
            };
        }

        if (options?.Language != null) {
            properties.Languages = new Languages {
                Val = options.Language
            };
        }

        return properties;
    }

    /// <summary>
    /// Converts a highlight name such as "darkBlue" into its ARGB value, here 0xFF000080; names are
    /// matched case-sensitively by TryParseHighlight, and argb is 0 when the name is unknown.
    /// </summary>
    internal static bool TryGetHighlightArgb(string name, out uint argb) {
        if (TryParseHighlight(name, out var highlight) && TryGetHighlightInfo(highlight, out argb, out _)) {
            return true;
        }

        argb = 0;
        return false;
    }

    /// <summary>
    /// Returns the opaque ARGB value and canonical name for each of the sixteen named highlight
    /// colors; None and any other value return false with argb 0 and an empty name.
    /// </summary>
    private static bool TryGetHighlightInfo(HighlightColorValues highlight, out uint argb, out string name) {
        (uint, string)? info = null;

        if (highlight == HighlightColorValues.Yellow) {
            info = (0xFFFFFF00, "yellow");
        } else if (highlight == HighlightColorValues.Green) {
            info = (0xFF00FF00, "green");
        } else if (highlight == HighlightColorValues.Cyan) {
            info = (0xFF00FFFF, "cyan");
        } else if (highlight == HighlightColorValues.Magenta) {
            info = (0xFFFF00FF, "magenta");
        } else if (highlight == HighlightColorValues.Blue) {
            info = (0xFF0000FF, "blue");
        } else if (highlight == HighlightColorValues.Red) {
            info = (0xFFFF0000, "red");
        } else if (highlight == HighlightColorValues.DarkBlue) {
            info = (0xFF000080, "darkBlue");
        } else if (highlight == HighlightColorValues.DarkCyan) {
            info = (0xFF008080, "darkCyan");
        } else if (highlight == HighlightColorValues.DarkGreen) {
            info = (0xFF008000, "darkGreen");
        } else if (highlight == HighlightColorValues.DarkMagenta) {
            info = (0xFF800080, "darkMagenta");
        } else if (highlight == HighlightColorValues.DarkRed) {
            info = (0xFF800000, "darkRed");
        } else if (highlight == HighlightColorValues.DarkYellow) {
            info = (0xFF808000, "darkYellow");
        } else if (highlight == HighlightColorValues.DarkGray) {
            info = (0xFF808080, "darkGray");
        } else if (highlight == HighlightColorValues.LightGray) {
            info = (0xFFC0C0C0, "lightGray");
        } else if (highlight == HighlightColorValues.Black) {
            info = (0xFF000000, "black");
        } else if (highlight == HighlightColorValues.White) {
            info = (0xFFFFFFFF, "white");
        }

        if (info is { } found) {
            argb = found.Item1;
            name = found.Item2;
            return true;
        }

        argb = 0;
        name = string.Empty;
        return false;
    }

    /// <summary>
    /// Matching is exact and case-sensitive against the camel-case highlight attribute values, so
    /// "DarkBlue" or "Yellow" are rejected and ToRunProperties falls back to shading.
    /// </summary>
    private static bool TryParseHighlight(string name, out HighlightColorValues highlight) {
        switch (name) {
            case "yellow":
                highlight = HighlightColorValues.Yellow;
                return true;
            case "green":
                highlight = HighlightColorValues.Green;
                return true;
            case "cyan":
                highlight = HighlightColorValues.Cyan;
                return true;
            case "magenta":
                highlight = HighlightColorValues.Magenta;
                return true;
            case "blue":
                highlight = HighlightColorValues.Blue;
                return true;
            case "red":
                highlight = HighlightColorValues.Red;
                return true;
            case "darkBlue":
                highlight = HighlightColorValues.DarkBlue;
                return true;
            case "darkCyan":
                highlight = HighlightColorValues.DarkCyan;
                return true;
            case "darkGreen":
                highlight = HighlightColorValues.DarkGreen;
                return true;
            case "darkMagenta":
                highlight = HighlightColorValues.DarkMagenta;
                return true;
            case "darkRed":
                highlight = HighlightColorValues.DarkRed;
                return true;
            case "darkYellow":
                highlight = HighlightColorValues.DarkYellow;
                return true;
            case "darkGray":
                highlight = HighlightColorValues.DarkGray;
                return true;
            case "lightGray":
                highlight = HighlightColorValues.LightGray;
                return true;
            case "white":
                highlight = HighlightColorValues.White;
                return true;
            case "black":
                highlight = HighlightColorValues.Black;
                return true;
            default:
                highlight = HighlightColorValues.None;
                return false;
        }
    }

    /// <summary>
    /// Reuses ToRunProperties with empty inline formatting and no options, so only weight, italic,
    /// font, size, color, background shading and stretch can appear. Returns null, not an empty
    /// element, when none of these is set.
    /// </summary>
    internal static ParagraphMarkRunProperties ToParagraphMarkRunProperties(TextElementFormatting element) {
        var runProperties = ToRunProperties(default, element);

        if (!runProperties.HasChildren) {
            return null;
        }

        var markProperties = new ParagraphMarkRunProperties();
        foreach (var child in runProperties.ChildElements) {
            // Each child is deep-cloned because it still belongs to the temporary RunProperties,
            // and the Open XML SDK does not append an element that already has a parent.
            markProperties.Append(child.CloneNode(true));
        }

        return markProperties;
    }

    /// <summary>
    /// Copies the mark's children into a fresh RunProperties so FromRunProperties can read them as
    /// an ordinary run, then keeps only the second item of its result. Cloning leaves
    /// markProperties unchanged.
    /// </summary>
    internal static TextElementFormatting FromParagraphMarkRunProperties(ParagraphMarkRunProperties markProperties) {
        var runProperties = new RunProperties();
        foreach (var child in markProperties.ChildElements) {
            runProperties.Append(child.CloneNode(true));
        }

        return FromRunProperties(runProperties).Item2;
    }

    /// <summary>
    /// Writes block and element formatting as paragraph properties. Values in options (twips,
    /// style, rules, tab stops, border spacing) take precedence over values derived from pixels, so
    /// a paragraph read by FromParagraphProperties writes back with the same numbers. Padding is
    /// expressed as border spacing plus indentation, or in an extension attribute when
    /// serializerOptions asks to preserve it.
    /// </summary>
    internal static ParagraphProperties ToParagraphProperties(BlockFormatting block, TextElementFormatting element, DocxParagraphOptions options = null, DocumentSerializerOptions serializerOptions = null) {
        var properties = new ParagraphProperties();

        if (options != null && options.StyleId != null) {
            properties.ParagraphStyleId = new ParagraphStyleId {
                Val = options.StyleId
            };
        }

        if (block.TextAlignment is { } alignment) {
            properties.Justification = new Justification {
                Val = ToJustification(alignment)
            };
        }

        if (block.FlowDirection == FlowDirection.RightToLeft) {
            properties.BiDi = new BiDi();
        }

        // Border spacing given in options, as FromParagraphProperties produces, is reused as is
        // and the model padding is then ignored, so padding is not converted a second time.
        var hasStyleSpacing = options != null && HasBorderSpacing(options);
        // Padding is converted into spacing only when the model has padding or a border and
        // options carry no spacing of their own.
        var convertPadding = (block.Padding is not null || block.BorderThickness is not null) && !hasStyleSpacing;
        // A border counts as present when any side is wider than zero; a Thickness of all zeros is
        // treated like no border.
        var hasBorder = block.BorderThickness is { } givenBorder && (givenBorder.Left > 0 || givenBorder.Top > 0 || givenBorder.Right > 0 || givenBorder.Bottom > 0);

        var topSpace = default(uint);
        var leftSpace = default(uint);
        var rightSpace = default(uint);
        var bottomSpace = default(uint);

        // Border spacing is in points, not twips; a missing side gives 0.
        if (hasStyleSpacing) {
            topSpace = options.TopBorderSpace ?? 0;
            leftSpace = options.LeftBorderSpace ?? 0;
            rightSpace = options.RightBorderSpace ?? 0;
            bottomSpace = options.BottomBorderSpace ?? 0;
        } else if (convertPadding) {
            if (block.Padding is { } padding) {
                if (serializerOptions is not { PreserveParagraphPadding: true }) {
                    // Without PreserveParagraphPadding every padded side becomes border space,
                    // converting pixels to points: 8 px gives 6 pt, and 5 px gives 3.75, rounded
                    // to 4.
                    topSpace = (uint)Math.Round(padding.Top * 72 / 96);
                    leftSpace = (uint)Math.Round(padding.Left * 72 / 96);
                    rightSpace = (uint)Math.Round(padding.Right * 72 / 96);
                    bottomSpace = (uint)Math.Round(padding.Bottom * 72 / 96);
                } else if (hasBorder) {
                    // When padding is preserved, only sides with a visible border get space from
                    // padding; padding on unbordered sides is left to AddParagraphPaddingAttribute
                    // and stays out of the indentation. If no side has a border, nothing is
                    // converted.
                    var sideBorders = block.BorderThickness ?? default;
                    if (sideBorders.Top > 0) {
                        topSpace = (uint)Math.Round(padding.Top * 72 / 96);
                    }

                    if (sideBorders.Left > 0) {
                        leftSpace = (uint)Math.Round(padding.Left * 72 / 96);
                    }

                    if (sideBorders.Right > 0) {
                        rightSpace = (uint)Math.Round(padding.Right * 72 / 96);
                    }

                    if (sideBorders.Bottom > 0) {
                        bottomSpace = (uint)Math.Round(padding.Bottom * 72 / 96);
                    }
                }
            }
        }

        // Before and after are always written, as 0 when the model has no margin, so this element
        // always has content.
        var spacing = new SpacingBetweenLines();

        // A line value from options is written even without a rule; the rule is added only when
        // options name one.
        if (options?.LineSpacingTwips is { } line) {
            spacing.Line = line.ToString();
            if (options.LineSpacingRule != null) {
                spacing.LineRule = ToLineSpacingRule(options.LineSpacingRule);
            }
        } else if (block.LineHeight is { } lineHeight) {
            // A model line height is always written as an exact height: 20 px gives 300 twips. A
            // height that rounds to 0 twips or below leaves Line unset.
            var lineTwips = PixelsToTwips(lineHeight);
            if (lineTwips > 0) {
                spacing.Line = lineTwips.ToString();
                spacing.LineRule = LineSpacingRuleValues.Exact;
            }
        }

        if (options?.SpacingBeforeTwips is { } before) {
            spacing.Before = before.ToString();
        } else {
            var beforeTwips = PixelsToTwips(block.Margin?.Top ?? 0);
            spacing.Before = beforeTwips.ToString();
        }

        if (options?.SpacingAfterTwips is { } after) {
            spacing.After = after.ToString();
        } else {
            var afterTwips = PixelsToTwips(block.Margin?.Bottom ?? 0);
            spacing.After = afterTwips.ToString();
        }

        properties.SpacingBetweenLines = spacing;

        // Indentation is considered when any horizontal source exists: a text indent, a margin,
        // converted padding or any indent in options. The element is attached only if a value was
        // set.
        if (block.TextIndent is not null || block.Margin is not null || convertPadding || options?.FirstLineIndentTwips is not null || options?.HangingIndentTwips is not null || options?.LeftIndentTwips is not null || options?.RightIndentTwips is not null) {
            var indentation = new Indentation();
            var hasIndentation = false;

            if (options?.LeftIndentTwips is { } leftIndent) {
                indentation.Left = leftIndent.ToString();
                hasIndentation = true;
            } else {
                // Left indent in twips is the margin plus the left border width (only when padding
                // is converted), plus the left border space at 20 twips per point when that side
                // has no visible border. For example margin 10 px, padding 8 px, no border: 150 +
                // 6 × 20 = 270 twips. AdjustMarginForBorderSpacing removes the same 120 twips on
                // read.
                var leftBorderWidth = convertPadding ? block.BorderThickness?.Left ?? 0 : 0;
                var leftTwips = PixelsToTwips((block.Margin?.Left ?? 0) + leftBorderWidth);
                // On a side with a visible border the space belongs to the border itself, so it is
                // not added to the indent as well.
                if (leftSpace > 0 && !(hasBorder && (block.BorderThickness?.Left ?? 0) > 0)) {
                    leftTwips += (int)leftSpace * 20;
                }

                if (leftTwips > 0) {
                    indentation.Left = leftTwips.ToString();
                    hasIndentation = true;
                }
            }

            if (options?.RightIndentTwips is { } rightIndent) {
                indentation.Right = rightIndent.ToString();
                hasIndentation = true;
            } else {
                // The right side follows the same rule as the left; a sum of 0 or below is not
                // written.
                var rightBorderWidth = convertPadding ? block.BorderThickness?.Right ?? 0 : 0;
                var rightTwips = PixelsToTwips((block.Margin?.Right ?? 0) + rightBorderWidth);
                if (rightSpace > 0 && !(hasBorder && (block.BorderThickness?.Right ?? 0) > 0)) {
                    rightTwips += (int)rightSpace * 20;
                }

                if (rightTwips > 0) {
                    indentation.Right = rightTwips.ToString();
                    hasIndentation = true;
                }
            }

            // A hanging indent from options wins over a first-line indent from options, and both
            // win over the model text indent.
            if (options?.HangingIndentTwips is { } hanging) {
                indentation.Hanging = hanging.ToString();
                hasIndentation = true;
            } else if (options?.FirstLineIndentTwips is { } firstLine) {
                indentation.FirstLine = firstLine.ToString();
                hasIndentation = true;
            } else if (block.TextIndent is { } textIndent) {
                // A negative text indent is written as a hanging indent of the same size: -12 px
                // gives Hanging 180. An indent that rounds to 0 still marks the element as set, so
                // an Indentation with no values can be attached.
                var indentTwips = PixelsToTwips(textIndent);
                if (indentTwips < 0) {
                    indentation.Hanging = (-indentTwips).ToString();
                } else if (indentTwips > 0) {
                    indentation.FirstLine = indentTwips.ToString();
                }

                hasIndentation = true;
            }

            if (hasIndentation) {
                properties.Indentation = indentation;
            }
        }

        // Only positive spacing counts; a zero space from options creates no border side by
        // itself.
        var hasSpacing = topSpace > 0 || leftSpace > 0 || rightSpace > 0 || bottomSpace > 0;

        // Borders are considered when there is a visible border, any spacing, or spacing values in
        // options even if all are 0; in that last case no side is created and the element is not
        // attached.
        if (hasBorder || hasStyleSpacing || hasSpacing) {
            var borders = new ParagraphBorders();
            var borderWidths = block.BorderThickness ?? default;
            // One color serves all four sides; with no brush the sides get "auto".
            var borderColor = block.BorderBrushArgb is { } borderArgb ? ArgbToHexRgb(borderArgb) : "auto";

            if (borderWidths.Top > 0 || topSpace > 0) {
                // A side with space but no width becomes a None border carrying only the spacing,
                // which is how unbordered padding reaches the document.
                borders.TopBorder = CreateBorder<TopBorder>(borderWidths.Top, borderColor, topSpace);
            }

            if (borderWidths.Left > 0 || leftSpace > 0) {
                borders.LeftBorder = CreateBorder<LeftBorder>(borderWidths.Left, borderColor, leftSpace);
            }

            if (borderWidths.Bottom > 0 || bottomSpace > 0) {
                borders.BottomBorder = CreateBorder<BottomBorder>(borderWidths.Bottom, borderColor, bottomSpace);
            }

            if (borderWidths.Right > 0 || rightSpace > 0) {
                borders.RightBorder = CreateBorder<RightBorder>(borderWidths.Right, borderColor, rightSpace);
            }

            if (borders.HasChildren) {
                properties.ParagraphBorders = borders;
            }
        }

        // The element background becomes paragraph shading with a clear pattern.
        if (element.BackgroundArgb is { } background) {
            properties.Shading = new Shading {
                Val = ShadingPatternValues.Clear,
                Fill = ArgbToHexRgb(background)
            };
        }

        // Tabs are written only when the model has tab positions; options tab stops then replace
        // those positions entirely, keeping their alignment, twip position and leader, while
        // options tab stops on their own write nothing.
        if (block.TabStopPositions is not null && block.TabStopPositions.Length > 0) {
            var tabs = new Tabs();
            if (options?.TabStops is not null) {
                foreach (var tabStop in options.TabStops) {
                    var tab = new TabStop {
                        Val = ToTabStopValue(tabStop.Alignment),
                        Position = tabStop.PositionTwips
                    };

                    if (tabStop.Leader != null) {
                        tab.Leader = ToTabStopLeader(tabStop.Leader);
                    }

                    tabs.Append(tab);
                }
            } else {
                // Without options each model position becomes a left tab, 48 px giving 720 twips.
                foreach (var position in block.TabStopPositions) {
                    tabs.Append(new TabStop {
                        Val = TabStopValues.Left,
                        Position = PixelsToTwips(position)
                    });
                }
            }

            properties.Tabs = tabs;
        }

        // These on/off elements are written only when the option is true; false or null writes
        // nothing.
        if (options?.KeepNext == true) {
            properties.KeepNext = new KeepNext();
        }

        if (options?.KeepLines == true) {
            properties.KeepLines = new KeepLines();
        }

        if (options?.PageBreakBefore == true) {
            properties.PageBreakBefore = new PageBreakBefore();
        }

        // Widow control is the reverse: only an explicit false writes an element, with Val false;
        // true or null writes nothing.
        if (options?.WidowControl == false) {
            properties.WidowControl = new WidowControl {
                Val = false
            };
        }

        if (options?.ContextualSpacing == true) {
            properties.ContextualSpacing = new ContextualSpacing();
        }

        AddParagraphPaddingAttribute(properties, block, serializerOptions);

        return properties;
    }

    /// <summary>
    /// Reads paragraph properties back into block formatting, an element background and options.
    /// Raw twip and rule values go into options so ToParagraphProperties can write them unchanged,
    /// while the block gets pixel values. Options are null when none of those values are present,
    /// and null properties give the default block.
    /// </summary>
    internal static (BlockFormatting, TextElementFormatting, DocxParagraphOptions) FromParagraphProperties(ParagraphProperties properties) {
        if (properties is null) {
            return (BlockFormatting.Default, default, null);
        }

        var alignment = (TextAlignment?)null;
        if (properties.Justification?.Val is not null) {
            alignment = FromJustification(properties.Justification.Val.Value);
        }

        var flowDirection = (FlowDirection?)null;
        if (properties.BiDi != null) {
            // A BiDi element without Val means on, as with the other on/off elements below; Val
            // false gives an explicit LeftToRight rather than null.
            flowDirection = properties.BiDi.Val is null || properties.BiDi.Val.Value ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        var lineHeight = (double?)null;
        var lineSpacing = (int?)null;
        var lineRule = (string)null;
        var spacingBefore = (int?)null;
        var spacingAfter = (int?)null;

        if (properties.SpacingBetweenLines is { } spacing) {
            if (spacing.Line is not null && int.TryParse(spacing.Line, out var line)) {
                lineSpacing = line;
                lineRule = spacing.LineRule?.InnerText;
                // A pixel line height exists only for exact and at-least rules; auto spacing keeps
                // its raw value in options but leaves the block's LineHeight null. The rule's
                // attribute text goes into options as a string.
                lineHeight = LineSpacingToPixels(line, spacing.LineRule?.Value);
            }

            if (spacing.Before is not null && int.TryParse(spacing.Before, out var before)) {
                spacingBefore = before;
            }

            if (spacing.After is not null && int.TryParse(spacing.After, out var after)) {
                spacingAfter = after;
            }
        }

        var textIndent = (double?)null;
        var firstLineIndent = (int?)null;
        var hangingIndent = (int?)null;
        var leftIndent = (int?)null;
        var rightIndent = (int?)null;

        if (properties.Indentation is { } indentation) {
            if (indentation.Left is not null && int.TryParse(indentation.Left, out var left)) {
                leftIndent = left;
            }

            if (indentation.Right is not null && int.TryParse(indentation.Right, out var right)) {
                rightIndent = right;
            }

            if (indentation.FirstLine is not null && int.TryParse(indentation.FirstLine, out var firstLine)) {
                firstLineIndent = firstLine;
                textIndent = TwipsToPixels(firstLine);
            }

            // Hanging is read after first line, so when both are present the text indent is the
            // negative hanging value; options keep both.
            if (indentation.Hanging is not null && int.TryParse(indentation.Hanging, out var hanging)) {
                hangingIndent = hanging;
                textIndent = -TwipsToPixels(hanging);
            }
        }

        var margin = (Thickness?)null;
        // Spacing before and after become top and bottom margin, left and right indents become
        // side margin, and a margin of all zeros stays null.
        var marginTop = spacingBefore.HasValue ? TwipsToPixels(spacingBefore.Value) : 0;
        var marginBottom = spacingAfter.HasValue ? TwipsToPixels(spacingAfter.Value) : 0;
        var marginLeft = leftIndent.HasValue ? TwipsToPixels(leftIndent.Value) : 0;
        var marginRight = rightIndent.HasValue ? TwipsToPixels(rightIndent.Value) : 0;
        if (marginTop != 0.0 || marginBottom != 0.0 || marginLeft != 0.0 || marginRight != 0.0) {
            margin = new Thickness(marginLeft, marginTop, marginRight, marginBottom);
        }

        var borderThickness = (Thickness?)null;
        var borderColor = (uint?)null;
        var padding = (Thickness?)null;
        var topSpace = (uint?)null;
        var leftSpace = (uint?)null;
        var rightSpace = (uint?)null;
        var bottomSpace = (uint?)null;

        if (properties.ParagraphBorders is { } borders) {
            // Border sizes in eighths of a point become pixels, so size 6 gives 1 px; a None
            // border written with size 0 gives width 0.
            var topWidth = GetBorderWidth(borders.TopBorder);
            var leftWidth = GetBorderWidth(borders.LeftBorder);
            var bottomWidth = GetBorderWidth(borders.BottomBorder);
            var rightWidth = GetBorderWidth(borders.RightBorder);

            if (topWidth > 0 || leftWidth > 0 || bottomWidth > 0 || rightWidth > 0) {
                borderThickness = new Thickness(leftWidth, topWidth, rightWidth, bottomWidth);
            }

            // Takes the first side with a parseable color in top, left, bottom, right order;
            // "auto" and absent colors are skipped.
            borderColor = GetBorderColor(borders.TopBorder) ?? GetBorderColor(borders.LeftBorder) ?? GetBorderColor(borders.BottomBorder) ?? GetBorderColor(borders.RightBorder);

            topSpace = GetBorderSpace(borders.TopBorder);
            leftSpace = GetBorderSpace(borders.LeftBorder);
            rightSpace = GetBorderSpace(borders.RightBorder);
            bottomSpace = GetBorderSpace(borders.BottomBorder);

            // Border space in points becomes pixel padding rounded to whole pixels: 6 pt gives 8
            // px, and 4 pt gives 5.333, rounded to 5.
            var paddingTop = topSpace is not null ? Math.Round(topSpace.Value * 96 / 72.0) : 0.0;
            var paddingLeft = leftSpace is not null ? Math.Round(leftSpace.Value * 96 / 72.0) : 0.0;
            var paddingRight = rightSpace is not null ? Math.Round(rightSpace.Value * 96 / 72.0) : 0.0;
            var paddingBottom = bottomSpace is not null ? Math.Round(bottomSpace.Value * 96 / 72.0) : 0.0;

            if (paddingTop > 0 || paddingLeft > 0 || paddingRight > 0 || paddingBottom > 0) {
                padding = new Thickness(paddingLeft, paddingTop, paddingRight, paddingBottom);
            }
        }

        // Removes the border space that ToParagraphProperties added to the left and right indents
        // on sides without a visible border, so the margin matches the model margin that was
        // written.
        AdjustMarginForBorderSpacing(ref margin, padding, borderThickness, leftSpace, rightSpace, leftIndent, rightIndent);

        var storedPadding = ReadParagraphPaddingAttribute(properties);
        // A stored padding attribute replaces the spacing-derived padding as a whole, since it
        // holds all four sides in twips instead of rounded points.
        if (storedPadding is { } paddingOverride) {
            padding = paddingOverride;
        }

        var background = (uint?)null;

        if (properties.Shading?.Fill is not null) {
            background = ParseHexColor(properties.Shading.Fill.Value);
        }

        var tabStopPositions = (double[])null;
        var tabStops = (DocxTabStop[])null;

        if (properties.Tabs is not null) {
            var positions = new List<double>();
            var stops = new List<DocxTabStop>();
            foreach (var tab in properties.Tabs.Elements<TabStop>()) {
                // Clear tabs are skipped, so positions and stops stay in the same order and count.
                // A tab without a position reads as 0.
                if (tab.Val?.Value != TabStopValues.Clear) {
                    positions.Add(TwipsToPixels(tab.Position?.Value ?? 0));

                    stops.Add(new DocxTabStop {
                        PositionTwips = tab.Position?.Value ?? 0,
                        Alignment = tab.Val?.InnerText,
                        Leader = tab.Leader?.InnerText
                    });
                }
            }

            if (positions.Count > 0) {
                tabStopPositions = positions.ToArray();
                tabStops = stops.ToArray();
            }
        }

        var styleId = properties.ParagraphStyleId?.Val?.Value;
        // Each on/off element without Val counts as true; an absent element gives null so the flag
        // stays unset.
        var keepNext = properties.KeepNext is null ? null : (bool?)(properties.KeepNext.Val is null || properties.KeepNext.Val.Value);
        var keepLines = properties.KeepLines is null ? null : (bool?)(properties.KeepLines.Val is null || properties.KeepLines.Val.Value);
        var pageBreakBefore = properties.PageBreakBefore is null ? null : (bool?)(properties.PageBreakBefore.Val is null || properties.PageBreakBefore.Val.Value);
        var widowControl = properties.WidowControl is null ? null : (bool?)(properties.WidowControl.Val is null || properties.WidowControl.Val.Value);
        var contextualSpacing = properties.ContextualSpacing is null ? null : (bool?)(properties.ContextualSpacing.Val is null || properties.ContextualSpacing.Val.Value);

        var numberingId = (int?)null;
        var numberingLevel = (int?)null;
        if (properties.NumberingProperties is not null) {
            if (properties.NumberingProperties.NumberingId?.Val is not null) {
                numberingId = properties.NumberingProperties.NumberingId.Val.Value;
            }

            if (properties.NumberingProperties.NumberingLevelReference?.Val is not null) {
                numberingLevel = properties.NumberingProperties.NumberingLevelReference.Val.Value;
            }
        }

        var block = new BlockFormatting {
            TextAlignment = alignment,
            FlowDirection = flowDirection,
            LineHeight = lineHeight,
            TextIndent = textIndent,
            Margin = margin,
            Padding = padding,
            BorderThickness = borderThickness,
            BorderBrushArgb = borderColor,
            TabStopPositions = tabStopPositions
        };

        var element = background.HasValue ? new TextElementFormatting {
            BackgroundArgb = background
        } : default;

        // Options are built only when at least one docx-specific value was read; border spaces of
        // 0 were already turned into null by GetBorderSpace.
        var options = (styleId != null || numberingId.HasValue || numberingLevel.HasValue || lineSpacing.HasValue || lineRule != null || spacingBefore.HasValue || spacingAfter.HasValue || firstLineIndent.HasValue || hangingIndent.HasValue || leftIndent.HasValue || rightIndent.HasValue || keepNext.HasValue || keepLines.HasValue || pageBreakBefore.HasValue || widowControl.HasValue || contextualSpacing.HasValue || tabStops is not null || topSpace.HasValue || leftSpace.HasValue || rightSpace.HasValue || bottomSpace.HasValue) ? new DocxParagraphOptions {
            StyleId = styleId,
            NumberingId = numberingId,
            NumberingLevel = numberingLevel,
            LineSpacingTwips = lineSpacing,
            LineSpacingRule = lineRule,
            SpacingBeforeTwips = spacingBefore,
            SpacingAfterTwips = spacingAfter,
            FirstLineIndentTwips = firstLineIndent,
            HangingIndentTwips = hangingIndent,
            LeftIndentTwips = leftIndent,
            RightIndentTwips = rightIndent,
            KeepNext = keepNext,
            KeepLines = keepLines,
            PageBreakBefore = pageBreakBefore,
            WidowControl = widowControl,
            ContextualSpacing = contextualSpacing,
            TabStops = tabStops,
            TopBorderSpace = topSpace,
            LeftBorderSpace = leftSpace,
            RightBorderSpace = rightSpace,
            BottomBorderSpace = bottomSpace
        } : null;

        return (block, element, options);
    }

    /// <summary>
    /// Changes a side only when that side has border space, no visible border and an explicit
    /// indent, clamping at 0: indent 270 twips with space 6 pt gives (270 − 120) / 15 = 10 px. Top
    /// and bottom are kept, and a margin left with all zeros becomes null.
    /// </summary>
    private static void AdjustMarginForBorderSpacing(ref Thickness? margin, Thickness? padding, Thickness? borderThickness, uint? leftSpace, uint? rightSpace, int? leftIndent, int? rightIndent) {
        if (padding is null) {
            return;
        }

        var adjustLeft = (leftSpace ?? 0) > 0 && (borderThickness?.Left ?? 0.0) <= 0 && leftIndent is not null;
        var adjustRight = (rightSpace ?? 0) > 0 && (borderThickness?.Right ?? 0.0) <= 0 && rightIndent is not null;

        if (!adjustLeft && !adjustRight) {
            return;
        }

        var left = margin?.Left ?? 0.0;
        var right = margin?.Right ?? 0.0;
        var top = margin?.Top ?? 0.0;
        var bottom = margin?.Bottom ?? 0.0;

        if (adjustLeft) {
            left = Math.Max(0, TwipsToPixels(leftIndent.Value - ((int)leftSpace.Value * 20)));
        }

        if (adjustRight) {
            right = Math.Max(0, TwipsToPixels(rightIndent.Value - ((int)rightSpace.Value * 20)));
        }

        if (left > 0 || right > 0 || top > 0 || bottom > 0) {
            margin = new Thickness(left, top, right, bottom);
        } else {
            margin = null;
        }
    }

    /// <summary>
    /// True when options hold a border space for any side, even a space of 0.
    /// </summary>
    private static bool HasBorderSpacing(DocxParagraphOptions options) => options is not null && (options.TopBorderSpace is not null || options.LeftBorderSpace is not null || options.RightBorderSpace is not null || options.BottomBorderSpace is not null);

    private static void AddParagraphPaddingAttribute(ParagraphProperties properties, BlockFormatting block, DocumentSerializerOptions serializerOptions) {
        // Both PreserveParagraphPadding and EmitAcademicDocumentMetadata must be explicitly true. A
        // null options object emits nothing.
        if (serializerOptions?.PreserveParagraphPadding != true) {
            return;
        }

        if (serializerOptions?.EmitAcademicDocumentMetadata != true) {
            return;
        }

        if (block.Padding is not { } padding) {
            return;
        }

        var borderThickness = block.BorderThickness ?? default;

        // Skips writing when every side either has no padding or has a visible border, because
        // ToParagraphProperties already turns padding on bordered sides into border space when
        // padding is preserved.
        if ((padding.Top <= 0 || borderThickness.Top > 0) && (padding.Left <= 0 || borderThickness.Left > 0) && (padding.Right <= 0 || borderThickness.Right > 0) && (padding.Bottom <= 0 || borderThickness.Bottom > 0)) {
            return;
        }

        // All four sides are written, bordered ones included, as left,top,right,bottom twips:
        // padding of 8, 4, 8, 4 px gives "120,60,120,60".
        var value = $"{PixelsToTwips(padding.Left)},{PixelsToTwips(padding.Top)},{PixelsToTwips(padding.Right)},{PixelsToTwips(padding.Bottom)}";
        properties.SetAttribute(new OpenXmlAttribute(ExtensionPrefix, ParagraphPaddingAttribute, ExtensionNamespace, value));
    }

    /// <summary>
    /// Returns null for an absent, blank or malformed value (not exactly four integers) and for a
    /// value with no positive side.
    /// </summary>
    private static Thickness? ReadParagraphPaddingAttribute(ParagraphProperties properties) {
        var value = (string)null;
        // Only the first attribute with this name and namespace is read.
        foreach (var attribute in properties.ExtendedAttributes) {
            if (attribute.LocalName == ParagraphPaddingAttribute && attribute.NamespaceUri == ExtensionNamespace) {
                value = attribute.Value;
                break;
            }
        }

        if (string.IsNullOrWhiteSpace(value)) {
            return null;
        }

        var parts = value.Split(',', StringSplitOptions.TrimEntries);
        if (parts.Length != 4) {
            return null;
        }

        if (!int.TryParse(parts[0], out var left) || !int.TryParse(parts[1], out var top) || !int.TryParse(parts[2], out var right) || !int.TryParse(parts[3], out var bottom)) {
            return null;
        }

        if (left <= 0 && top <= 0 && right <= 0 && bottom <= 0) {
            return null;
        }

        // Negative sides become 0 instead of negative padding; positive ones convert back, 120
        // twips giving 8 px.
        return new Thickness(left > 0 ? TwipsToPixels(left) : 0, top > 0 ? TwipsToPixels(top) : 0, right > 0 ? TwipsToPixels(right) : 0, bottom > 0 ? TwipsToPixels(bottom) : 0);
    }

    /// <summary>
    /// Writes whenever any padding side is positive, regardless of borders, in the same four-value
    /// twip format as the paragraph attribute.
    /// </summary>
    internal static void AddListPaddingAttribute(ParagraphProperties properties, BlockFormatting block, DocumentSerializerOptions serializerOptions) {
        // Unlike the paragraph attribute, this one is emitted when the serializer options are
        // null. Only an explicit false for EmitAcademicDocumentMetadata suppresses it.
        if (!(serializerOptions?.EmitAcademicDocumentMetadata ?? true)) {
            return;
        }

        if (block.Padding is not { } padding) {
            return;
        }

        if (padding.Left <= 0 && padding.Top <= 0 && padding.Right <= 0 && padding.Bottom <= 0) {
            return;
        }

        var value = $"{PixelsToTwips(padding.Left)},{PixelsToTwips(padding.Top)},{PixelsToTwips(padding.Right)},{PixelsToTwips(padding.Bottom)}";
        properties.SetAttribute(new OpenXmlAttribute(ExtensionPrefix, ListPaddingAttribute, ExtensionNamespace, value));
    }

    /// <summary>
    /// Parsed exactly as ReadParagraphPaddingAttribute: first matching attribute, four integers,
    /// null when none is positive, negative sides clamped to 0.
    /// </summary>
    internal static Thickness? ReadListPaddingAttribute(ParagraphProperties properties) {
        var value = (string)null;
        foreach (var attribute in properties.ExtendedAttributes) {
            if (attribute.LocalName == ListPaddingAttribute && attribute.NamespaceUri == ExtensionNamespace) {
                value = attribute.Value;
                break;
            }
        }

        if (string.IsNullOrWhiteSpace(value)) {
            return null;
        }

        var parts = value.Split(',', StringSplitOptions.TrimEntries);
        if (parts.Length != 4) {
            return null;
        }

        if (!int.TryParse(parts[0], out var left) || !int.TryParse(parts[1], out var top) || !int.TryParse(parts[2], out var right) || !int.TryParse(parts[3], out var bottom)) {
            return null;
        }

        if (left <= 0 && top <= 0 && right <= 0 && bottom <= 0) {
            return null;
        }

        return new Thickness(left > 0 ? TwipsToPixels(left) : 0, top > 0 ? TwipsToPixels(top) : 0, right > 0 ? TwipsToPixels(right) : 0, bottom > 0 ? TwipsToPixels(bottom) : 0);
    }

    /// <summary>
    /// With no width the border is None with size 0 but keeps its space, so it carries spacing
    /// without drawing a line; ToParagraphProperties relies on this for unbordered padding.
    /// </summary>
    private static TBorder CreateBorder<TBorder>(double width, string color, uint space = 0) where TBorder : BorderType, new() {
        if (width <= 0) {
            return new TBorder {
                Val = BorderValues.None,
                Size = 0U,
                Space = space
            };
        }

        // Size is in eighths of a point: 1 px is 0.75 pt, giving 6, and 2 px gives 12. Any
        // positive width gets at least size 1, so a very thin border is not written as size 0.
        var size = (uint)Math.Max(1.0, Math.Round(width * 72 / 96 * 8));

        return new TBorder {
            Val = BorderValues.Single,
            Size = size,
            Space = space,
            Color = color
        };
    }

    /// <summary>
    /// Inverse of the size calculation in CreateBorder: size 6 gives 0.75 pt, which is 1 px. An
    /// absent border or size reads as 0, and the border kind is not checked.
    /// </summary>
    private static double GetBorderWidth(BorderType border) => border?.Size is null ? 0 : (border.Size.Value / 8.0) * 96 / 72;

    /// <summary>
    /// A space of 0 is treated as absent, so it never creates padding or options entries.
    /// </summary>
    private static uint? GetBorderSpace(BorderType border) => border?.Space is null || border.Space.Value == 0 ? null : border.Space.Value;

    /// <summary>
    /// Goes through ParseHexColor, so "auto" reads as null.
    /// </summary>
    private static uint? GetBorderColor(BorderType border) => border?.Color is null ? null : ParseHexColor(border.Color.Value);

    /// <summary>
    /// Matching ignores case and any unlisted kind becomes Single; style must not be null, which
    /// ToRunProperties ensures by defaulting to "single".
    /// </summary>
    private static UnderlineValues ToUnderlineValue(string style) => style.ToLowerInvariant() switch {
        "single" => UnderlineValues.Single,
        "double" => UnderlineValues.Double,
        "dotted" => UnderlineValues.Dotted,
        "dash" => UnderlineValues.Dash,
        "wave" => UnderlineValues.Wave,
        "thick" => UnderlineValues.Thick,
        "words" => UnderlineValues.Words,
        _ => UnderlineValues.Single
    };

    /// <summary>
    /// Matching ignores case; unknown names map to Text1.
    /// </summary>
    private static ThemeColorValues ToThemeColor(string themeColor) => themeColor.ToLowerInvariant() switch {
        "dark1" => ThemeColorValues.Dark1,
        "dark2" => ThemeColorValues.Dark2,
        "light1" => ThemeColorValues.Light1,
        "light2" => ThemeColorValues.Light2,
        "accent1" => ThemeColorValues.Accent1,
        "accent2" => ThemeColorValues.Accent2,
        "accent3" => ThemeColorValues.Accent3,
        "accent4" => ThemeColorValues.Accent4,
        "accent5" => ThemeColorValues.Accent5,
        "accent6" => ThemeColorValues.Accent6,
        "hyperlink" => ThemeColorValues.Hyperlink,
        "followedhyperlink" => ThemeColorValues.FollowedHyperlink,
        _ => ThemeColorValues.Text1
    };

    /// <summary>
    /// Unknown rules and "auto" both map to Auto, so an unrecognised rule still writes an auto
    /// rule.
    /// </summary>
    private static LineSpacingRuleValues ToLineSpacingRule(string rule) => rule.ToLowerInvariant() switch {
        "exact" => LineSpacingRuleValues.Exact,
        "atleast" => LineSpacingRuleValues.AtLeast,
        "auto" => LineSpacingRuleValues.Auto,
        _ => LineSpacingRuleValues.Auto
    };

    /// <summary>
    /// The null-conditional call lets a null alignment fall through to the default Left tab.
    /// </summary>
    private static TabStopValues ToTabStopValue(string alignment) => alignment?.ToLowerInvariant() switch {
        "center" => TabStopValues.Center,
        "right" => TabStopValues.Right,
        "decimal" => TabStopValues.Decimal,
        "bar" => TabStopValues.Bar,
        _ => TabStopValues.Left
    };

    /// <summary>
    /// Unknown leaders become None, which writes an explicit no-leader value.
    /// </summary>
    private static TabStopLeaderCharValues ToTabStopLeader(string leader) => leader.ToLowerInvariant() switch {
        "dot" => TabStopLeaderCharValues.Dot,
        "hyphen" => TabStopLeaderCharValues.Hyphen,
        "underscore" => TabStopLeaderCharValues.Underscore,
        "heavy" => TabStopLeaderCharValues.Heavy,
        "middledot" => TabStopLeaderCharValues.MiddleDot,
        _ => TabStopLeaderCharValues.None
    };

    /// <summary>
    /// Percentages for the character scale element; unlisted values give 100.
    /// </summary>
    private static int ToCharacterScale(FontStretch stretch) => stretch switch {
        FontStretch.UltraCondensed => 50,
        FontStretch.ExtraCondensed => 62,
        FontStretch.Condensed => 75,
        FontStretch.SemiCondensed => 87,
        FontStretch.Normal => 100,
        FontStretch.SemiExpanded => 112,
        FontStretch.Expanded => 125,
        FontStretch.ExtraExpanded => 150,
        FontStretch.UltraExpanded => 200,
        _ => 100
    };

    /// <summary>
    /// Maps any percentage to the stretch of the first threshold at or above it: 90 reads as
    /// Normal, 80 as SemiCondensed, and anything over 150 as UltraExpanded. Each value
    /// ToCharacterScale produces reads back to the stretch it came from.
    /// </summary>
    private static FontStretch FromCharacterScale(int scale) => scale switch {
        <= 50 => FontStretch.UltraCondensed,
        <= 62 => FontStretch.ExtraCondensed,
        <= 75 => FontStretch.Condensed,
        <= 87 => FontStretch.SemiCondensed,
        <= 100 => FontStretch.Normal,
        <= 112 => FontStretch.SemiExpanded,
        <= 125 => FontStretch.Expanded,
        <= 150 => FontStretch.ExtraExpanded,
        _ => FontStretch.UltraExpanded
    };

    /// <summary>
    /// Turns resolved style values into model formatting. Font size is in half-points, so 24 gives
    /// 16 px, and the color string goes through ParseHexColor.
    /// </summary>
    internal static (InlineFormatting, TextElementFormatting) ToInlineFormatting(StylePropertyResolver.RunSource source) {
        // Underline and strike that are false or null give null decorations, see
        // ToTextDecorations.
        var inline = new InlineFormatting {
            TextDecorations = ToTextDecorations(source.Underline, source.Strike)
        };

        // Bold and italic are three-state: true sets Bold or Italic, false sets Normal explicitly,
        // and null leaves the field null so a fallback can still supply it in
        // MergeTextElementFormatting.
        var element = new TextElementFormatting {
            FontSize = source.FontSize is not null ? HalfPointsToPixels(source.FontSize.Value) : null,
            FontFamily = source.FontFamily,
            FontWeight = source.Bold.GetValueOrDefault() ? FontWeight.Bold : source.Bold == false ? FontWeight.Normal : null,
            FontStyle = source.Italic.GetValueOrDefault() ? FontStyle.Italic : source.Italic == false ? FontStyle.Normal : null,
            ForegroundArgb = source.Color != null ? ParseHexColor(source.Color) : null,
            BackgroundArgb = source.BackgroundArgb
        };

        return (inline, element);
    }

    /// <summary>
    /// Decorations and baseline take primary when set; superscript and subscript are OR-ed, so a
    /// primary cannot turn off a fallback flag, and both can end up set.
    /// </summary>
    internal static InlineFormatting MergeInlineFormatting(InlineFormatting primary, InlineFormatting fallback) => new() {
        TextDecorations = primary.TextDecorations ?? fallback.TextDecorations,
        BaselineAlignment = primary.BaselineAlignment ?? fallback.BaselineAlignment,
        IsSuperscript = primary.IsSuperscript || fallback.IsSuperscript,
        IsSubscript = primary.IsSubscript || fallback.IsSubscript
    };

    /// <summary>
    /// Each listed field takes primary's value when not null and fallback's otherwise; fields not
    /// listed keep primary's value.
    /// </summary>
    internal static TextElementFormatting MergeTextElementFormatting(TextElementFormatting primary, TextElementFormatting fallback) {
        var merged = primary;

        merged.FontWeight = primary.FontWeight ?? fallback.FontWeight;
        merged.FontStyle = primary.FontStyle ?? fallback.FontStyle;
        merged.FontStretch = primary.FontStretch ?? fallback.FontStretch;
        merged.FontSize = primary.FontSize ?? fallback.FontSize;
        merged.FontFamily = primary.FontFamily ?? fallback.FontFamily;
        merged.ForegroundArgb = primary.ForegroundArgb ?? fallback.ForegroundArgb;
        merged.BackgroundArgb = primary.BackgroundArgb ?? fallback.BackgroundArgb;
        merged.LetterSpacing = primary.LetterSpacing ?? fallback.LetterSpacing;

        return merged;
    }

    /// <summary>
    /// Works like FromParagraphProperties but from string and twip style values; it fills only
    /// alignment, line height, text indent and margin, and copies the raw twip values into options
    /// so a later write reproduces them.
    /// </summary>
    internal static (BlockFormatting, DocxParagraphOptions) ToBlockFormatting(StylePropertyResolver.ParagraphSource source) {
        var lineHeight = (double?)null;
        if (source.LineSpacing.HasValue) {
            lineHeight = LineSpacingToPixels(source.LineSpacing.Value, ParseLineSpacingRule(source.LineSpacingRule));
        }

        var textIndent = (double?)null;
        // First-line indent wins over hanging here, the opposite of FromParagraphProperties, where
        // hanging is read last and wins.
        if (source.FirstLineIndent.HasValue) {
            textIndent = TwipsToPixels(source.FirstLineIndent.Value);
        } else if (source.HangingIndent.HasValue) {
            textIndent = -TwipsToPixels(source.HangingIndent.Value);
        }

        var margin = (Thickness?)null;
        var marginTop = source.SpacingBefore.HasValue ? TwipsToPixels(source.SpacingBefore.Value) : 0;
        var marginBottom = source.SpacingAfter.HasValue ? TwipsToPixels(source.SpacingAfter.Value) : 0;
        var marginLeft = source.LeftIndent.HasValue ? TwipsToPixels(source.LeftIndent.Value) : 0;
        var marginRight = source.RightIndent.HasValue ? TwipsToPixels(source.RightIndent.Value) : 0;
        if (marginTop != 0.0 || marginBottom != 0.0 || marginLeft != 0.0 || marginRight != 0.0) {
            margin = new Thickness(marginLeft, marginTop, marginRight, marginBottom);
        }

        var alignment = (TextAlignment?)null;
        if (source.Justification is not null) {
            // Unknown justification strings give null, unlike FromJustification, which falls back
            // to Left.
            alignment = ParseTextAlignment(source.Justification);
        }

        var block = new BlockFormatting {
            TextAlignment = alignment,
            LineHeight = lineHeight,
            TextIndent = textIndent,
            Margin = margin
        };

        // Options are created only when a spacing or indent value is present; style id, alignment
        // and numbering are not carried here.
        var options = (source.SpacingBefore is not null || source.SpacingAfter is not null || source.LineSpacing is not null || source.LineSpacingRule is not null || source.LeftIndent is not null || source.RightIndent is not null || source.FirstLineIndent is not null || source.HangingIndent is not null) ? new DocxParagraphOptions {
            SpacingBeforeTwips = source.SpacingBefore,
            SpacingAfterTwips = source.SpacingAfter,
            LineSpacingTwips = source.LineSpacing,
            LineSpacingRule = source.LineSpacingRule,
            LeftIndentTwips = source.LeftIndent,
            RightIndentTwips = source.RightIndent,
            FirstLineIndentTwips = source.FirstLineIndent,
            HangingIndentTwips = source.HangingIndent
        } : null;

        return (block, options);
    }

    /// <summary>
    /// Each field takes primary's value when set and fallback's otherwise. options supply the
    /// border spaces and indents used to strip border space from the merged margin, and are ignored
    /// when neither side has padding.
    /// </summary>
    internal static BlockFormatting MergeBlockFormatting(BlockFormatting primary, BlockFormatting fallback, DocxParagraphOptions options = null) {
        var margin = primary.Margin ?? fallback.Margin;
        var padding = primary.Padding ?? fallback.Padding;
        var borderThickness = primary.BorderThickness ?? fallback.BorderThickness;

        if (padding.HasValue && options != null) {
            AdjustMarginForBorderSpacing(ref margin, padding, borderThickness, options.LeftBorderSpace, options.RightBorderSpace, options.LeftIndentTwips, options.RightIndentTwips);
        }

        return new BlockFormatting {
            TextAlignment = primary.TextAlignment ?? fallback.TextAlignment,
            LineHeight = primary.LineHeight ?? fallback.LineHeight,
            TextIndent = primary.TextIndent ?? fallback.TextIndent,
            Margin = margin,
            Padding = padding,
            BorderThickness = borderThickness,
            BorderBrushArgb = primary.BorderBrushArgb ?? fallback.BorderBrushArgb,
            FlowDirection = primary.FlowDirection ?? fallback.FlowDirection,
            TabStopPositions = primary.TabStopPositions ?? fallback.TabStopPositions
        };
    }

    /// <summary>
    /// Both null gives a new empty options object; when only one is null, the other instance itself
    /// is returned rather than a copy, so later changes to the result also change that input.
    /// </summary>
    internal static DocxParagraphOptions MergeParagraphOptions(DocxParagraphOptions primary, DocxParagraphOptions fallback) {
        if (primary == null && fallback == null) {
            return new DocxParagraphOptions();
        }

        if (primary == null) {
            return fallback;
        }

        if (fallback == null) {
            return primary;
        }

        return new DocxParagraphOptions {
            StyleId = primary.StyleId ?? fallback.StyleId,
            NumberingId = primary.NumberingId ?? fallback.NumberingId,
            NumberingLevel = primary.NumberingLevel ?? fallback.NumberingLevel,
            LineSpacingTwips = primary.LineSpacingTwips ?? fallback.LineSpacingTwips,
            LineSpacingRule = primary.LineSpacingRule ?? fallback.LineSpacingRule,
            SpacingBeforeTwips = primary.SpacingBeforeTwips ?? fallback.SpacingBeforeTwips,
            SpacingAfterTwips = primary.SpacingAfterTwips ?? fallback.SpacingAfterTwips,
            FirstLineIndentTwips = primary.FirstLineIndentTwips ?? fallback.FirstLineIndentTwips,
            HangingIndentTwips = primary.HangingIndentTwips ?? fallback.HangingIndentTwips,
            LeftIndentTwips = primary.LeftIndentTwips ?? fallback.LeftIndentTwips,
            RightIndentTwips = primary.RightIndentTwips ?? fallback.RightIndentTwips,
            KeepNext = primary.KeepNext ?? fallback.KeepNext,
            KeepLines = primary.KeepLines ?? fallback.KeepLines,
            PageBreakBefore = primary.PageBreakBefore ?? fallback.PageBreakBefore,
            WidowControl = primary.WidowControl ?? fallback.WidowControl,
            ContextualSpacing = primary.ContextualSpacing ?? fallback.ContextualSpacing,
            TabStops = primary.TabStops ?? fallback.TabStops,
            TopBorderSpace = primary.TopBorderSpace ?? fallback.TopBorderSpace,
            LeftBorderSpace = primary.LeftBorderSpace ?? fallback.LeftBorderSpace,
            RightBorderSpace = primary.RightBorderSpace ?? fallback.RightBorderSpace,
            BottomBorderSpace = primary.BottomBorderSpace ?? fallback.BottomBorderSpace
        };
    }

    /// <summary>
    /// Returns null rather than None when neither flag is true, so an explicit false does not clear
    /// a fallback's decoration in MergeInlineFormatting.
    /// </summary>
    private static TextDecorationFlags? ToTextDecorations(bool? underline, bool? strike) {
        if (underline != true && strike != true) {
            return null;
        }

        var decorations = TextDecorationFlags.None;
        if (underline == true) {
            decorations |= TextDecorationFlags.Underline;
        }

        if (strike == true) {
            decorations |= TextDecorationFlags.Strikethrough;
        }

        return decorations;
    }

    /// <summary>
    /// Matching ignores case; unrecognised or null values return null.
    /// </summary>
    private static TextAlignment? ParseTextAlignment(string value) {
        if (string.Equals(value, "Center", StringComparison.OrdinalIgnoreCase)) {
            return TextAlignment.Center;
        }

        if (string.Equals(value, "Right", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "End", StringComparison.OrdinalIgnoreCase)) {
            return TextAlignment.Right;
        }

        if (string.Equals(value, "Both", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "Distribute", StringComparison.OrdinalIgnoreCase)) {
            return TextAlignment.Justify;
        }

        if (string.Equals(value, "Left", StringComparison.OrdinalIgnoreCase) || string.Equals(value, "Start", StringComparison.OrdinalIgnoreCase)) {
            return TextAlignment.Left;
        }

        return null;
    }

    /// <summary>
    /// Exact and at-least values are twips, so 240 gives 16 px; auto values are 240ths of a line
    /// with no fixed height, and an unknown or absent rule also gives null.
    /// </summary>
    private static double? LineSpacingToPixels(int line, LineSpacingRuleValues? rule) {
        if (rule == LineSpacingRuleValues.Exact || rule == LineSpacingRuleValues.AtLeast) {
            return TwipsToPixels(line);
        }

        return null;
    }

    /// <summary>
    /// Matching ignores case; blank or unknown strings give null, which LineSpacingToPixels treats
    /// like auto.
    /// </summary>
    private static LineSpacingRuleValues? ParseLineSpacingRule(string value) {
        if (string.IsNullOrWhiteSpace(value)) {
            return null;
        }

        if (string.Equals(value, "exact", StringComparison.OrdinalIgnoreCase)) {
            return LineSpacingRuleValues.Exact;
        }

        if (string.Equals(value, "atleast", StringComparison.OrdinalIgnoreCase)) {
            return LineSpacingRuleValues.AtLeast;
        }

        if (string.Equals(value, "auto", StringComparison.OrdinalIgnoreCase)) {
            return LineSpacingRuleValues.Auto;
        }

        return null;
    }
}
