/*
 * Value types for borders, shading and list levels, plus a colour table read by one-based number.
 */
using System.Collections.Generic;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;
using Avalonia.Controls.Documents.Serialization.Rtf;
using Avalonia.Media;

/// <summary>
/// Record structs compare by value, so two specs with equal fields are equal.
/// </summary>
internal readonly record struct BorderSpec
{
    public BlockBorderStyle Style { get; init; }

    public double Width { get; init; }

    /// <summary>
    /// Colours here are packed 32-bit ARGB values, not table numbers.
    /// </summary>
    public uint ColorArgb { get; init; }

    public double Space { get; init; }
}

internal readonly record struct ShadingSpec
{
    public int Percent { get; init; }

    public uint ForegroundArgb { get; init; }

    public uint BackgroundArgb { get; init; }
}

internal readonly record struct ListLevel
{
    public TextMarkerStyle MarkerStyle { get; init; }

    public int StartIndex { get; init; }

    public double LeftIndent { get; init; }

    public double FirstLineIndent { get; init; }

    public double TextIndent { get; init; }

    public double TabPosition { get; init; }

    public TextAlignment TextAlignment { get; init; }
}

internal sealed class ColorTable
{
    private readonly List<Color> _colors = [];

    public void AddColor(Color color) => _colors.Add(color);

    /// <summary>
    /// Number 0 and below give null. Number N reads entry N-1, so 1 gives the first added colour,
    /// and any number past Count gives null.
    /// </summary>
    public Color? GetColor(int index)
    {
        if (index <= 0)
        {
            return null;
        }

        var colorIndex = index - 1;
        return colorIndex < _colors.Count ? _colors[colorIndex] : null;
    }

    public int Count => _colors.Count;

    public void Clear() => _colors.Clear();
}
