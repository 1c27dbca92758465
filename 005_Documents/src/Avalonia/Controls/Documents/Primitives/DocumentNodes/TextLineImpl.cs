using System;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;

namespace Avalonia.Controls.Documents.Primitives.DocumentNodes;

/// <summary>
/// Placement and decoration drawing of the runs of a laid-out line.
/// </summary>
internal static class TextLineImpl
{
    /// <summary>
    /// The distance from the line's top to the top of a run, following the run's baseline
    /// alignment.
    /// </summary>
    public static double GetBaselineOffset(TextLine line, DrawableTextRun run)
    {
        double baselineOffset = line.Baseline - run.Baseline;
        return run.Properties?.BaselineAlignment switch
        {
            BaselineAlignment.Top or BaselineAlignment.TextTop => 0,
            BaselineAlignment.Bottom or BaselineAlignment.TextBottom => line.Height - run.Size.Height,
            BaselineAlignment.Center => (line.Height - run.Size.Height) / 2,
            BaselineAlignment.Superscript => baselineOffset - run.Size.Height / 3,
            BaselineAlignment.Subscript => baselineOffset + run.Size.Height / 6,
            _ => baselineOffset,
        };
    }

    /// <summary>
    /// Draws an underline, strikethrough, overline or baseline under a glyph run whose origin is
    /// the drawing origin.
    /// </summary>
    public static void DrawDecoration(TextDecoration decoration, DrawingContext context, GlyphRun glyphRun, TextMetrics metrics, IBrush foreground)
    {
        double baseline = glyphRun.BaselineOrigin.Y;
        (double position, double thickness) = decoration.Location switch
        {
            TextDecorationLocation.Underline => (metrics.UnderlinePosition, metrics.UnderlineThickness),
            TextDecorationLocation.Strikethrough => (metrics.StrikethroughPosition, metrics.StrikethroughThickness),
            TextDecorationLocation.Overline => (metrics.Ascent, metrics.UnderlineThickness),
            _ => (0d, metrics.UnderlineThickness),
        };

        thickness = decoration.StrokeThicknessUnit == TextDecorationUnit.Pixel ? decoration.StrokeThickness : Math.Max(thickness, 1);
        double y = baseline + position + thickness / 2;
        var pen = new Pen(decoration.Stroke ?? foreground, thickness);
        context.DrawLine(pen, new Point(0, y), new Point(glyphRun.Bounds.Width, y));
    }
}
