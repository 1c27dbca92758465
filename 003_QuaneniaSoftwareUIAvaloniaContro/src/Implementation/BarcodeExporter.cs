using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuaneniaSoftware.Extensions;
using Avalonia;

#if AVALONIA30
using Avalonia.Media;
using ShapedTextRun = global::Avalonia.Media.TextFormatting.ShapedTextRun;
#else
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
#endif

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Provides helpers for exporting barcode render data to vector formats.
/// </summary>
public static class BarcodeExporter {
  // Generic font families appended after any explicit family names.
  private static readonly string[] DefaultFontFamilyNames = ["monospace", "sans-serif"];

  /// <summary>
  /// Saves barcode render data as an SVG file.
  /// </summary>
  /// <param name="data">The barcode render data to export.</param>
  /// <param name="filePath">The destination file path.</param>
  /// <exception cref="ArgumentNullException"><paramref name="data"/> or <paramref name="filePath"/> is <see langword="null"/>.</exception>
  /// <exception cref="DirectoryNotFoundException">The destination directory does not exist.</exception>
  /// <exception cref="PathTooLongException">The destination path is too long for the platform.</exception>
  /// <exception cref="UnauthorizedAccessException">The destination file cannot be written due to file-system permissions.</exception>
  /// <exception cref="IOException">An I/O error occurs while creating or overwriting the destination file.</exception>
  /// <exception cref="ArgumentException"><paramref name="filePath"/> is empty or invalid.</exception>
  public static void SaveToSvgFile(BarcodeRenderData data, string filePath) {
    ArgumentNullException.ThrowIfNull(data);
    ArgumentNullException.ThrowIfNull(filePath);

    string svgContent = ToSvgString(data);
    File.WriteAllText(filePath, svgContent, Encoding.UTF8);
  }

  /// <summary>
  /// Asynchronously saves barcode render data as an SVG file.
  /// </summary>
  /// <param name="data">The barcode render data to export.</param>
  /// <param name="filePath">The destination file path.</param>
  /// <param name="cancellationToken">A cancellation token to observe while waiting for the task to complete.</param>
  /// <exception cref="ArgumentNullException"><paramref name="data"/> or <paramref name="filePath"/> is <see langword="null"/>.</exception>
  /// <exception cref="DirectoryNotFoundException">The destination directory does not exist.</exception>
  /// <exception cref="OperationCanceledException">The task was canceled.</exception>
  /// <exception cref="PathTooLongException">The destination path is too long for the platform.</exception>
  /// <exception cref="UnauthorizedAccessException">The destination file cannot be written due to file-system permissions.</exception>
  /// <exception cref="IOException">An I/O error occurs while creating or overwriting the destination file.</exception>
  /// <exception cref="ArgumentException"><paramref name="filePath"/> is empty or invalid.</exception>
  public static async Task SaveToSvgFileAsync(BarcodeRenderData data, string filePath, CancellationToken cancellationToken = default) {
    ArgumentNullException.ThrowIfNull(data);
    ArgumentNullException.ThrowIfNull(filePath);

    string svgContent = ToSvgString(data);
    await File.WriteAllTextAsync(filePath, svgContent, Encoding.UTF8, cancellationToken);
  }

