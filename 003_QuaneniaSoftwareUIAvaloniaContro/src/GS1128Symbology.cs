using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the GS1-128 (EAN-128) symbology, which is an application of Code 128 that uses
/// FNC1 combined with Application Identifiers (AI).
/// </summary>
public class GS1128Symbology : Code128Symbology
{
	/// <inheritdoc/>
	private protected override List<Code128Symbol> EncodeSymbols(string value)
		=> Code128Symbology.EncodeAuto(GS1ApplicationIdentifierParser.GetRawValue(value), supportFnc1: true);

	/// Gets the example value for the barcode.
	public override string ExampleValue => "(01)09521234543213(17)260315";

	private protected override string GetDisplayValue(string value)
	{
		if (GS1ApplicationIdentifierParser.IsParentheticalFormat(value))
		{
			// For human-readable display, strip parentheses when characters are aligned with bars
			if (ValueAlignment != LinearBarcodeValueAlignment.CharactersAlignedWithBars)
				return value;
			// Parentheses are stripped only when characters are aligned with bars, so each shown
			// character lines up with an encoded one. Otherwise the AI brackets stay for
			// readability.
			return value.Replace("(", string.Empty).Replace(")", string.Empty);
		}

		// Raw format: strip GS separators for human-readable display
		return value.Replace(((char)0x1D).ToString(), string.Empty);
	}

	/// Gets the name of the symbology.
	public override string Name => "GS1-128";

	/// <inheritdoc/>
	public override BarcodeValidationResult Validate(string value)
	{
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		if (GS1ApplicationIdentifierParser.IsParentheticalFormat(value))
		{
			var parsedAIs = GS1ApplicationIdentifierParser.ParseApplicationIdentifiers(value);
			if (parsedAIs.Count == 0)
				return BarcodeValidationResult.Error(value, $"The {this.Name} symbology requires at least one Application Identifier (AI) in parenthetical format (e.g., \"(01)12345678901234\").");

			// Validate all characters were consumed by AI parsing (no trailing garbage)
			if (parsedAIs.Sum(s => s.AI.Length + s.Data.Length + 2) != value.Length)
				return BarcodeValidationResult.Error(value, $"The {this.Name} value contains invalid characters or malformed Application Identifiers.");

			// Validate each AI
			foreach (var aiData in parsedAIs)
			{
				// AI must be 2-4 digits
				if (aiData.AI.Length < 2 || aiData.AI.Length > 4)
					return BarcodeValidationResult.Error(value, $"The {this.Name} Application Identifier ({aiData.AI}) must be 2 to 4 digits.");

				if (string.IsNullOrEmpty(aiData.Data))
					return BarcodeValidationResult.Error(value, $"The {this.Name} Application Identifier ({aiData.AI}) has no data.");

				// Check for unsupported characters in AI data
				var aiInvalidCharacter = aiData.Data.FirstOrDefault(ch => ch > 127);
				if (aiInvalidCharacter != '\0')
					return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports ASCII characters (0-127) in AI data. Character '{aiInvalidCharacter}' (U+{(int)aiInvalidCharacter:X4}) is not supported.");
			}
		}
		else
		{
			// Raw format: strip separators and validate
			var rawValue = value.Replace(((char)0x1D).ToString(), string.Empty);
			if (string.IsNullOrEmpty(rawValue))
				return BarcodeValidationResult.Error(value, "Value cannot be empty after removing separator characters.");

			// GS separators are removed before the ASCII check. A value made only of separators is
			// rejected above as empty.
			var invalidCharacter = rawValue.FirstOrDefault(ch => ch > 127);
			if (invalidCharacter != '\0')
				return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports ASCII characters (0-127). Character '{invalidCharacter}' (U+{(int)invalidCharacter:X4}) is not supported.");
		}

		return BarcodeValidationResult.Success(value);
	}
}
