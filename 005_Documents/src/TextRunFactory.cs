/*
 * Builds TextRunProperties for a document node by walking from it toward a base node and combining
 * the formatting snapshots found on the way. A static table maps each combination of the three
 * decoration flags to one shared TextDecorationCollection. Equal flag sets therefore give the same
 * instance and can be compared by reference against the base properties. Colours are packed uint
 * values that are turned into ImmutableSolidColorBrush instances through a dictionary owned by the
 * caller and passed by ref. When nothing differs from the base, the base properties object is
 * returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Snapshot;
using Avalonia.Controls.Documents.TextModel;
using Avalonia.Controls.Documents.TextModel.Formatting;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Media.TextFormatting;

/// <summary>
/// Composes effective text run properties for <see cref="TextNode"/> nodes in a document.
/// </summary>
internal static class TextRunFactory
{
    /// <summary>
    /// The table has eight slots indexed by the flag bits, so the three flags must combine to
    /// values from 0 to 7. Slot 0 stays null, meaning no decoration. For example, Underline |
    /// Overline indexes a collection that merges both.
    /// </summary>
    private static TextDecorationCollection[] BuildTextDecorationCombinations()
    {
        var cache = new TextDecorationCollection[8];
        cache[(int)TextDecorationFlags.Underline] = TextDecorations.Underline;
        cache[(int)TextDecorationFlags.Strikethrough] = TextDecorations.Strikethrough;
        cache[(int)TextDecorationFlags.Overline] = TextDecorations.Overline;
        cache[(int)(TextDecorationFlags.Underline | TextDecorationFlags.Strikethrough)] =
            MergeDecorationCollections(TextDecorations.Underline, TextDecorations.Strikethrough);
        cache[(int)(TextDecorationFlags.Underline | TextDecorationFlags.Overline)] =
            MergeDecorationCollections(TextDecorations.Underline, TextDecorations.Overline);
        cache[(int)(TextDecorationFlags.Strikethrough | TextDecorationFlags.Overline)] =
            MergeDecorationCollections(TextDecorations.Strikethrough, TextDecorations.Overline);
        cache[(int)(TextDecorationFlags.Underline | TextDecorationFlags.Strikethrough | TextDecorationFlags.Overline)] =
            MergeDecorationCollections(
                TextDecorations.Underline,
                TextDecorations.Strikethrough,
                TextDecorations.Overline);
        return cache;
    }

    private static readonly TextDecorationCollection[] s_textDecorationCombinations = BuildTextDecorationCombinations();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static TextDecorationCollection? GetDecorationCollection(TextDecorationFlags flags)
    {
        // Flags with a value outside the table's eight slots index past the array and throw.
        return s_textDecorationCombinations[(int)(byte)flags];
    }

    /// <summary>
    /// Gets or creates a cached <see cref="ImmutableSolidColorBrush"/> for a packed color value.
    /// </summary>
    /// <param name="color">The packed color value, as read by <see cref="Color.FromUInt32"/>.</param>
    /// <param name="cache">The brush cache. If null, a new dictionary is allocated.</param>
    /// <returns>The immutable brush stored in the cache.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static ImmutableSolidColorBrush GetCachedBrush(uint color,
        ref Dictionary<uint, ImmutableSolidColorBrush>? cache)
    {
        // A single lookup: a missing key is added with a null slot, and the new brush is written
        // through the returned reference. The dictionary must not change between getting that
        // reference and assigning the brush.
        cache ??= new Dictionary<uint, ImmutableSolidColorBrush>();
        ref var brush = ref CollectionsMarshal.GetValueRefOrAddDefault(cache, color, out var brushExists);
        if (!brushExists)
            brush = new ImmutableSolidColorBrush(Color.FromUInt32(color));
        return brush!;
    }

    /// <summary>
    /// Composes effective text formatting by walking from <paramref name="node"/> up to
    /// <paramref name="baseNode"/>, collecting properties from non-null snapshots.
    /// The nearest node with a non-null value wins for each property. When nothing differs
    /// from <paramref name="baseProperties"/>, that instance is returned unchanged.
    /// </summary>
    /// <param name="node">Node with which to start the formatting calculation, typically a leaf.</param>
    /// <param name="baseNode">Node at which the walk stops.</param>
    /// <param name="baseProperties">Properties used for any values that are not set on the walked nodes.</param>
    /// <param name="cache">A cache of solid color brushes.</param>
    internal static TextRunProperties CreateRunProperties(
        TextNode node, TextNode baseNode, TextRunProperties baseProperties,
        ref Dictionary<uint, ImmutableSolidColorBrush>? cache)
    {
        // Every value starts unset. Because the loop fills them with ??=, the nearest node that
        // sets a value keeps it, and farther nodes cannot overwrite it.
        FontWeight? fontWeight = null;
        FontStyle? fontStyle = null;
        FontStretch? fontStretch = null;
        double? fontSize = null;
        string? fontFamily = null;
        uint? foreground = null;
        uint? background = null;
        TextDecorationFlags? decorations = null;
        BaselineAlignment? verticalAlignment = null;
        FontFeature[]? features = null;
        var sawSuper = false;
        var sawSub = false;

        // The walk stops after processing baseNode. If baseNode is not an ancestor, it runs to the
        // root.
        for (var current = node; current != null; current = current.Parent)
        {
            var snapshotNode = current.GetSnapshotNode();

            if (snapshotNode != null)
            {
                var tef = snapshotNode.TextElementFormatting;

                fontWeight ??= tef.FontWeight;
                fontStyle ??= tef.FontStyle;
                fontStretch ??= tef.FontStretch;
                fontSize ??= tef.FontSize;
                fontFamily ??= tef.FontFamily;
                foreground ??= tef.ForegroundArgb;
                features ??= tef.FontFeatures;

                // Background is taken only from inline snapshots. A background set on a non-inline
                // snapshot is ignored here.
                if (background is null && tef.BackgroundArgb is { } bg &&
                    snapshotNode is InlineSnapshotNode)
                {
                    background = bg;
                }

                if (snapshotNode is InlineSnapshotNode inlineSnapshot)
                {
                    var inlineFormatting = inlineSnapshot.InlineFormatting;

                    decorations ??= inlineFormatting.TextDecorations;
                    verticalAlignment ??= inlineFormatting.BaselineAlignment;

                    // These flags stay set once any inline on the path marks them, and later they
                    // override the nearest BaselineAlignment. Superscript wins when both are seen.
                    if (!sawSuper && inlineFormatting.IsSuperscript)
                        sawSuper = true;
                    if (!sawSub && inlineFormatting.IsSubscript)
                        sawSub = true;
                }
            }
            else if (current.Element is RichTextElement richTextElement)
            {
                // A node with no snapshot but with a RichTextElement returns that element's
                // properties at once. Values gathered so far and baseProperties are both
                // discarded.
                return ParagraphNode.GetTextRunProperties(richTextElement);
            }

            if (current == baseNode)
                break;
        }

        // Each typeface part counts as changed only if a node set it to a value different from the
        // base. Font families are compared by name with an ordinal comparison.
        var typefaceChanged = (fontWeight.HasValue && fontWeight.Value != baseProperties.Typeface.Weight)
            || (fontStyle.HasValue && fontStyle.Value != baseProperties.Typeface.Style)
            || (fontStretch.HasValue && fontStretch.Value != baseProperties.Typeface.Stretch)
            || (fontFamily != null &&
                !string.Equals(fontFamily, baseProperties.Typeface.FontFamily.Name, StringComparison.Ordinal));
        var fontSizeChanged = fontSize.HasValue && fontSize.Value != baseProperties.FontRenderingEmSize;

        var effectiveVa = verticalAlignment ?? baseProperties.BaselineAlignment;

        if (sawSuper)
            effectiveVa = BaselineAlignment.Superscript;
        else if (sawSub)
            effectiveVa = BaselineAlignment.Subscript;

        var baselineChanged = effectiveVa != baseProperties.BaselineAlignment;
        var isSubOrSuper = effectiveVa is BaselineAlignment.Superscript or BaselineAlignment.Subscript;
        var hasForeground = foreground.HasValue;
        var hasBackground = background.HasValue;
        // A reference comparison works because the collections come from the shared table. A base
        // collection built elsewhere with the same contents counts as changed.
        var decorationsChanged = decorations.HasValue
            && !ReferenceEquals(GetDecorationCollection(decorations.Value), baseProperties.TextDecorations);
        // Any features array counts as a change, even one equal to the base features.
        var featuresChanged = features is not null;

        // A set foreground or background always forces new properties, even when its colour
        // matches the base.
        if (!typefaceChanged && !fontSizeChanged && !baselineChanged && !hasForeground && !hasBackground &&
            !decorationsChanged && !featuresChanged && !isSubOrSuper)
        {
            return baseProperties;
        }

        var effectiveTypeface = typefaceChanged
            ? new Typeface(
                fontFamily is not null ? new FontFamily(fontFamily) : baseProperties.Typeface.FontFamily,
                fontStyle ?? baseProperties.Typeface.Style,
                fontWeight ?? baseProperties.Typeface.Weight,
                fontStretch ?? baseProperties.Typeface.Stretch)
            : baseProperties.Typeface;

        var effectiveFontSize = fontSize ?? baseProperties.FontRenderingEmSize;
        // The script scale factor is applied after the size is chosen, so it also shrinks a size
        // inherited from the base.
        if (isSubOrSuper)
            effectiveFontSize *= ParagraphNode.ScriptScaleFactor;

        var effectiveForegroundBrush = hasForeground
            ? GetCachedBrush(foreground!.Value, ref cache)
            : baseProperties.ForegroundBrush;

        var effectiveBackgroundBrush = hasBackground
            ? GetCachedBrush(background!.Value, ref cache)
            : baseProperties.BackgroundBrush;

        var effectiveDecorations = decorationsChanged
            ? GetDecorationCollection(decorations!.Value)
            : baseProperties.TextDecorations;

        FontFeatureCollection? effectiveFontFeatures = null;

        if (featuresChanged)
        {
            effectiveFontFeatures = new FontFeatureCollection(features!);
        }
        else if (baseProperties.FontFeatures is not null)
        {
            effectiveFontFeatures = baseProperties.FontFeatures;
        }

        // The culture is always passed as null, not copied from the base properties.
        return new GenericTextRunProperties(
            effectiveTypeface,
            effectiveFontSize,
            effectiveDecorations,
            effectiveForegroundBrush,
            effectiveBackgroundBrush,
            effectiveVa,
            (CultureInfo?)null,
            effectiveFontFeatures);
    }

    /// <summary>
    /// Concatenates the decorations of each source, in order, into one new collection. The static
    /// table calls this once per combination of two or three flags.
    /// </summary>
    internal static TextDecorationCollection MergeDecorationCollections(params TextDecorationCollection[] sources)
    {
        var merged = new TextDecorationCollection();

        foreach (var source in sources)
            merged.AddRange(source);

        return merged;
    }
}