  /// <summary>
  /// Creates an SVG string representation of the render data.
  /// </summary>
  /// <param name="renderData">The render data to export.</param>
  /// <returns>An SVG XML string representation of the barcode.</returns>
  public static string ToSvgString(BarcodeRenderData renderData) {
    ArgumentNullException.ThrowIfNull(renderData);

    var size = renderData.Size;
    var sb = new StringBuilder();

    // Start SVG document
    sb.AppendLine($"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{NumberToSvg(size.Width)}\" height=\"{NumberToSvg(size.Height)}\" viewBox=\"0 0 {NumberToSvg(size.Width)} {NumberToSvg(size.Height)}\">");

    // Defs for gradients — defer insertion until we know defs are needed
    int defsInsertionIndex = sb.Length;
    var svgDefs = new StringBuilder();

    // Background rectangle
    string bgColor = GetSvgColorOrGradient(renderData.Background, "barcodeBg", svgDefs);
    sb.AppendLine($"  <rect width=\"{NumberToSvg(size.Width)}\" height=\"{NumberToSvg(size.Height)}\" fill=\"{bgColor}\"/>");

    // Modules — data-module path uses fill-rule="evenodd" to correctly handle QR code cutouts.
    // Combining non-overlapping rectangle/rounded-rect outlines into one path with evenodd fill
    // ensures inner holes become transparent while the outer ring is filled.
    if (renderData.Modules.Count > 0) {
      var moduleShapeKind = renderData.ModuleShapeKind;
      List<BarcodeModule>? roundedRectangleModules = null;
      var modulePathData = new StringBuilder();
      string fgColor = GetSvgColorOrGradient(renderData.Foreground, "barcodeFg", svgDefs);

      foreach (var module in renderData.Modules) {
        if (module.Kind == BarcodeModuleKind.Error) {
          // Error markers are stroked outlines with diagonals, not filled shapes
          AddErrorOutlineToSvgPathData(sb, module.Bounds, fgColor);
        } else {
          var moduleKind = BarcodeShapeHelper.ResolveModuleShapeKind(module, moduleShapeKind);
          if (moduleKind is BarcodeShapeKind.RoundedRectangle) {
            roundedRectangleModules ??= [];
            roundedRectangleModules.Add(module);
          }
          else {
            BarcodeShapeHelper.AddShapeToSvgPathData(modulePathData, module.Bounds, moduleKind, 0d);
          }
        }
      }

      // Rounded-rectangle modules are added together after all other modules.
      if (roundedRectangleModules is { Count: > 0 }) {
        BarcodeShapeHelper.AddRoundedRectangleModulesToSvgPathData(modulePathData, roundedRectangleModules);
      }

      // Shape decorations without their own brush inherit the module color and are merged
      // into the same evenodd path.
      var mergedShapeDecorations = renderData.Decorations
        .OfType<BarcodeShapeDecoration>()
        .Where(static d => d.Brush is null);
      foreach (var shapeDecoration in mergedShapeDecorations) {
        BarcodeShapeHelper.AddShapeToSvgPathData(
          modulePathData, shapeDecoration.Bounds, shapeDecoration.ShapeKind, shapeDecoration.StrokeThickness
        );
      }

      if (modulePathData.Length > 0) {
        sb.Append($"  <path d=\"");
        sb.Append(modulePathData);
        sb.AppendLine($"\" fill=\"{fgColor}\" fill-rule=\"evenodd\"/>");
      }
    }

    // Decorations — iterate once and dispatch by concrete type.
    int decorationIndex = 0;
    foreach (var decoration in renderData.Decorations) {
      if (decoration is BarcodeShapeDecoration shapeDecoration) {
        // Shape decorations with their own brush are rendered as separate shapes.
        // Null-brush shape decorations are already merged into the module path above.
        if (shapeDecoration.Brush is not null) {
          RenderShapeDecoration(sb, svgDefs, shapeDecoration, decorationIndex, renderData.Foreground);
        }
      }
      else if (decoration is BarcodeTextDecoration textDecoration) {
        RenderTextDecoration(sb, svgDefs, textDecoration, decorationIndex, renderData.Foreground);
      }

      decorationIndex++;
    }

    // Insert deferred defs right after the opening svg element
    if (svgDefs.Length > 0) {
      svgDefs.Insert(0, "  <defs>" + Environment.NewLine);
      svgDefs.AppendLine("  </defs>");
      sb.Insert(defsInsertionIndex, svgDefs);
    }

    // Close SVG document
    sb.AppendLine("</svg>");

    return sb.ToString();
  }

