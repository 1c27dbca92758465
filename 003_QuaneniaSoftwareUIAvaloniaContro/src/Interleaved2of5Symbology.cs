using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;
using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the Interleaved 2 of 5 symbology.
/// </summary>
public class Interleaved2of5Symbology : LinearBarcodeSymbologyBase
{
	/// <summary>
	/// Five bits per digit, most significant first; a set bit is a wide element. Each digit has
	/// exactly two wide elements.
	/// </summary>
	private static readonly byte[] DigitPatterns = [
		0b00110,
		0b10001,
		0b01001,
		0b11000,
		0b00101,
		0b10100,
		0b01100,
		0b00011,
		0b10010,
		0b01010,
	];

	private Interleaved2of5BearerBarKind bearerBarKind = Interleaved2of5BearerBarKind.None;
	private double bearerBarWidth = 4.0;
	private bool isChecksumEnabled;
	private double wideToNarrowRatio = 2.5;

	/// <summary>
	/// A prepended zero at index 0 is marked as a checksum character, like the appended checksum at
	/// the end, so neither is treated as a visible data digit.
	/// </summary>
	private static bool IsChecksumDigit(int symbolIndex, bool prependIsChecksumDigit, string rawValue, bool isChecksumEnabled)
		=> (prependIsChecksumDigit && symbolIndex == 0)
		|| (isChecksumEnabled && symbolIndex == rawValue.Length - 1);

	private void AddBearerBars(BarcodeRenderData borderRenderData)
	{
		var bearerBarKind = this.BearerBarKind;
		if (bearerBarKind == Interleaved2of5BearerBarKind.None)
			return;

		var bearerBarWidth = this.BearerBarWidth;
		if (bearerBarWidth <= 0)
			return;

		if (borderRenderData.Modules.Count == 0)
			return;

		// Bearer bars are drawn inside the quiet zone. Using the margin that already includes
		// bearer width would offset them by their own width.
		var margin = this.QuietZoneThickness; // NOTE: Not GetMargin(), which would include bearer bars

		// The horizontal bars sit just above the top and below the bottom of the existing modules.
		// For this reason, they must be added after CreateRenderDataCore has placed the bars.
		var barcodeTop = borderRenderData.Modules.Min(m => m.Bounds.Top);
		var barcodeBottom = borderRenderData.Modules.Max(m => m.Bounds.Bottom);
		borderRenderData.Modules.Add(new(
			new(
				margin.Left,
				barcodeTop - bearerBarWidth,
				(borderRenderData.Size.Width - margin.Left - margin.Right).ClampToNonnegative(),
				bearerBarWidth),
			BarcodeModuleKind.Data));

		borderRenderData.Modules.Add(new(
			new(
				margin.Left,
				barcodeBottom,
				(borderRenderData.Size.Width - margin.Left - margin.Right).ClampToNonnegative(),
				bearerBarWidth),
			BarcodeModuleKind.Data));

		// The vertical bars span only the symbol height; the horizontal bars cover the corners.
		if (bearerBarKind == Interleaved2of5BearerBarKind.Rectangle)
		{
			borderRenderData.Modules.Add(new(
				new(
					margin.Left,
					barcodeTop,
					bearerBarWidth,
					(barcodeBottom - barcodeTop).ClampToNonnegative()),
				BarcodeModuleKind.Data));

			borderRenderData.Modules.Add(new(
				new(
					borderRenderData.Size.Width - margin.Right - bearerBarWidth,
					barcodeTop,
					bearerBarWidth,
					(barcodeBottom - barcodeTop).ClampToNonnegative()),
				BarcodeModuleKind.Data));
		}
	}

	/// <summary>
	/// Gets or sets a value indicating the kind of bearer bars.
	/// </summary>
	public Interleaved2of5BearerBarKind BearerBarKind
	{
		get => this.bearerBarKind;
		set => SetProperty(ref this.bearerBarKind, value);
	}

	/// <summary>
	/// Gets or sets a value indicating the bearer bar width.
	/// </summary>
	public double BearerBarWidth
	{
		get => this.bearerBarWidth;
		set => SetProperty(ref this.bearerBarWidth, value);
	}

