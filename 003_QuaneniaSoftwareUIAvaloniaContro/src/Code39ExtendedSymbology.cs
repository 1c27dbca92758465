using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;
/// <summary>
/// Represents a Code 39 Extended symbology.
/// </summary>
public class Code39ExtendedSymbology : Code39Symbology
{
	/// <summary>
	/// Maps each ASCII character to the base Code 39 characters that stand for it; the map is built
	/// once on first use and shared by all instances.
	/// </summary>
	private static readonly Lazy<Dictionary<char, string>> AsciiToValueMapLoader = new(() =>
	{
		// Mappings based on the American Barcode and RFID specification for Code 39 (Extended)
		var asciiToValueMap = new Dictionary<char, string>();
		// Code 0 becomes "%U", codes 1-26 '$' plus a letter, so 1 gives "$A"; 27-31 take the '%' pairs.
		for (var index = 0; index < 32; index++)
			asciiToValueMap[(char)(ushort)index] = index switch
			{
				0 => "%U",
				< 27 => $"${(char)('A' + index - 1)}",
				27 => "%A",
				28 => "%B",
				29 => "%C",
				30 => "%D",
				31 => "%E",
				_ => throw new InvalidOperationException(),
			};

		asciiToValueMap[' '] = " ";
		asciiToValueMap['!'] = "/A";
		asciiToValueMap['"'] = "/B";
		asciiToValueMap['#'] = "/C";
		asciiToValueMap['$'] = "/D";
		asciiToValueMap['%'] = "/E";
		asciiToValueMap['&'] = "/F";
		asciiToValueMap['\''] = "/G";
		asciiToValueMap['('] = "/H";
		asciiToValueMap[')'] = "/I";
		asciiToValueMap['*'] = "/J";
		asciiToValueMap['+'] = "/K";
		asciiToValueMap[','] = "/L";
		asciiToValueMap['-'] = "-";
		asciiToValueMap['.'] = ".";
		asciiToValueMap['/'] = "/O";
		for (var ch = '0'; ch <= '9'; ch++)
			asciiToValueMap[ch] = ch.ToString();
		asciiToValueMap[':'] = "/Z";
		asciiToValueMap[';'] = "%F";
		asciiToValueMap['<'] = "%G";
		asciiToValueMap['='] = "%H";
		asciiToValueMap['>'] = "%I";
		asciiToValueMap['?'] = "%J";
		asciiToValueMap['@'] = "%V";
		for (var ch = 'A'; ch <= 'Z'; ch++)
			asciiToValueMap[ch] = ch.ToString();
		asciiToValueMap['['] = "%K";
		asciiToValueMap['\\'] = "%L";
		asciiToValueMap[']'] = "%M";
		asciiToValueMap['^'] = "%N";
		asciiToValueMap['_'] = "%O";
		asciiToValueMap['`'] = "%W";
		// Lowercase becomes '+' plus the uppercase letter, so 'c' gives "+C".
		for (var ch = 'a'; ch <= 'z'; ch++)
			asciiToValueMap[ch] = $"+{(char)('A' + (ch - 'a'))}";
		asciiToValueMap['{'] = "%P";
		asciiToValueMap['|'] = "%Q";
		asciiToValueMap['}'] = "%R";
		asciiToValueMap['~'] = "%S";
		asciiToValueMap['\x7F'] = "%T";

		return asciiToValueMap;
	});

	/// <summary>
	/// Gets the example value for the symbology's value.
	/// </summary>
	public override string ExampleValue => "abc-123";

	/// <summary>
	/// Gets the name of the symbology.
	/// </summary>
	public override string Name => "Code 39 Extended";

	/// <summary>
	/// Performs any preprocessing for the specified character before it is encoded.
	/// </summary>
	/// <param name="ch">The character.</param>
	/// <returns>
	/// The preprocessed value.
	/// </returns>
	protected override string PreprocessCharacter(char ch)
	{
		// Transform as needed
		return AsciiToValueMapLoader.Value.TryGetValue(ch, out var value)
			? value
			: ch.ToString();
	}

	/// <summary>
	/// Validates the specified value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>
	/// A <see cref="BarcodeValidationResult"/> object that will have a <see cref="BarcodeValidationResult.Status"/> of <see cref="BarcodeValidationStatus.Error"/> if validation fails.
	/// </returns>
	public override BarcodeValidationResult Validate(string value)
	{
		// Verify input
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// Check for non-ASCII characters (Code 39 extended only supports ASCII 0-127)
		var unsupportedChar = value.FirstOrDefault(ch => ch > 127);
		// FirstOrDefault returns '\0' when nothing matches, which is also the default this tests
		// against.
		if (unsupportedChar != default)
			return BarcodeValidationResult.Error(value,
				$"The {Name} symbology only supports ASCII characters (0-127). Character '{unsupportedChar}' (U+{(int)unsupportedChar:X4}) is not supported.");

		// Characters 0-127 all have a map entry, so the base check only sees the pairs produced by
		// PreprocessCharacter.
		return base.Validate(value);
	}
}