  /// <summary>
  /// Appends an error-state module outline path element to the SVG output.
  /// </summary>
  /// <param name="sb">The destination SVG builder.</param>
  /// <param name="bounds">The module bounds in SVG coordinates.</param>
  /// <param name="strokeColor">The SVG stroke color string.</param>
  private static void AddErrorOutlineToSvgPathData(StringBuilder sb, global::Avalonia.Rect bounds, string strokeColor) {
    var inset = 0.5;
    var left = bounds.X + inset;
    var top = bounds.Y + inset;
    var right = bounds.Right - inset;
    var bottom = bounds.Bottom - inset;
    sb.Append($"  <path d=\"");
    sb.Append($"M{NumberToSvg(left)},{NumberToSvg(top)} ");
    sb.Append($"L{NumberToSvg(right)},{NumberToSvg(top)} ");
    sb.Append($"L{NumberToSvg(right)},{NumberToSvg(bottom)} ");
    sb.Append($"L{NumberToSvg(left)},{NumberToSvg(bottom)} Z ");
    sb.Append($"M{NumberToSvg(left)},{NumberToSvg(top)} L{NumberToSvg(right)},{NumberToSvg(bottom)} ");
    sb.Append($"M{NumberToSvg(right)},{NumberToSvg(top)} L{NumberToSvg(left)},{NumberToSvg(bottom)}");
    sb.AppendLine($"\" stroke=\"{strokeColor}\" stroke-width=\"1\" fill=\"none\"/>");
  }

  /// <summary>
  /// Adds a gradient stop XML element to the specified StringBuilder.
  /// </summary>
  private static void AddGradientStopToSvg(StringBuilder sb, IGradientStop stop, double brushOpacity) {
    double effectiveOpacity = (stop.Color.A / 255.0 * brushOpacity).ClampToPercentage();

    sb.Append($"      <stop offset=\"{NumberToSvg(stop.Offset * 100)}%\" stop-color=\"#{stop.Color.R:X2}{stop.Color.G:X2}{stop.Color.B:X2}\"");
    if (effectiveOpacity < 1.0)
      sb.Append($" stop-opacity=\"{NumberToSvg(effectiveOpacity)}\"");
    sb.AppendLine("/>");
  }

  private static string ConvertSvgFontFamily(FontFamily fontFamily) {
    var families = fontFamily.FamilyNames
      .Where(n => n?.StartsWith('$') == false)
      .Select(f => $"'{f}'")
      .ToList();
    if (families.Count > 0)
      return string.Join(", ", families) + ", " + string.Join(", ", DefaultFontFamilyNames);
    return string.Join(", ", DefaultFontFamilyNames);
  }

  /// <summary>
  /// Formats an SVG attribute number with invariant culture and up to three decimal places.
  /// </summary>
  /// <param name="value">The numeric value to format.</param>
  /// <returns>A compact invariant-culture numeric string suitable for SVG attributes.</returns>
  internal static string NumberToSvg(double value) =>
    value.ToString("0.###", CultureInfo.InvariantCulture);

  private static string NumberToSvg(RelativePoint value, bool isX) {
    if (value.Unit != RelativeUnit.Relative) {
      return NumberToSvg(isX ? value.Point.X : value.Point.Y);
    }

    return NumberToSvg((isX ? value.Point.X : value.Point.Y) * 100d) + "%";
  }

  private static string NumberToSvg(RelativeScalar value) {
    if (value.Unit != RelativeUnit.Relative) {
      return NumberToSvg(value.Scalar);
    }

    return NumberToSvg(value.Scalar * 100d) + "%";
  }

  private static string ConvertSpreadMethod(global::Avalonia.Media.GradientSpreadMethod method) => method switch {
    global::Avalonia.Media.GradientSpreadMethod.Pad => "pad",
    global::Avalonia.Media.GradientSpreadMethod.Reflect => "reflect",
    global::Avalonia.Media.GradientSpreadMethod.Repeat => "repeat",
    _ => "pad"
  };

