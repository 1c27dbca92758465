namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Represents the properties of the Interleaved 2 of 5 symbology with 14 characters.
/// </summary>
public class Itf14Symbology : Interleaved2of5Symbology {
	/// <summary>
	/// Initializes a new instance of the <see cref="Itf14Symbology"/> class.
	/// </summary>
	public Itf14Symbology() {
		this.BearerBarKind = Interleaved2of5BearerBarKind.Rectangle;
		this.IsChecksumEnabled = true;
	}

	/// <summary>
	/// Gets a value indicating whether all digits are visible.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if all digits are visible; otherwise, <see langword="false" />.
	/// </value>
	protected override bool AreAllDigitsVisible => true;

	/// <summary>
	/// Calculates the check digit of the specified value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>A <see cref="char"/> representing the check digit.</returns>
	protected override char CalculateChecksumDigit(string value) {
		// A 14-character value already carries its check digit, so only shorter values are passed
		// to the base calculation.
		if (value.Length != 14) {
			return base.CalculateChecksumDigit(value);
		}

		// The null character means no digit should be appended to a 14-digit value.
		return '\0';
	}

	/// <summary>
	/// Gets an example value of the symbology, that can be used for preview.
	/// </summary>
	/// <value>An example value.</value>
	public override string ExampleValue => "0001234567890";

	/// <summary>
	/// Gets the name of the symbology.
	/// </summary>
	/// <value>The name of the symbology.</value>
	public override string Name => "ITF-14";

	/// <summary>
	/// Validates the specified value.
	/// </summary>
	/// <param name="value">The value to validate.</param>
	/// <returns>A <see cref="BarcodeValidationResult"/> that represents the result of the operation.</returns>
	public override BarcodeValidationResult Validate(string value) {
		if (string.IsNullOrEmpty(value)) {
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");
		}

		// Rejected because a 13-digit value depends on the calculated check digit to reach 14
		// digits.
		if (!this.IsChecksumEnabled) {
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires checksum validation enabled.");
		}

		var invalidChar = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!value.All(char.IsAsciiDigit)) {
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports digits (0-9). The character '{invalidChar}' (U+{(int)invalidChar:X4}) is not supported.");
		}

		// The digit check runs first, so the length is counted in digits.
		if (value.Length < 13 || value.Length > 14) {
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires 13 or 14 digits, but the value has {value.Length} digit(s).");
		}

		if (value.Length == 14) {
			// The check digit is computed from the first 13 digits; since that input is shorter
			// than 14, the base calculation is used.
			var checksumDigit = this.CalculateChecksumDigit(value[..^1]);
			if (value[^1] != checksumDigit) {
				return BarcodeValidationResult.Error(value, $"The {this.Name} check digit is invalid. Expected '{checksumDigit}' but found '{value[^1]}'.");
			}
			else {
				return BarcodeValidationResult.Success(value);
			}
		}
		else {
			// A 13-digit value has its check digit calculated and appended.
			return BarcodeValidationResult.Success(value);
		}
	}
}
