namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents a base class for a barcode decoration.
/// </summary>
public abstract class BarcodeDecorationBase {

	/// <summary>
	/// Gets or sets the brush used to render the visual.
	/// </summary>
	public global::Avalonia.Media.IBrush? Brush { get; set; }

	/// <summary>
	/// Gets or sets the bounds of the visual.
	/// </summary>
	public global::Avalonia.Rect Bounds { get; set; }
}
