namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// The type of linear symbology that is being encoded.
/// </summary>
internal enum LinearBarcodeSymbologyInstruction
{
	/// <summary>
	/// The next character will be a bar of thickness 1.
	/// </summary>
	Bar1 = 0,
	
	/// <summary>
	/// The next character will be a bar of thickness 2.
	/// </summary>
	Bar2 = 1,
	
	/// <summary>
	/// The next character will be a bar of thickness 3.
	/// </summary>
	Bar3 = 2,
	
	/// <summary>
	/// The next character will be a bar of thickness 4.
	/// </summary>
	Bar4 = 3,
	
	/// <summary>
	/// The next character will be a space of thickness 1.
	/// </summary>
	Space1 = 4,
	
	/// <summary>
	/// The next character will be a space of thickness 2.
	/// </summary>
	Space2 = 5,

	/// <summary>
	/// The next character will be a space of thickness 3.
	/// </summary>
	Space3 = 6,

	/// <summary>
	/// The next character will be a space of thickness 4.
	/// </summary>
	Space4 = 7,
	
	/// <summary>
	/// The next bar is the start delimiter.
	/// </summary>
	DelimiterStart = 8,
	
	/// <summary>
	/// The next bar is the end delimiter.
	/// </summary>
	DelimiterEnd = 9,
	
	/// <summary>
	/// The next bar(s) are the start guard which doesn't encode data but can include guard.
	/// </summary>
	GuardStart = 10,
	
	/// <summary>
	/// The next bars are the end guard which doesn't encode data but can include guard.
	/// </summary>
	GuardEnd = 11,
	
	/// <summary>
	/// The next characters will be the supplement for the barcode (normal children will be skipped).
	/// </summary>
	SupplementStart = 12,
	
	/// <summary>
	/// The characters will no longer be supplements(normal children will be added).
	/// </summary>
	SupplementEnd = 13,
	
	/// <summary>
	/// The characters following are control characters.
	/// </summary>
	ControlCharacterStart = 14,
	
	/// <summary>
	/// The characters following are no longer control characters.
	/// </summary>
	ControlCharacterEnd = 15,
	
	/// <summary>
	/// The characters following contribute to the encoding of data.
	/// </summary>
	EncodedCharacterStart = 16,
	
	/// <summary>
	/// The characters following do no longer contribute to the encoding of data.
	/// </summary>
	EncodedCharacterEnd = 17,

	/// <summary>
	/// The next module is a bar of thickness 1.
	/// </summary>
	Module1 = Bar1,

	/// <summary>
	/// The next module is a bar of thickness 2.
	/// </summary>
	Module2 = Bar2,

	/// <summary>
	/// The next module is a bar of thickness 3.
	/// </summary>
	Module3 = Bar3,

	/// <summary>
	/// The next module is a bar of thickness 4.
	/// </summary>
	Module4 = Bar4,

	/// <summary>
	/// The characters following are hidden format characters.
	/// </summary>
	FormatCharacterStart = ControlCharacterStart,

	/// <summary>
	/// The characters following are no longer hidden format characters.
	/// </summary>
	FormatCharacterEnd = ControlCharacterEnd,

	/// <summary>
	/// The symbol following is a hidden control symbol.
	/// </summary>
	ControlSymbolStart = ControlCharacterStart,

	/// <summary>
	/// The symbol following is no longer a hidden control symbol.
	/// </summary>
	ControlSymbolEnd = ControlCharacterEnd,

	/// <summary>
	/// The characters following are a hidden start/stop control character.
	/// </summary>
	HumanNonReadableStartControlCharacterStart = ControlCharacterStart,

	/// <summary>
	/// The characters following are no longer a hidden start/stop control character.
	/// </summary>
	HumanNonReadableStartControlCharacterEnd = ControlCharacterEnd,

	/// <summary>
	/// The characters following are a hidden checksum character.
	/// </summary>
	ChecksumCharacterStart = ControlCharacterStart,

	/// <summary>
	/// The characters following are no longer a hidden checksum character.
	/// </summary>
	ChecksumCharacterEnd = ControlCharacterEnd,

	/// <summary>
	/// The characters following are a shown start/stop control character.
	/// </summary>
	HumanReadableStartControlCharacterStart = EncodedCharacterStart,

	/// <summary>
	/// The characters following are no longer a shown start/stop control character.
	/// </summary>
	HumanReadableStartControlCharacterEnd = EncodedCharacterEnd,

	/// <summary>
	/// The characters following are a shown alphanumeric control character.
	/// </summary>
	AlphaNumericControlCharacterStart = EncodedCharacterStart,

	/// <summary>
	/// The characters following are no longer a shown alphanumeric control character.
	/// </summary>
	AlphaNumericControlCharacterEnd = EncodedCharacterEnd
}
