namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Specifies the mode that indicates the type of extended channel interpretation (ECI) the supplied text should use to create the barcode.
/// </summary>
public enum EciMode
{
	/// <summary>
	/// Indicates that an appropriate ECI mode is automatically chosen to represent the value. Usually ASCII, UTF-8 if characters outside the range are used.
	/// </summary>
	Auto = 0,
	
	/// <summary>
	/// Indicates the ISO 8859-1 extended character set (Latin-1) is used to represent the value.
	/// </summary>
	Iso88591 = 3,
	
	/// <summary>
	/// Indicates that UTF-8 is used to represent the value.
	/// </summary>
	Utf8 = 26
}