  /// <summary>
  /// Converts a foreground value to an SVG paint token.
  /// </summary>
  private static string GetSvgColorOrGradient(IBrush brush, string gradientId, StringBuilder defs) {
    switch (brush) {
      case ISolidColorBrush solidColorBrush:
        return ToSvgColor(solidColorBrush.Color, solidColorBrush.Opacity);

      case ILinearGradientBrush linearGradientBrush when linearGradientBrush.GradientStops.Count == 0:
        return "none";

      case ILinearGradientBrush linearGradientBrush when linearGradientBrush.GradientStops.Count == 1:
        return ToSvgColor(linearGradientBrush.GradientStops[0].Color, linearGradientBrush.Opacity);

      case ILinearGradientBrush linearGradientBrush: {
        defs.Append($"    <linearGradient id=\"{gradientId}\"");
        defs.Append($" x1=\"{NumberToSvg(linearGradientBrush.StartPoint, true)}\"");
        defs.Append($" y1=\"{NumberToSvg(linearGradientBrush.StartPoint, false)}\"");
        defs.Append($" x2=\"{NumberToSvg(linearGradientBrush.EndPoint, true)}\"");
        defs.Append($" y2=\"{NumberToSvg(linearGradientBrush.EndPoint, false)}\"");
        if (linearGradientBrush.StartPoint.Unit != RelativeUnit.Relative ||
            linearGradientBrush.EndPoint.Unit != RelativeUnit.Relative) {
          defs.Append(" gradientUnits=\"userSpaceOnUse\"");
        }
        defs.Append($" spreadMethod=\"{ConvertSpreadMethod(linearGradientBrush.SpreadMethod)}\"");
        defs.AppendLine(">");
        foreach (var stop in linearGradientBrush.GradientStops.OrderBy(static stop => stop.Offset)) {
          AddGradientStopToSvg(defs, stop, linearGradientBrush.Opacity);
        }
        defs.AppendLine("    </linearGradient>");
        return $"url(#{gradientId})";
      }

      case IRadialGradientBrush radialGradientBrush when radialGradientBrush.GradientStops.Count == 0:
        return "none";

      case IRadialGradientBrush radialGradientBrush when radialGradientBrush.GradientStops.Count == 1:
        return ToSvgColor(radialGradientBrush.GradientStops[0].Color, radialGradientBrush.Opacity);

      case IRadialGradientBrush radialGradientBrush: {
        defs.Append($"    <radialGradient id=\"{gradientId}\"");
        defs.Append($" cx=\"{NumberToSvg(radialGradientBrush.Center, true)}\"");
        defs.Append($" cy=\"{NumberToSvg(radialGradientBrush.Center, false)}\"");
        defs.Append($" fx=\"{NumberToSvg(radialGradientBrush.GradientOrigin, true)}\"");
        defs.Append($" fy=\"{NumberToSvg(radialGradientBrush.GradientOrigin, false)}\"");
        defs.Append($" rx=\"{NumberToSvg(radialGradientBrush.RadiusX)}\"");
        defs.Append($" ry=\"{NumberToSvg(radialGradientBrush.RadiusY)}\"");
        if (radialGradientBrush.Center.Unit != RelativeUnit.Relative ||
            radialGradientBrush.GradientOrigin.Unit != RelativeUnit.Relative ||
            radialGradientBrush.RadiusX.Unit != RelativeUnit.Relative ||
            radialGradientBrush.RadiusY.Unit != RelativeUnit.Relative) {
          defs.Append(" gradientUnits=\"userSpaceOnUse\"");
        }
        defs.Append($" spreadMethod=\"{ConvertSpreadMethod(radialGradientBrush.SpreadMethod)}\"");
        defs.AppendLine(">");
        foreach (var stop in radialGradientBrush.GradientStops.OrderBy(static stop => stop.Offset)) {
          AddGradientStopToSvg(defs, stop, radialGradientBrush.Opacity);
        }
        defs.AppendLine("    </radialGradient>");
        return $"url(#{gradientId})";
      }

      default:
        return "none";
    }
  }

