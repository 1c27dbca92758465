/*
 * Supplies the shared encoding pieces that EAN/UPC symbologies build their instruction lists from.
 * AddDigitInstructions turns one seven-bit digit pattern into run-length bar and space
 * instructions wrapped in character markers. AddSupplementInstructions first picks a parity word
 * from the supplement digits. It then emits a separating gap and guard delimiters, and for each
 * digit chooses the L or G table by one parity bit before calling AddDigitInstructions. The
 * encoder assumes two or five ASCII digits, which is the input ValidateSupplement accepts.
 */
using System.Globalization;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Base class for EAN/UPC symbology types.
/// </summary>
public abstract class EanUpcSymbologyBase : LinearBarcodeSymbologyBase
{
	/// <summary>
	/// Each table holds one byte per digit and is indexed by the digit value; AddDigitInstructions
	/// reads only the low seven bits of an entry.
	/// </summary>
	internal static readonly byte[] LPatterns = [0x0D, 0x19, 0x13, 0x3D, 0x23, 0x31, 0x2F, 0x3B, 0x37, 0x0B];
	internal static readonly byte[] GPatterns = [0x27, 0x33, 0x1B, 0x21, 0x1D, 0x39, 0x05, 0x11, 0x09, 0x17];
	internal static readonly byte[] RPatterns = [0x72, 0x66, 0x6C, 0x42, 0x5C, 0x4E, 0x50, 0x44, 0x48, 0x74];

	internal static readonly byte[] Ean13ParityPatterns = [0x00, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A];
	internal static readonly byte[] UpcEParityPatterns0 = [0x07, 0x0B, 0x0D, 0x0E, 0x13, 0x19, 0x1C, 0x15, 0x16, 0x1A];
	internal static readonly byte[] UpcEParityPatterns1 = [0x38, 0x34, 0x32, 0x31, 0x2C, 0x26, 0x23, 0x2A, 0x29, 0x25];

	/// <summary>
	/// Indexed by the two-digit supplement value modulo 4; the low two bits, highest first, choose
	/// G (set) or L (clear) for the two digits.
	/// </summary>
	internal static readonly byte[] Supplement2ParityPatterns = [0x00, 0x01, 0x02, 0x03];
	/// <summary>
	/// Indexed by the five-digit weighted checksum 0 to 9; the low five bits, highest first, choose
	/// G (set) or L (clear) for digits one to five.
	/// </summary>
	internal static readonly byte[] Supplement5ParityPatterns = [0x18, 0x14, 0x12, 0x11, 0x0C, 0x06, 0x03, 0x0A, 0x09, 0x05];

	/// <summary>
	/// Initializes a new instance of <see cref="EanUpcSymbologyBase"/>.
	/// </summary>
	protected EanUpcSymbologyBase()
	{
		// Sets EanUpc alignment for every derived symbology at construction.
		this.ValueAlignment = LinearBarcodeValueAlignment.EanUpc;
	}

	internal static void AddDigitInstructions(IList<LinearBarcodeSymbologyInstruction> instructionSet, byte pattern)
	{
		instructionSet.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);

		// Bit 6 starts the first run, then bits 5 to 0 are scanned, with a 1 bit meaning bar. A
		// change of colour flushes the finished run, so hypothetical bits 0110011 give Space1,
		// Bar2, Space2, Bar2, the last run being flushed after the loop. A run longer than four
		// modules throws InvalidOperationException.
		var currentIsBar = ((pattern >> 6) & 1) == 1;
		var currentRunLength = 1;
		for (var i = 5; i >= 0; i--)
		{
			var isBar = ((pattern >> i) & 1) == 1;
			if (isBar == currentIsBar)
				currentRunLength++;
			else
			{
				instructionSet.Add(currentRunLength switch
				{
					1 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar1 : LinearBarcodeSymbologyInstruction.Space1,
					2 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar2 : LinearBarcodeSymbologyInstruction.Space2,
					3 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar3 : LinearBarcodeSymbologyInstruction.Space3,
					4 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar4 : LinearBarcodeSymbologyInstruction.Space4,
					_ => throw new System.InvalidOperationException($"Unexpected run length: {currentRunLength}"),
				});
				currentIsBar = isBar;
				currentRunLength = 1;
			}
		}

		if (currentRunLength > 0)
		{
			instructionSet.Add(currentRunLength switch
			{
				1 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar1 : LinearBarcodeSymbologyInstruction.Space1,
				2 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar2 : LinearBarcodeSymbologyInstruction.Space2,
				3 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar3 : LinearBarcodeSymbologyInstruction.Space3,
				4 => currentIsBar ? LinearBarcodeSymbologyInstruction.Bar4 : LinearBarcodeSymbologyInstruction.Space4,
				_ => throw new System.InvalidOperationException($"Unexpected run length: {currentRunLength}"),
			});
		}

