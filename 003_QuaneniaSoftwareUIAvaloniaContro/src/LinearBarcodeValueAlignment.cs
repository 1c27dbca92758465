namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the alignment kind used when displaying a value for a linear barcode.
/// </summary>
public enum LinearBarcodeValueAlignment
{
	/// <summary>
	/// No value is shown.
	/// </summary>
	None,
	
	/// <summary>
	/// A value is shown centered below the linear barcode.
	/// </summary>
	Center,
	
	/// <summary>
	/// A value is shown to the left below the linear barcode.
	/// </summary>
	Left,
	
	/// <summary>
	/// A value is shown to the right below the linear barcode.
	/// </summary>
	Right,
	
	/// <summary>
	/// The value characters are shown below the barcode in a way that aligns the characters to that of the bars in the barcode.
	/// </summary>
	CharactersAlignedWithBars,

	/// <summary>
	/// The value is shown using the human readable alignment. When used with an EAN13/UPC barcode, the leading digit is shown to the left of the barcode
	/// and the remainder of the value is shown centered below the barcode. EAN8 and UPC8 values are shown centered below the barcode.
	/// </summary>
	EanUpc
}