  /// <summary>
  /// Converts a color to an SVG paint value using a normalized presentation opacity.
  /// </summary>
  private static string ToSvgColor(Color color, double opacity) {
    opacity = opacity.ClampToPercentage();
    double effectiveOpacity = (color.A / 255.0 * opacity).ClampToPercentage();
    if (effectiveOpacity <= 0.0)
      return "none";
    if (effectiveOpacity >= 1.0)
      return $"#{color.R:X2}{color.G:X2}{color.B:X2}";

    return $"rgba({color.R},{color.G},{color.B},{NumberToSvg(effectiveOpacity)})";
  }

  /// <summary>
  /// Adds a shape decoration to SVG output.
  /// </summary>
  private static void RenderShapeDecoration(
    StringBuilder sb, StringBuilder defs, BarcodeShapeDecoration shapeDecoration,
    int decorationIndex, IBrush defaultForegroundBrush
  ) {
    var bounds = shapeDecoration.Bounds;
    var strokeThickness = shapeDecoration.StrokeThickness;

    // Resolve color or gradient: inherit from master barcode foreground if decoration brush is null
    string color = GetSvgColorOrGradient(shapeDecoration.Brush ?? defaultForegroundBrush, $"barcodeDec{decorationIndex + 1}", defs);

    string pathStyle;
    if (strokeThickness > 0) {
      pathStyle = $" stroke=\"{color}\" stroke-width=\"{NumberToSvg(strokeThickness)}\" fill=\"none\"";
      // Inset by half the stroke width so the stroke stays within the decoration bounds.
      bounds = bounds.Inflate(-strokeThickness / 2.0);
    }
    else {
      pathStyle = $" fill=\"{color}\"";
    }

    sb.Append($"  <path d=\"");
    BarcodeShapeHelper.AddShapeToSvgPathData(sb, bounds, shapeDecoration.ShapeKind, 0d);
    sb.Append('"');
    sb.AppendLine($"{pathStyle}/>");
  }

  /// <summary>
  /// Adds a text decoration to SVG output.
  /// </summary>
  private static void RenderTextDecoration(
    StringBuilder sb, StringBuilder defs, BarcodeTextDecoration textDecoration,
    int decorationIndex, IBrush defaultForegroundBrush
  ) {
    if (string.IsNullOrEmpty(textDecoration.Text))
      return;

    var fontFamily = BarcodeTextDecoration.ResolveFontFamily(textDecoration.FontFamily);
    var brush = textDecoration.Brush ?? defaultForegroundBrush;
    var shapedRun = BarcodeTextDecoration.CreateShapedTextRun(
      fontFamily,
      textDecoration.FontSize,
      textDecoration.Text,
      brush
    );
    string fontFamilyName = ConvertSvgFontFamily(fontFamily);
    string fill = GetSvgColorOrGradient(brush, $"barcodeDec{decorationIndex + 1}Fg", defs);
    double rawX = textDecoration.Bounds.X + textDecoration.Bounds.Width / 2.0;
    double rawY = textDecoration.Bounds.Y + shapedRun.TextMetrics.Baseline;
    double centerX = rawX.Round(RoundMode.AwayFromZero);
    double baselineY = rawY.Round(RoundMode.AwayFromZero);
    string xmlEscapedContent = System.Security.SecurityElement.Escape(textDecoration.Text);

    sb.AppendLine($"  <text x=\"{NumberToSvg(centerX)}\" y=\"{NumberToSvg(baselineY)}\" font-family=\"{fontFamilyName}\" font-size=\"{NumberToSvg(textDecoration.FontSize)}\" text-anchor=\"middle\" fill=\"{fill}\">{xmlEscapedContent}</text>");
  }
}