	/// <summary>
	/// Calculates the checksum digit for the specified value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>The checksum digit.</returns>
	protected virtual char CalculateChecksumDigit(string value)
		=> BarcodeChecksumHelper.CalculateGS1CheckDigit(value);

	private static void AddSymbol(List<LinearBarcodeSymbologyInstruction> instructions, int digit1, int digit2, bool isDigit1ChecksumDigit, bool isDigit2ChecksumDigit)
	{
		var digit1Pattern = DigitPatterns[digit1];
		var digit2Pattern = DigitPatterns[digit2];

		instructions.Add(isDigit1ChecksumDigit ? LinearBarcodeSymbologyInstruction.ChecksumCharacterStart : LinearBarcodeSymbologyInstruction.EncodedCharacterStart);

		// The first digit of a pair is encoded in the bars and the second in the spaces,
		// interleaved element by element.
		for (var i = 4; i >= 0; i--)
		{
			var digit1Bit = ((digit1Pattern >> i) & 1) == 1;
			instructions.Add(digit1Bit ? LinearBarcodeSymbologyInstruction.Bar2 : LinearBarcodeSymbologyInstruction.Bar1);

			// The character boundary is moved partway through the pair so each digit's span covers
			// part of the interleaved pattern. It falls after the third bar, before the third
			// space.
			if (i == 2)
			{
				instructions.Add(isDigit1ChecksumDigit ? LinearBarcodeSymbologyInstruction.ChecksumCharacterEnd : LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
				instructions.Add(isDigit2ChecksumDigit ? LinearBarcodeSymbologyInstruction.ChecksumCharacterStart : LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
			}

			var digit2Bit = ((digit2Pattern >> i) & 1) == 1;
			instructions.Add(digit2Bit ? LinearBarcodeSymbologyInstruction.Space2 : LinearBarcodeSymbologyInstruction.Space1);
		}

		instructions.Add(isDigit2ChecksumDigit ? LinearBarcodeSymbologyInstruction.ChecksumCharacterEnd : LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
	}

	/// <summary>
	/// Gets or sets a value indicating if a checksum is added to the value.
	/// </summary>
	public bool IsChecksumEnabled
	{
		get => this.isChecksumEnabled;
		set => SetProperty(ref this.isChecksumEnabled, value);
	}

	/// <inheritdoc/>
	public override BarcodeValidationResult Validate(string value)
	{
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		var invalidCharacter = value.FirstOrDefault(ch => !char.IsAsciiDigit(ch));
		if (!value.All(char.IsAsciiDigit))
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology only supports digits (0-9). The character '{invalidCharacter}' (U+{(int)invalidCharacter:X4}) is not supported.");

		// The checksum, if enabled, adds one digit, so parity is judged on the final count. For
		// example, "1234" with the checksum on gives 5 digits, so a zero is prepended.
		var symbolCountWithPossibleChecksum = value.Length;
		if (this.IsChecksumEnabled)
			symbolCountWithPossibleChecksum++;
		if (symbolCountWithPossibleChecksum % 2 != 0)
		{
			// If there are an odd number of symbols (including possible checksum),
			// a leading zero is automatically prepended during encoding,
			// so warn the user instead of erroring.
			return BarcodeValidationResult.Warning(
				"0" + value,
				$"The {this.Name} symbology requires an even number of digits. A leading zero was prepended automatically.");
		}

		return BarcodeValidationResult.Success(value);
	}

	/// <summary>
	/// Gets or sets a value indicating the wide to narrow ratio.
	/// </summary>
	public double WideToNarrowRatio
	{
		get => this.wideToNarrowRatio;
		set => SetProperty(ref this.wideToNarrowRatio, value);
	}

	/// Gets the example value for the barcode.
	public override string ExampleValue => "12345670";

	/// <inheritdoc/>
	public override Thickness GetMargin()
			=> new(
				this.QuietZoneThickness.Left + ((this.BearerBarKind == Interleaved2of5BearerBarKind.Rectangle) ? this.BearerBarWidth : 0),
				this.QuietZoneThickness.Top + ((this.BearerBarKind != Interleaved2of5BearerBarKind.None) ? this.BearerBarWidth : 0),
				this.QuietZoneThickness.Right + ((this.BearerBarKind == Interleaved2of5BearerBarKind.Rectangle) ? this.BearerBarWidth : 0),
				this.QuietZoneThickness.Bottom + ((this.BearerBarKind != Interleaved2of5BearerBarKind.None) ? this.BearerBarWidth : 0));

	/// Gets the name of the symbology.
	public override string Name => "Interleaved 2 of 5";

	/// <inheritdoc/>
	protected override double GetModulesWidth(int moduleCount)
	{
		// Only narrow (1) and wide (2) elements occur in this symbology; wide width scales with
		// WideToNarrowRatio.
		return moduleCount switch
		{
			0 => 0,
			1 => 1,
			2 => this.WideToNarrowRatio,
			_ => throw new ArgumentOutOfRangeException(nameof(moduleCount)),
		};
	}

	/// Gets a value indicating whether all digits are visible in the barcode.
	protected virtual bool AreAllDigitsVisible => false;

	/// <inheritdoc/>
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request)
	{
		ArgumentNullException.ThrowIfNull(request);

		var rawValue = request.Value;
		var validation = Validate(rawValue);

		if (!validation.IsValid || string.IsNullOrEmpty(validation.Value))
			return this.CreateRenderDataForValidationError(request, validation);

		// Add the checksum digit if needed
		if (this.IsChecksumEnabled)
		{
			// The checksum is computed on the unpadded value, before any leading zero is added.
			var checksumDigit = this.CalculateChecksumDigit(rawValue);
			if (checksumDigit != '\0')
				rawValue += checksumDigit;
		}

		// Add a leading zero if needed so digits can be encoded in pairs
		var prependIsChecksumDigit = rawValue.Length % 2 != 0;
		if (prependIsChecksumDigit)
			rawValue = "0" + rawValue;

		var instructions = new List<LinearBarcodeSymbologyInstruction>();
		var hasBearerBars = this.BearerBarKind != Interleaved2of5BearerBarKind.None;

		// Add first bearer bar pattern
		if (hasBearerBars)
		{
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			// Ten narrow spaces reserve room between the vertical bearer bars and the start or
			// stop pattern.
			for (var i = 0; i < 10; i++)
				instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);
		}

		// Add the start sequence which is described as a delimiter (bar-space-bar-space)
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.Bar1);
		instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructions.Add(LinearBarcodeSymbologyInstruction.Bar1);
		instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

		// Add content digit pairs
		var areAllDigitsVisible = this.AreAllDigitsVisible;
		// rawValue length is even here, so i + 1 is always in range.
		for (var i = 0; i < rawValue.Length; i += 2)
		{
			var digit1 = rawValue[i] - '0';
			var digit2 = rawValue[i + 1] - '0';

			var isDigit1ChecksumDigit = !areAllDigitsVisible && IsChecksumDigit(i, prependIsChecksumDigit: prependIsChecksumDigit, rawValue: rawValue, isChecksumEnabled: this.IsChecksumEnabled);
			var isDigit2ChecksumDigit = !areAllDigitsVisible && IsChecksumDigit(i + 1, prependIsChecksumDigit: prependIsChecksumDigit, rawValue: rawValue, isChecksumEnabled: this.IsChecksumEnabled);
			AddSymbol(instructions, digit1, digit2, isDigit1ChecksumDigit: isDigit1ChecksumDigit, isDigit2ChecksumDigit: isDigit2ChecksumDigit);
		}

		// Add the end sequence which is described as a delimiter (wide bar-space-bar)
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.Bar2);
		instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructions.Add(LinearBarcodeSymbologyInstruction.Bar1);
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

		// Add second bearer bar pattern
		if (hasBearerBars)
		{
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			for (var i = 0; i < 10; i++)
				instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);
		}

		// Use checksum-inclusive value for human-readable display when digits are shown inline
		var displayValue = areAllDigitsVisible ? rawValue : request.Value;

		var renderData = this.CreateRenderDataCore(
			request,
			validation,
			instructions,
			displayValue);

		// Add bearer bars
		if (hasBearerBars)
			this.AddBearerBars(renderData);

		return renderData;
	}
}
