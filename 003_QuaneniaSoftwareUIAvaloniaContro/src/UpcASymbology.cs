/*
 * Checks a UPC-A value and turns it into linear barcode instructions and display text.
 * CreateRenderData first runs Validate and then the inherited supplement check. Either failure
 * returns error render data instead of throwing; only a null request throws. An 11-digit value
 * gets its check digit appended, so the encoding steps always work on 12 digits. The instructions
 * run in this order: start guard, six L-pattern digits, centre guard, six R-pattern digits, end
 * guard, then an optional supplement, all handed to CreateRenderDataCore.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using AvaloniaExtensions = QuaneniaSoftware.Extensions.DoubleExtensions;

/// <summary>
/// Represents the UPC-A linear barcode symbology.
/// </summary>
public class UpcASymbology : EanUpcSymbologyBase {

	/// <summary>
	/// Initializes a new instance of the <see cref="UpcASymbology"/> class.
	/// </summary>
	public UpcASymbology() {
		this.BarHeight = AvaloniaExtensions.Round(69.16, QuaneniaSoftware.RoundMode.HalfToPositiveInfinity);
	}

	/// <inheritdoc/>
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request, nameof(request));

		var rawValue = request.Value;
		var validationResult = this.Validate(rawValue);
		// A valid result with a null or empty value is also treated as an error, so the indexing
		// below never sees a short string.
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		// Supplement validation
		var supplementError = this.ValidateSupplement(request.SupplementValue);
		if (supplementError is not null)
			return this.CreateRenderDataForValidationError(request, BarcodeValidationResult.Error(rawValue, supplementError));
		// From here the value is 11 or 12 ASCII digits, because Validate rejected every other
		// length and character.
		var value = rawValue;

		// Calculate and append check digit if value is 11 digits
		if (value.Length == 11) {
			var checkDigit = EanUpcSymbologyBase.CalculateCheckDigit(value);
			// After this append the value has exactly 12 characters, which covers indices 0 to 11
			// used by the two digit loops and the rendered text.
			value = value + checkDigit;
		}

		var instructions = new List<LinearBarcodeSymbologyInstruction>();

		// First guard bar
		LinearBarcodeSymbologyBase.AddInstructions(instructions,
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd
			);

		// First 6 digits using L-pattern encoding
		for (var index = 0; index <= 5; index++) {
			// Subtracting '0' yields 0 to 9 because only ASCII digits passed validation, so the
			// result is a valid index into the pattern table.
			var digit = value[index] - '0';
			var pattern = EanUpcSymbologyBase.LPatterns[digit];
			EanUpcSymbologyBase.AddDigitInstructions(instructions, pattern);
		}

		// Center guard
		LinearBarcodeSymbologyBase.AddInstructions(instructions,
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.GuardEnd
			);

		// Last 6 digits using R-pattern encoding
		for (var index = 6; index <= 11; index++) {
			// Indices 6 to 11 cover the right half, including the check digit at index 11.
			var digit = value[index] - '0';
			var pattern = EanUpcSymbologyBase.RPatterns[digit];
			EanUpcSymbologyBase.AddDigitInstructions(instructions, pattern);
		}

		// Second guard bar
		LinearBarcodeSymbologyBase.AddInstructions(instructions,
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd
			);

		var supplementValue = EanUpcSymbologyBase.GetEffectiveSupplementValue(request.SupplementValue);
		// GetEffectiveSupplementValue may return null, in which case the symbol ends at the end
		// guard and null is passed on as the supplement.
		if (supplementValue is not null)
			EanUpcSymbologyBase.AddSupplementInstructions(instructions, supplementValue);

		// With any other alignment the 12 digits are split into groups, so "012345678905" is shown
		// as "0 12345 67890 5".
		var renderedValue = this.ValueAlignment == LinearBarcodeValueAlignment.CharactersAlignedWithBars
			? value
			: $"{value[0]} {value.Substring(1, 5)} {value.Substring(6, 5)} {value[11]}";

		// Return the render data
		return this.CreateRenderDataCore(request, validationResult, instructions, renderedValue, supplementValue);
	}

	/// <inheritdoc/>
	public override string ExampleValue => "012345678905";

	/// <inheritdoc/>
	public override string Name => "UPC-A";

	/// <inheritdoc/>
	public override BarcodeValidationResult Validate(string value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// Only digits are accepted
		var invalidChar = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		// invalidChar is computed before this test but only used in the message, where it holds
		// the first non-digit found.
		if (!value.All(char.IsAsciiDigit))
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports digits (0-9). The character '{invalidChar}' (U+{(int)invalidChar:X4}) is not supported.");

		// Must be 11 or 12 digits
		if (value.Length < 11 || value.Length > 12)
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires 11 or 12 digits, but the value has {value.Length} digit(s).");

		// If 12 digits, verify check digit
		if (value.Length == 12) {
			// The expected check digit is recomputed from the first 11 digits and compared with
			// the supplied twelfth one, so a wrong check digit is rejected.
			var expectedCheckDigit = EanUpcSymbologyBase.CalculateCheckDigit(value.Substring(0, 11));
			if (value[11] != expectedCheckDigit)
				return BarcodeValidationResult.Error(value, $"The {this.Name} check digit is invalid. Expected '{expectedCheckDigit}' but found '{value[11]}'.");
		}

		return BarcodeValidationResult.Success(value);
	}
}
