namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the kind of bearer bar displayed with the barcode.
/// </summary>
public enum Interleaved2of5BearerBarKind
{
	/// <summary>
	/// No bar is drawn.
	/// </summary>
	None,
	
	/// <summary>
	/// A horizontal (top and bottom) bar appears perpendicular to barcode bars.
	/// </summary>
	/// <remarks>A horizontal bar is also known as a picket fence.</remarks>
	HorizontalBars,
	
	/// <summary>
	/// A rectangle appears around the barcode.
	/// </summary>
	Rectangle
}
