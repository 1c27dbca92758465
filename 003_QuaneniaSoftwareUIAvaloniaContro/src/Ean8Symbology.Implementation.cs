/*
 * Checks and encodes 7- or 8-digit EAN-8 values as linear barcode instructions. Validate accepts
 * only ASCII digits, requires 7 or 8 of them, and checks a given eighth digit against
 * CalculateCheckDigit. CreateRenderData validates the value and the supplement, and pads 7 digits
 * with the check digit. It then emits the start guard, four left digits, the centre guard, four
 * right digits, the end guard and an optional supplement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the EAN-8 symbology that can be rendered with a barcode.
/// </summary>
/// <remarks>
/// See <a href="https://en.wikipedia.org/wiki/EAN-8">EAN-8 on Wikipedia</a>
/// </remarks>
public class Ean8Symbology : EanUpcSymbologyBase {
	
	/// <summary>
	/// Initializes a new instance of the <see cref="Ean8Symbology"/> class.
	/// </summary>
	public Ean8Symbology() {
		this.BarHeight = 55.208.Round();
	}
	
	/// <inheritdoc />
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request, nameof(request));
		
		var value = request.Value;
		var validationResult = Validate(value);
		// Validation has to succeed here, because the loops below index positions 0 to 7 directly.
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);
		
		// The supplement is validated only after the main value, and any error is attached to the
		// main value.
		var supplementValidationMessage = ValidateSupplement(request.SupplementValue);
		if (supplementValidationMessage != null)
			return this.CreateRenderDataForValidationError(request, BarcodeValidationResult.Error(value, supplementValidationMessage));

		// Add checksum digit (if necessary)
		var encodedValue = value;
		// A 7-digit value gains its check digit, so the right-hand loop always has an index 7 to
		// read.
		if (encodedValue.Length == 7)
			encodedValue += CalculateCheckDigit(encodedValue);
		
		// Encode
		var instructions = new List<LinearBarcodeSymbologyInstruction>();
		
		// Insert injected start guard
		AddInstructions(instructions, [
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd,
		]);

		// Insert left characters
		for (var index = 0; index <= 3; ++index) {
			var digit = encodedValue[index] - '0';
			// Unlike EAN-13, there is no leading parity digit, so the left half always uses L
			// patterns.
			var pattern = LPatterns[digit];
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
		for (var index = 4; index <= 7; ++index) {
			var digit = encodedValue[index] - '0';
			// Index 7 is the check digit, so it is drawn like any other right-hand digit.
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

		// A null result means nothing is appended after the end guard.
		var effectiveSupplementValue = GetEffectiveSupplementValue(request.SupplementValue);
		if (effectiveSupplementValue != null)
			AddSupplementInstructions(instructions, effectiveSupplementValue);

		// For the example value, the grouped form is "5512 3457".
		var displayValue = this.ValueAlignment == LinearBarcodeValueAlignment.CharactersAlignedWithBars
			? encodedValue
			: $"{encodedValue.Substring(0, 4)} {encodedValue.Substring(4, 4)}";

		return this.CreateRenderDataCore(request, validationResult, instructions, displayValue, effectiveSupplementValue);
	}

	/// <inheritdoc />
	public override string ExampleValue => "55123457";

	/// <inheritdoc />
	public override string Name => "EAN-8";

	/// <inheritdoc />
	public override BarcodeValidationResult Validate(string? value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");
		
		var invalidChar = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!value.All(char.IsAsciiDigit))
			return BarcodeValidationResult.Error(value, $"The {Name} symbology only supports digits (0-9). The character '{invalidChar}' (U+{(int)invalidChar:X4}) is not supported.");
		
		// This runs after the digit check, so a value with a letter reports the character rather
		// than its length.
		if (value.Length < 7 || value.Length > 8)
			return BarcodeValidationResult.Error(value, $"The {Name} symbology requires 7 or 8 digits, but the value has {value.Length} digit(s).");
		
		if (value.Length == 8) {
			// value[..7] takes the first seven digits. A mismatch reports both the expected and
			// the found digit.
			var checkDigit = CalculateCheckDigit(value[..7]);
			if (value[7] != checkDigit)
				return BarcodeValidationResult.Error(value, $"The {Name} check digit is invalid. Expected '{checkDigit}' but found '{value[7]}'.");
		}
		
		// The value is returned unchanged; CreateRenderData adds a missing check digit itself.
		return BarcodeValidationResult.Success(value);
	}
	
}
