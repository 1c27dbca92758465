namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents a request for barcode encoding.
/// </summary>
public class BarcodeEncodingRequest {
	/// <summary>
	/// Also used as the fallback size when no other value is set on a request.
	/// </summary>
	internal const double DefaultValueFontSize = 12d;

	/// <summary>
	/// Initializes a new instance of the <see cref="BarcodeEncodingRequest"/> class.
	/// </summary>
	/// <param name="value">The value to be encoded.</param>
	public BarcodeEncodingRequest(string value) {
		// Default colours give black bars on white so a request renders legibly without further
		// setup.
		this.Background = global::Avalonia.Media.Brushes.White;
		this.Foreground = global::Avalonia.Media.Brushes.Black;

		// Value is read-only and never null; an empty string is still accepted here and rejected
		// later by symbology validation.
		this.Value = value ?? throw new ArgumentNullException(nameof(value));
		this.ValueFontSize = DefaultValueFontSize;
		// Text colour is set separately from Foreground so the bars and the human-readable text
		// can differ.
		this.ValueForeground = global::Avalonia.Media.Brushes.Black;
	}

	/// <summary>
	/// Gets or sets the background.
	/// </summary>
	public global::Avalonia.Media.IBrush Background { get; set; }

	/// <summary>
	/// Gets or sets the foreground.
	/// </summary>
	public global::Avalonia.Media.IBrush Foreground { get; set; }

	/// <summary>
	/// Gets or sets the module shape kind.
	/// </summary>
	public BarcodeShapeKind ModuleShapeKind { get; set; }

	/// <summary>
	/// Gets or sets the primary accent.
	/// </summary>
	public global::Avalonia.Media.IBrush? PrimaryAccent { get; set; }

	/// <summary>
	/// Gets or sets the secondary accent.
	/// </summary>
	public global::Avalonia.Media.IBrush? SecondaryAccent { get; set; }

	/// <summary>
	/// Gets or sets an optional supplement value appended after the barcode.
	/// </summary>
	public string? SupplementValue { get; set; }

	/// <summary>
	/// Gets the value to be encoded.
	/// </summary>
	public string Value { get; }

	/// <summary>
	/// Gets or sets the font family for the accompanying text.
	/// </summary>
	public global::Avalonia.Media.FontFamily? ValueFontFamily { get; set; }

	/// <summary>
	/// Gets or sets the font size for the accompanying text.
	/// </summary>
	public double ValueFontSize { get; set; }

	/// <summary>
	/// Gets or sets the foreground brush for the accompanying text.
	/// </summary>
	public global::Avalonia.Media.IBrush ValueForeground { get; set; }
}
