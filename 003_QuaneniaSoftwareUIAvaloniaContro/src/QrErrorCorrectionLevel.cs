namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the error correction used when creating the barcode.
/// </summary>
/// <remarks>Not all barcodes support this enumeration.</remarks>
public enum QrErrorCorrectionLevel
{
	/// <summary>
	/// Indicates that only error detection is used. Symbols using just the error detection level have the lowest data capacity of all levels but require the least amount of processing time to either create or decode.
	/// </summary>
	ErrorDetectionOnly = 0,
	
	/// <summary>
	/// Indicates that approximately 7% of error correction occurs. The symbol contains 7% redundancy.
	/// </summary>
	Low =  1,
	
	/// <summary>
	/// Indicates that approximately 15% of error correction occurs. The symbol contains 15% redundancy.
	/// </summary>
	Medium = 2,
	
	/// <summary>
	/// Indicates that approximately 25% of error correction occurs. The symbol contains 25% redundancy.
	/// </summary>
	Quartile = 3,
	
	/// <summary>
	/// Indicates that approximately 30% of error correction occurs. The symbol contains 30% redundancy.
	/// </summary>
	High = 4,
}
