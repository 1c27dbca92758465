namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

/// <summary>
/// Provides GS1 mod 10 check digit calculation for barcode symbologies.
/// </summary>
internal static class BarcodeChecksumHelper {
	/// <summary>
	/// Calculates the GS1 mod 10 check digit for the specified data string.
	/// </summary>
	/// <param name="value">The data string (digits only, without check digit), where the last character is closest to the check digit.</param>
	/// <returns>The calculated check digit character ('0'-'9').</returns>
	public static char CalculateGS1CheckDigit(string value) {
		var sum = 0;
		for (var index = 0; index < value.Length; index++) {
			// Callers must pass digits only; any other character produces a wrong digit value
			// rather than an error.
			var digitValue = value[index] - '0';

			// Weight alternates 3/1 from right to left; the character at the
			// last position is the first data character before the check digit.
			var positionFromRight = value.Length - 1 - index;
			// The rightmost data digit gets weight 3, for example "01234567890" sums to 85, giving
			// check digit 5.
			var weight = positionFromRight % 2 == 0 ? 3 : 1;

			sum += digitValue * weight;
		}

		// The outer % 10 maps a sum already divisible by 10 to 0 instead of 10.
		var checkDigitValue = (10 - (sum % 10)) % 10;
		return (char)('0' + checkDigitValue);
	}
}