		instructionSet.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
	}

	private protected static void AddSupplementInstructions(IList<LinearBarcodeSymbologyInstruction> instructionSet, string supplementValue)
	{
		var supplementDigits = supplementValue.Length;
		byte parityPattern;
		// Two-digit supplements use their numeric value mod 4, so "34" gives 34 % 4 = 2.
		if (supplementDigits == 2)
		{
			var indexValue = int.Parse(supplementValue, CultureInfo.InvariantCulture);
			parityPattern = Supplement2ParityPatterns[indexValue % 4];
		}
		else
		{
			// Weights 3 and 9 alternate from the first digit: "12345" gives 3+18+9+36+15 = 81, so
			// the index is 81 % 10 = 1. Any length other than two takes this branch and reads
			// exactly five characters.
			var checksum = 0;
			for (var i = 0; i < 5; i++)
			{
				var digit = supplementValue[i] - '0';

				// 1,3,5,7,9 = multiply by 3, 2,4,6,8,0 = multiply by 9
				checksum += digit * ((i % 2) == 0 ? 3 : 9);
			}

			checksum %= 10;

			parityPattern = Supplement5ParityPatterns[checksum];
		}

		instructionSet.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
		// A twelve-module blank, marked as a delimiter, separates the supplement from the main
		// symbol.
		for (var i = 0; i < 12; i++)
			instructionSet.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructionSet.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);
		instructionSet.Add(LinearBarcodeSymbologyInstruction.SupplementStart);

		for (var i = 0; i < supplementDigits; i++)
		{
			var digit = supplementValue[i] - '0';

			// The first digit is preceded by the supplement start guard and each later digit by a
			// two-module separator. All of these are wrapped as delimiters rather than encoded
			// characters.
			if (i == 0)
			{
				AddInstructions(instructionSet,
					LinearBarcodeSymbologyInstruction.DelimiterStart,
					LinearBarcodeSymbologyInstruction.Space1,
					LinearBarcodeSymbologyInstruction.Bar1,
					LinearBarcodeSymbologyInstruction.Space1,
					LinearBarcodeSymbologyInstruction.Bar1,
					LinearBarcodeSymbologyInstruction.Bar1,
					LinearBarcodeSymbologyInstruction.DelimiterEnd);
			}
			else
			{
				AddInstructions(instructionSet,
					LinearBarcodeSymbologyInstruction.DelimiterStart,
					LinearBarcodeSymbologyInstruction.Space1,
					LinearBarcodeSymbologyInstruction.Bar1,
					LinearBarcodeSymbologyInstruction.DelimiterEnd);
			}

			// Digit i tests bit (digits - 1 - i), so the first digit reads the highest bit in use;
			// with five digits, digit 0 reads bit 4.
			var mask = 1 << (supplementDigits - 1 - i);
			var pattern = (parityPattern & mask) == mask
				? GPatterns[digit]
				: LPatterns[digit];

			AddDigitInstructions(instructionSet, pattern);
		}

		instructionSet.Add(LinearBarcodeSymbologyInstruction.SupplementEnd);
	}

	internal static char CalculateCheckDigit(string value)
	{
		// GS1 weighted checksum with right-to-left alternating x3/x1
		return BarcodeChecksumHelper.CalculateGS1CheckDigit(value);
	}

	/// <summary>
	/// Null and empty both become null, so callers test only one value for an absent supplement.
	/// </summary>
	private protected static string? GetEffectiveSupplementValue(string supplementValue)
	{
		if (string.IsNullOrEmpty(supplementValue))
			return null;

		return supplementValue;
	}

	/// <summary>
	/// Validates the specified supplement value.
	/// </summary>
	/// <param name="supplementValue">The value to validate.</param>
	/// <returns><c>null</c> if the specified value is valid; otherwise, a string containing the error message.</returns>
	public virtual string? ValidateSupplement(string supplementValue)
	{
		if (string.IsNullOrEmpty(supplementValue))
			return null;

		// Computed before the check but only reported when some character is not an ASCII digit.
		// The digit check runs before the length check, so "1a" reports the bad character rather
		// than the length.
		var invalidCharacter = supplementValue.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!supplementValue.All(char.IsAsciiDigit))
			return $"The supplement value must contain only digits (0-9). The character '{invalidCharacter}' (U+{(int)invalidCharacter:X4}) is not supported.";
		if (supplementValue.Length is not 2 and not 5)
			return $"The supplement value must be 2 or 5 digits, but the value has {supplementValue.Length} digit(s).";

		return null;
	}
}
