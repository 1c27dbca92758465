namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// The QR encoding modes to be used when encoding a particular piece of data.
/// </summary>
internal enum QrEncodingMode
{
	/// <summary>
	/// Numeric encoding. Used to encode only digits.
	/// Includes the numbers 0-9.
	/// </summary>
	Numeric = 0,

	/// <summary>
	/// Alphanumeric encoding. Used to encode uppercase letters and a select set of other characters.
	/// Includes the uppercase English alphabet, numbers 0-9, space, $, %, *, +, -, ., /, and :.
	/// </summary>
	Alphanumeric = 1,

	/// <summary>
	/// Kanji encoding. Used to encode Kanji characters as supported by Shift JIS.
	/// </summary>
	Kanji = 2,

	/// <summary>
	/// 8-bit byte encoding. Used to encode ISO/IEC 8859-1 character encoding defined in Japan Industrial Standard (JIS) X 0201, which is the Latin alphabet part of the ISO/IEC 8859-1 character set. 
	/// </summary>
	Byte = 3
}
