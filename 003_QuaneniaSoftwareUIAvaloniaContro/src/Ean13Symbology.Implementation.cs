/*
 * Checks and encodes 12- or 13-digit EAN-13 values as a list of linear barcode instructions.
 * Validate accepts only ASCII digits, requires 12 or 13 of them, and for 13 digits compares the
 * last one with CalculateCheckDigit of the first 12. CreateRenderData runs Validate again, then
 * checks the supplement, and appends the check digit when the value has 12 digits. It then emits,
 * in order: an empty marker pair for the leading digit, the start guard, six left digits, the
 * centre guard, six right digits, the end guard and an optional supplement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the EAN-13 symbology that can be rendered with a barcode.
/// </summary>
/// <remarks>
/// See <a href="https://en.wikipedia.org/wiki/International_Article_Number#EAN-13">EAN-13 on Wikipedia</a>
/// </remarks>
public class Ean13Symbology : EanUpcSymbologyBase {
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Ean13Symbology"/> class.
	/// </summary>
	public Ean13Symbology() {
		this.BarHeight = 69.16.Round();
	}

	/// <inheritdoc />
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request, nameof(request));
		
		var value = request.Value;
		var validationResult = Validate(value);
		// Returning here before any indexing matters, because the loops below read positions 0 to
		// 12 and rely on Validate having ensured 12 or 13 ASCII digits.
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		// The supplement is checked only once the main value has passed, so an error in the main
		// value takes precedence; a supplement error is still reported against the main value.
		var supplementValidationMessage = ValidateSupplement(request.SupplementValue);
		if (supplementValidationMessage != null)
			return this.CreateRenderDataForValidationError(request, BarcodeValidationResult.Error(value, supplementValidationMessage));

		// Add checksum digit (if necessary)
		var encodedValue = value;
		// After this step the value always has 13 characters, which the right-hand loop needs
		// because it reads up to index 12.
		if (encodedValue.Length == 12)
			encodedValue += CalculateCheckDigit(encodedValue);
		
		// Encode
		var instructions = new List<LinearBarcodeSymbologyInstruction>();
		
		// The first digit gets no bars of its own: it only selects the parity pattern that decides
		// L or G for the left half, so it contributes an empty start/end marker pair.
		var valueDigit = encodedValue[0] - '0';
		var parityPattern = Ean13ParityPatterns[valueDigit];
		
		// Insert leading "value" digit character
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);

		// Insert injected start guard
		AddInstructions(instructions, [
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd,
		]);

		// Insert left characters
		for (var index = 1; index <= 6; ++index) {
			var digit = encodedValue[index] - '0';
			// For index 1 to 6 this reads bits 5 down to 0. For example, a pattern of 0b001011
			// gives L, L, G, L, G, G.
			var shouldUseGPatterns = ((parityPattern >> (6 - index)) & 0b1) == 0b1;  // Most significant bit maps to left-most digit
			var pattern = shouldUseGPatterns ? GPatterns[digit] : LPatterns[digit];
			AddDigitInstructions(instructions, pattern);
		}

		// Insert injected center guard
		AddInstructions(instructions, [
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.GuardEnd,
		]);

		// Insert right characters
		for (var index = 7; index <= 12; ++index) {
			// The right half always uses R patterns, and index 12 is the check digit.
			var digit = encodedValue[index] - '0';
			var pattern = RPatterns[digit];
			AddDigitInstructions(instructions, pattern);
		}

		// Insert injected end guard
		AddInstructions(instructions, [
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd,
		]);

		// When this is null, no supplement is drawn after the end guard. Otherwise the same value
		// is also passed to CreateRenderDataCore.
		var effectiveSupplementValue = GetEffectiveSupplementValue(request.SupplementValue);
		if (effectiveSupplementValue != null)
			AddSupplementInstructions(instructions, effectiveSupplementValue);

		// For the example value, the grouped form is "5 901234 123457".
		var displayValue = this.ValueAlignment == LinearBarcodeValueAlignment.CharactersAlignedWithBars
			? encodedValue
			: $"{encodedValue[0]} {encodedValue.Substring(1, 6)} {encodedValue.Substring(7, 6)}";

		return this.CreateRenderDataCore(request, validationResult, instructions, displayValue, effectiveSupplementValue);
	}

	/// <inheritdoc />
	public override string ExampleValue => "5901234123457";
	
	/// <inheritdoc />
	public override string Name => "EAN-13";
	
	/// <inheritdoc />
	public override BarcodeValidationResult Validate(string? value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");
		
		// The digit check runs before the length check, so "12a" reports the bad character rather
		// than the length.
		var invalidChar = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!value.All(char.IsAsciiDigit))
			return BarcodeValidationResult.Error(value, $"The {Name} symbology only supports digits (0-9). The character '{invalidChar}' (U+{(int)invalidChar:X4}) is not supported.");
		
		if (value.Length < 12 || value.Length > 13)
			return BarcodeValidationResult.Error(value, $"The {Name} symbology requires 12 or 13 digits, but the value has {value.Length} digit(s).");
		
		if (value.Length == 13) {
			// A 12-digit value skips this check because its check digit is computed later.
			var checkDigit = CalculateCheckDigit(value[..12]);
			if (value[12] != checkDigit)
				return BarcodeValidationResult.Error(value, $"The {Name} check digit is invalid. Expected '{checkDigit}' but found '{value[12]}'.");
		}
		
		return BarcodeValidationResult.Success(value);
	}
	
}
