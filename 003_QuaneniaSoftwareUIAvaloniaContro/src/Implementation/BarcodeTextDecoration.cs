using Avalonia.Media;
using Avalonia.Media.TextFormatting;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents the default text decoration produced for a barcode, with shaped glyph data used for rendering.
/// </summary>
public class BarcodeTextDecoration : BarcodeDecorationBase
{
	private FontFamily? fontFamily;
	private double fontSize = 12.0;
	private string? text;

	/// <summary>
	/// Gets or sets the font family used to render the text.
	/// </summary>
	public FontFamily? FontFamily { get => this.fontFamily; set => this.fontFamily = value; }

	/// <summary>
	/// Gets or sets the font size, in device-independent pixels, used to render the text.
	/// </summary>
	public double FontSize { get => this.fontSize; set => this.fontSize = value; }

	/// <summary>
	/// Gets or sets the text displayed for the barcode data.
	/// </summary>
	public string? Text { get => this.text; set => this.text = value; }

	/// <summary>
	/// Null text shapes as an empty run, and a null Brush falls back to the caller's brush, so the
	/// run never carries a null string or brush.
	/// </summary>
	internal ShapedTextRun CreateShapedTextRun(IBrush fallbackBrush) =>
		BarcodeTextDecoration.CreateShapedTextRun(
			BarcodeTextDecoration.ResolveFontFamily(this.FontFamily),
			this.FontSize,
			this.Text ?? string.Empty,
			this.Brush ?? fallbackBrush);

	internal static ShapedTextRun CreateShapedTextRun(FontFamily fontFamily, double fontSize, string text, IBrush brush)
	{
		var typeface = new Typeface(fontFamily);
		// The final 0 is the bidi level, so text is shaped left to right.
		var textShaperOptions = new TextShaperOptions(
			typeface.GlyphTypeface,
			fontSize,
			0);

		var shapedBuffer = TextShaper.Current.ShapeText(text, textShaperOptions);

		var runProperties = new GenericTextRunProperties(
			typeface,
			fontSize,
			null,
			brush,
			null,
			BaselineAlignment.Baseline);

		return new ShapedTextRun(shapedBuffer, runProperties);
	}

	internal static FontFamily ResolveFontFamily(FontFamily? fontFamily)
		=> fontFamily ?? BarcodeTextDecoration.DefaultFontFamily;

	/// <summary>
	/// The default family is resolved once per process on first use, so a theme applied after that
	/// first call does not change it.
	/// </summary>
	private static readonly Lazy<FontFamily> staticDefaultFontFamily = new(BarcodeTextDecoration.ResolveDefaultFontFamily);

	private static FontFamily DefaultFontFamily => BarcodeTextDecoration.staticDefaultFontFamily.Value;

	private static FontFamily ResolveDefaultFontFamily()
	{
		// A BarcodeFontFamily from the current modern theme takes precedence over the built-in
		// monospace fallback list.
		if (QuaneniaSoftware.UI.Avalonia.Themes.ModernTheme.TryGetCurrent(out var modernTheme)
			&& modernTheme.Definition?.BarcodeFontFamily is { } barcodeFontFamily)
		{
			return barcodeFontFamily;
		}

		return new FontFamily("OCR-B, Consolas, Menlo, Monaco, Roboto Mono, DejaVu Sans Mono, Helvetica Neue");
	}
}
