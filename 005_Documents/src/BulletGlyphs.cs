/*
 * Picks the text glyph for a bullet-style list marker from a small per-style table, indexed by
 * nesting level; styles without a table use the disc set.
 */
using System;
using Avalonia.Controls.Documents.Primitives.DocumentNodes;

internal static class BulletGlyphs
{
    private static readonly string[] DiscMarkers = new[] { "•", "◦", "▪", "▫" };
    private static readonly string[] CircleMarkers = new[] { "◦", "○", "◯" };
    private static readonly string[] SquareMarkers = new[] { "▪", "▫" };
    private static readonly string[] BoxMarkers = new[] { "□", "☐", "☑", "☒" };

    public static string GetBulletGlyph(TextMarkerStyle style, int nestingLevel)
    {
        var markers = style switch
        {
            TextMarkerStyle.Disc => BulletGlyphs.DiscMarkers,
            TextMarkerStyle.Circle => BulletGlyphs.CircleMarkers,
            TextMarkerStyle.Square => BulletGlyphs.SquareMarkers,
            TextMarkerStyle.Box => BulletGlyphs.BoxMarkers,
            _ => BulletGlyphs.DiscMarkers
        };
        // Negative levels clamp to 0, and levels past the table reuse its last glyph; for example,
        // Square at level 3 returns index 1.
        var index = Math.Max(0, nestingLevel);
        if (index >= markers.Length)
        {
            index = markers.Length - 1;
        }

        return markers[index];
    }
}
