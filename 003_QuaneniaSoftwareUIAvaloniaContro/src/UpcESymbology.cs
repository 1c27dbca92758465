namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using AvaloniaExtensions = QuaneniaSoftware.Extensions.DoubleExtensions;

/// <summary>
/// Represents the UPC-E zero-suppressed UPC linear barcode symbology.
/// </summary>
public class UpcESymbology : EanUpcSymbologyBase {

	/// <summary>
	/// Initializes a new instance of the <see cref="UpcESymbology"/> class.
	/// </summary>
	public UpcESymbology() {
		// Same rounding as UPC-A, applied to the shorter UPC-E default bar height.
		this.BarHeight = AvaloniaExtensions.Round(55.233, QuaneniaSoftware.RoundMode.HalfToPositiveInfinity);
	}

	/// <summary>
	/// Expands a UPC-E number system digit and six data digits into the
	/// equivalent 11-digit UPC-A value without check digit.
	/// </summary>
	private static string ExpandToUpcA(char numberSystemDigit, string sixDigits) {
		// The last of the six digits selects how zeros are reinserted; for example number system 0
		// with "123455" expands to "01234500005".
		var d3 = sixDigits[5];
		return d3 switch {
			'0' or '1' or '2' => $"{numberSystemDigit}{sixDigits[0]}{sixDigits[1]}{d3}0000{sixDigits[2]}{sixDigits[3]}{sixDigits[4]}",
			'3' => $"{numberSystemDigit}{sixDigits[0]}{sixDigits[1]}{sixDigits[2]}00000{sixDigits[3]}{sixDigits[4]}",
			'4' => $"{numberSystemDigit}{sixDigits[0]}{sixDigits[1]}{sixDigits[2]}{sixDigits[3]}00000{sixDigits[4]}",
			_ => $"{numberSystemDigit}{sixDigits[0]}{sixDigits[1]}{sixDigits[2]}{sixDigits[3]}{sixDigits[4]}0000{d3}",
		};
	}

	/// <inheritdoc/>
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request, nameof(request));

		var rawValue = request.Value;
		var validationResult = this.Validate(rawValue);
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		// Supplement validation
		var supplementError = this.ValidateSupplement(request.SupplementValue);
		if (supplementError is not null)
			return this.CreateRenderDataForValidationError(request, BarcodeValidationResult.Error(rawValue, supplementError));

		// Parse into number system, six digits, and optional check digit
		char numberSystemDigit;
		string sixDigits;
		char checkDigit;

		// Six digits carry no number system, so 0 is assumed and the check digit is computed from
		// the expanded UPC-A value.
		if (rawValue.Length == 6) {
			numberSystemDigit = '0';
			sixDigits = rawValue;
			// The pattern match always succeeds because ExpandToUpcA returns a non-null string, so
			// the '0' fallback is never taken.
			checkDigit = ExpandToUpcA(numberSystemDigit, sixDigits) is var upcAString ? EanUpcSymbologyBase.CalculateCheckDigit(upcAString) : '0';
		}
		else if (rawValue.Length == 7) {
			numberSystemDigit = rawValue[0];
			sixDigits = rawValue.Substring(1, 6);
			checkDigit = EanUpcSymbologyBase.CalculateCheckDigit(ExpandToUpcA(numberSystemDigit, sixDigits));
		}
		else {
			numberSystemDigit = rawValue[0];
			sixDigits = rawValue.Substring(1, 6);
			// Eight digits were verified in Validate, so the supplied check digit is used as is.
			checkDigit = rawValue[7];
		}

		var fullValue = $"{numberSystemDigit}{sixDigits}{checkDigit}";

		var instructions = new List<LinearBarcodeSymbologyInstruction>();

		// The check digit never appears as bars; it only selects the parity pattern, and the
		// number system picks which table is used.
		var checkDigitInt = checkDigit - '0';
		var parityByte = numberSystemDigit == '0'
			? EanUpcSymbologyBase.UpcEParityPatterns0[checkDigitInt]
			: EanUpcSymbologyBase.UpcEParityPatterns1[checkDigitInt];

		// Empty encoded character before the opening guard
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
		// The empty character pairs keep the text layout slots for the number system and check
		// digit printed outside the guards.
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);

		// Opening guard bar
		LinearBarcodeSymbologyBase.AddInstructions(instructions,
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd
			);

		// Six data digits using parity pattern from lookup table
		// Bit 5 is the first data digit, bit 0 is the last
		for (var index = 0; index < 6; index++) {
			var digit = sixDigits[index] - '0';
			var bit = 5 - index;
			// A clear bit selects the G (even) pattern and a set bit the L (odd) pattern.
			var useG = (parityByte >> bit & 1) == 0;
			var pattern = useG
				? EanUpcSymbologyBase.GPatterns[digit]		// G-pattern (even parity)
				: EanUpcSymbologyBase.LPatterns[digit];		// L-pattern (odd parity)
			EanUpcSymbologyBase.AddDigitInstructions(instructions, pattern);
		}

		// Closing guard bar
		LinearBarcodeSymbologyBase.AddInstructions(instructions,
			LinearBarcodeSymbologyInstruction.GuardStart,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.Space1,
			LinearBarcodeSymbologyInstruction.Bar1,
			LinearBarcodeSymbologyInstruction.GuardEnd
			);

		// Empty encoded character after the closing guard
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);

		var supplementValue = EanUpcSymbologyBase.GetEffectiveSupplementValue(request.SupplementValue);
		if (supplementValue is not null)
			EanUpcSymbologyBase.AddSupplementInstructions(instructions, supplementValue);

		var renderedValue = this.ValueAlignment == LinearBarcodeValueAlignment.CharactersAlignedWithBars
			? fullValue
			: $"{fullValue[0]} {fullValue.Substring(1, 6)} {fullValue[7]}";

		return this.CreateRenderDataCore(request, validationResult, instructions, renderedValue, supplementValue);
	}

	/// <inheritdoc/>
	public override string ExampleValue => "01234565";

	/// <inheritdoc/>
	public override string Name => "UPC-E";

	/// <inheritdoc/>
	public override BarcodeValidationResult Validate(string value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// Only digits are accepted
		var invalidChar = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!value.All(char.IsAsciiDigit))
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports digits (0-9). The character '{invalidChar}' (U+{(int)invalidChar:X4}) is not supported.");

		// Must be 6, 7, or 8 digits
		if (value.Length < 6 || value.Length > 8)
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires 6, 7, or 8 digits, but the value has {value.Length} digit(s).");

		// If 7 or 8 digits, first digit must be number system 0 or 1
		if (value.Length >= 7 && value[0] != '0' && value[0] != '1')
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires the number system digit to be '0' or '1', but found '{value[0]}'.");

		// If 8 digits, verify check digit
		if (value.Length == 8) {
			var numberSystemDigit = value[0];
			var sixDigits = value.Substring(1, 6);
			// The check digit is defined on the expanded UPC-A form, not on the eight UPC-E digits
			// directly.
			var expandedUpcA = ExpandToUpcA(numberSystemDigit, sixDigits);
			var expectedCheckDigit = EanUpcSymbologyBase.CalculateCheckDigit(expandedUpcA);
			if (value[7] != expectedCheckDigit)
				return BarcodeValidationResult.Error(value, $"The {this.Name} check digit is invalid. Expected '{expectedCheckDigit}' but found '{value[7]}'.");
		}

		return BarcodeValidationResult.Success(value);
	}
}
