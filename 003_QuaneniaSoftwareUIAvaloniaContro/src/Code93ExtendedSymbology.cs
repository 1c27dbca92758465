using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;
/// <summary>
/// Represents a Code 93 Extended symbology.
/// </summary>
public class Code93ExtendedSymbology : Code93Symbology
{
	/// <summary>
	/// These code points above 127 stand for the four shift characters and are never valid input,
	/// because Validate rejects anything above 127.
	/// </summary>
	private const char ShiftDollarCharacter = '\u0080';
	private const char ShiftPercentCharacter = '\u0081';
	private const char ShiftSlashCharacter = '\u0082';
	private const char ShiftPlusCharacter = '\u0083';

	/// <summary>
	/// Maps each ASCII character to one or more Code 93 characters; the result is built once on
	/// first use and shared.
	/// </summary>
	private static readonly Lazy<Dictionary<char, string>> AsciiToValueMapLoader = new(() =>
	{
		// Code 93 Extended uses a shift character strategy where certain characters require a shift character followed by another character.
		// Standard characters that can be encoded directly are passed through unchanged.
		var asciiToValueMap = new Dictionary<char, string>();

		// Control characters - use the ($) shift character then a letter
		for (var index = 1; index < 27; index++)
			asciiToValueMap[(char)index] = $"{ShiftDollarCharacter}{(char)('A' + index - 1)}";
		asciiToValueMap['\0'] = $"{ShiftPercentCharacter}U"; // NUL uses the (%) shift character

		// Characters that map to standard Code 93 characters - encode directly
		// Space, hyphen, period, solidus, and digits 0-9
		asciiToValueMap[' '] = " ";      // Space
		// These characters are encoded directly rather than with a shift character.
		asciiToValueMap['-'] = "-";      // Hyphen
		asciiToValueMap['.'] = ".";      // Period
		asciiToValueMap['/'] = "/";      // Solidus
		for (var ch = '0'; ch <= '9'; ch++)
			asciiToValueMap[ch] = ch.ToString();

		// More control characters (ESC through US) - use the (%) shift character then a letter
		asciiToValueMap['\x1B'] = $"{ShiftPercentCharacter}A"; // ESC (rare in barcodes)
		asciiToValueMap['\x1C'] = $"{ShiftPercentCharacter}B"; // FS
		asciiToValueMap['\x1D'] = $"{ShiftPercentCharacter}C"; // GS
		asciiToValueMap['\x1E'] = $"{ShiftPercentCharacter}D"; // RS
		asciiToValueMap['\x1F'] = $"{ShiftPercentCharacter}E"; // US

		// Punctuation characters - use the (/) shift character then a letter
		asciiToValueMap['!'] = $"{ShiftSlashCharacter}A";
		asciiToValueMap['"'] = $"{ShiftSlashCharacter}B";
		asciiToValueMap['#'] = $"{ShiftSlashCharacter}C";
		asciiToValueMap['$'] = $"{ShiftSlashCharacter}D";
		asciiToValueMap['%'] = $"{ShiftSlashCharacter}E";
		asciiToValueMap['&'] = $"{ShiftSlashCharacter}F";
		asciiToValueMap['\''] = $"{ShiftSlashCharacter}G";
		asciiToValueMap['('] = $"{ShiftSlashCharacter}H";
		asciiToValueMap[')'] = $"{ShiftSlashCharacter}I";
		asciiToValueMap['*'] = $"{ShiftSlashCharacter}J";
		asciiToValueMap['+'] = $"{ShiftSlashCharacter}K";
		asciiToValueMap[','] = $"{ShiftSlashCharacter}L";
		// ':' falls outside the run from '!' to ',' and takes 'Z' with the same shift.
		asciiToValueMap[':'] = $"{ShiftSlashCharacter}Z";

		// More punctuation using the (%) shift character
		asciiToValueMap[';'] = $"{ShiftPercentCharacter}F";
		asciiToValueMap['<'] = $"{ShiftPercentCharacter}G";
		asciiToValueMap['='] = $"{ShiftPercentCharacter}H";
		asciiToValueMap['>'] = $"{ShiftPercentCharacter}I";
		asciiToValueMap['?'] = $"{ShiftPercentCharacter}J";

		// @ uses the (%) shift character
		asciiToValueMap['@'] = $"{ShiftPercentCharacter}V";

		// Uppercase - encode directly
		for (var ch = 'A'; ch <= 'Z'; ch++)
			asciiToValueMap[ch] = ch.ToString();

		// More punctuation using the (%) shift character
		asciiToValueMap['['] = $"{ShiftPercentCharacter}K";
		asciiToValueMap['\\'] = $"{ShiftPercentCharacter}L";
		asciiToValueMap[']'] = $"{ShiftPercentCharacter}M";
		asciiToValueMap['^'] = $"{ShiftPercentCharacter}N";
		asciiToValueMap['_'] = $"{ShiftPercentCharacter}O";
		asciiToValueMap['`'] = $"{ShiftPercentCharacter}W";

		// Lowercase uses the (+) shift character: +A through +Z
		for (var ch = 'a'; ch <= 'z'; ch++)
			asciiToValueMap[ch] = $"{ShiftPlusCharacter}{(char)('A' + (ch - 'a'))}";

		// More punctuation using the (%) shift character
		asciiToValueMap['{'] = $"{ShiftPercentCharacter}P";
		asciiToValueMap['|'] = $"{ShiftPercentCharacter}Q";
		asciiToValueMap['}'] = $"{ShiftPercentCharacter}R";
		asciiToValueMap['~'] = $"{ShiftPercentCharacter}S";
		asciiToValueMap['\x7F'] = $"{ShiftPercentCharacter}T"; // DEL

		return asciiToValueMap;
	});

	/// <summary>
	/// Gets the example value for the symbology's value.
	/// </summary>
	public override string ExampleValue => "abc-123";

	/// <summary>
	/// Gets the name of the symbology.
	/// </summary>
	public override string Name => "Code 93 Extended";

	/// <summary>
	/// Performs any preprocessing for the specified character before it is encoded.
	/// </summary>
	/// <param name="ch">The character.</param>
	/// <returns>
	/// The preprocessed value.
	/// </returns>
	protected override string PreprocessCharacter(char ch)
	{
		// Characters missing from the map pass through unchanged for the base validation to judge.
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

		// Check for non-ASCII characters (Code 93 extended only supports ASCII 0-127)
		var unsupportedChar = value.FirstOrDefault(ch => ch > 127);
		// FirstOrDefault returns '\0' when no match is found, which is also the default this tests
		// against.
		if (unsupportedChar != default)
			return BarcodeValidationResult.Error(value,
				$"The {Name} symbology only supports ASCII characters (0-127). Character '{unsupportedChar}' (U+{(int)unsupportedChar:X4}) is not supported.");

		// The base check then sees the mapped output, shift characters included.
		return base.Validate(value);
	}
}
