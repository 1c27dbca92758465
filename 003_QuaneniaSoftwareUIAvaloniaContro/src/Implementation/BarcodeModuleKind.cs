namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// The kind of barcodes module that a barcode is composed of.
/// </summary>
public enum BarcodeModuleKind
{
	/// <summary>
	/// The module contains the encoded data.
	/// </summary>
	Data = 0,
	
	/// <summary>
	/// The module is part of the error correction mechanism.
	/// </summary>
	Error = 1,
	
	/// <summary>
	/// The module is part of the outer finder pattern.
	/// </summary>
	FinderPatternOuter = 2,
	
	/// <summary>
	/// The module is part of the inner finder pattern.
	/// </summary>
	FinderPatternInner = 3,
	
	/// <summary>
	/// The module is part of an outer alignment pattern.
	/// </summary>
	AlignmentPatternOuter = 4,
	
	/// <summary>
	/// The module is part of an inner alignment pattern.
	/// </summary>
	AlignmentPatternInner = 5,
	
	/// <summary>
	/// The module is part of a timing pattern (to aid the scan to throw in the right proportions).
	/// </summary>
	TimingPattern = 6,
}
