namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the shape style used when rendering barcodes that support shape customization.
/// </summary>
public enum BarcodeShapeKind
{
	/// <summary>
	/// A standard barcode shape (square modules) is drawn.
	/// </summary>
	Default,
	
	/// <summary>
	/// A circle barcode shape is drawn.
	/// </summary>
	Circle,
	
	/// <summary>
	/// An inset circle barcode shape is drawn.
	/// </summary>
	InsetCircle,
	
	/// <summary>
	/// A rounded rectangular barcode shape is drawn.
	/// </summary>
	RoundedRectangle,
	
	/// <summary>
	/// A diamond barcode shape is drawn.
	/// </summary>
	Diamond
}
