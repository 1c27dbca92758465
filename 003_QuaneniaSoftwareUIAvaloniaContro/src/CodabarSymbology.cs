using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents a Codabar symbology.
/// </summary>
public class CodabarSymbology : LinearBarcodeSymbologyBase {
	private bool areStartStopCharactersVisible = false;
	private char startCharacter = 'A';
	private char stopCharacter = 'B';
	private bool isChecksumEnabled = false;
	private double wideToNarrowRatio = 2;

	/// <summary>
	/// Encapsulates a static dictionary of encodings.
	/// </summary>
	private class CodabarEncoding {
		private readonly Dictionary<char, UInt32> characterStrings;

		/// <summary>
		/// Creates a <see cref="UInt32"/> key from an index and character string.
		/// </summary>
		/// <param name="index">The character index.</param>
		/// <param name="characterString">The character string.</param>
		private static UInt32 CreateKey(byte index, UInt16 characterString) =>
			((UInt32)index << 7) | characterString;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodabarEncoding"/> class.
		/// </summary>
		public CodabarEncoding() {
			// Each value packs the character index (0 to 19) above a 7-bit pattern; indexes 0 to
			// 15 double as checksum values and 16 to 19 are the start and stop letters.
			this.characterStrings = new Dictionary<char, UInt32>() {
				{ '0', CreateKey( 0,  3) },
				{ '1', CreateKey( 1,  6) },
				{ '2', CreateKey( 2,  9) },
				{ '3', CreateKey( 3, 96) },
				{ '4', CreateKey( 4, 18) },
				{ '5', CreateKey( 5, 66) },
				{ '6', CreateKey( 6, 33) },
				{ '7', CreateKey( 7, 36) },
				{ '8', CreateKey( 8, 48) },
				{ '9', CreateKey( 9, 72) },
				{ '-', CreateKey(10, 12) },
				{ '$', CreateKey(11, 24) },
				{ ':', CreateKey(12, 69) },
				{ '/', CreateKey(13, 81) },
				{ '.', CreateKey(14, 84) },
				{ '+', CreateKey(15, 21) },
				{ 'A', CreateKey(16, 26) },
				{ 'B', CreateKey(17, 41) },
				{ 'C', CreateKey(18, 11) },
				{ 'D', CreateKey(19, 14) },
			};
		}

		/// <summary>
		/// Gets the character string for the specified character.
		/// </summary>
		/// <param name="ch">The character to lookup.</param>
		/// <exception cref="ArgumentException">Thrown if the character is not in the dictionary.</exception>
		private UInt16 GetCharacterString(char ch) {
			if (this.characterStrings.TryGetValue(ch, out var valueFull)) {
				// Only the low 7 bits hold the element pattern; the character index sits above
				// them, so the mask strips it off.
				UInt16 mask = 0b1111_111;
				return (UInt16)(valueFull & mask);
			}
			else
				throw new ArgumentException($"Character '{ch}' (U+{((int)ch):X4}) is not supported in this symbology.", nameof(ch));
		}

		/// <summary>
		/// Appends the instructions for the character to the instructions container.
		/// </summary>
		/// <param name="instructions">The instructions container to append the instructions to.</param>
		/// <param name="ch">The character.</param>
		public void AppendInstructions(IList<LinearBarcodeSymbologyInstruction> instructions, char ch) {
			var characterString = this.GetCharacterString(ch);
			var expectEmptyRun = true;
			// Bits are read from bit 6 down to bit 0, giving seven elements per character; a set
			// bit makes the element wide (Bar2/Space2) and a clear bit narrow. Example: '0' is 3 =
			// 0000011, so the last space and last bar are wide.
			for (var i = 6; i >= 0; i--) {
				var isBittedOn = (((characterString >> i) & 0b1) == 1);
				// Elements alternate starting with a bar, so even positions from the left are bars
				// and odd positions are spaces; every character therefore begins and ends with a
				// bar.
				instructions.Add(expectEmptyRun
					? isBittedOn
						? LinearBarcodeSymbologyInstruction.Bar2
						: LinearBarcodeSymbologyInstruction.Bar1
					: isBittedOn
						? LinearBarcodeSymbologyInstruction.Space2
						: LinearBarcodeSymbologyInstruction.Space1);
				expectEmptyRun = !expectEmptyRun;
			}
		}

		/// <summary>
		/// Gets the character for the specified index.
		/// </summary>
		/// <param name="index">The character string index.</param>
		public char GetCharacter(int index) {
			// An inefficient lookup since we shouldn't need to get characters using indexes too often
			foreach (var entry in this.characterStrings) {
				// The index is stored above the 7 pattern bits, so shifting right by 7 recovers
				// it; the byte cast keeps only the low 8 bits of what remains.
				if ((byte)(entry.Value >> 7) == index)
					return entry.Key;
			}

			throw new ArgumentException($"Value '{index}' is not supported in this symbology.", nameof(index));
		}

		/// <summary>
		/// Gets the index for the specified character.
		/// </summary>
		/// <param name="ch">The character.</param>
		public byte GetCharacterIndex(char ch) {
			if (this.characterStrings.TryGetValue(ch, out var valueFull))
				return (byte)(valueFull >> 7);

			throw new ArgumentException($"Character '{ch}' (U+{((int)ch):X4}) is not supported in this symbology.", nameof(ch));
		}

		/// <summary>
		/// Determines if a particular character is valid in this symbology.
		/// </summary>
		/// <param name="ch">The character to evaluate.</param>
		public bool IsCharacterValid(char ch) => this.characterStrings.ContainsKey(ch) && !IsStartStopCharacter(ch);

		/// <summary>
		/// Determines if a particular character is a start or stop character.
		/// </summary>
		/// <param name="ch">The character to evaluate.</param>
		public static bool IsStartStopCharacter(char ch) => ch switch {
			 'A' or 'B' or 'C' or 'D' or
			 'a' or 'b' or 'c' or 'd' => true,
			 _ => false,
		};

		/// <summary>
		/// Gets the total number of entries in the encoding dictionary.
		/// </summary>
		public int Count => this.characterStrings.Count(t => !IsStartStopCharacter(t.Key));
	}
	/// <summary>
	/// Holds the static instance of the <see cref="CodabarEncoding"/> class.
	/// </summary>
	private static readonly Lazy<CodabarEncoding> encoding = new(() => new CodabarEncoding());

	/// <summary>
	/// Calculates the checksum character for a data string.
	/// </summary>
	/// <param name="data">The data string.</param>
	private static char GetChecksumCharacter(string data) {
		//Calculate the checksum
		var sum = data.Sum(ch => encoding.Value.GetCharacterIndex(ch));
		var checksum = sum % 16;
		// The second modulo maps a zero remainder to index 0 instead of 16, which has no entry.
		// Example: indexes summing to 35 give 35 % 16 = 3 and a check index of 13, which is '/'.
		var checkCharacterIndex = (16 - checksum) % 16;

		// The check index is always 0 to 15, so only the digits and the symbols - $ : / . + can be
		// chosen as check characters, never A to D.
		return encoding.Value.GetCharacter(checkCharacterIndex);
	}

	/// <summary>
	/// Converts a character to uppercase.
	/// </summary>
	/// <param name="ch">The character to convert.</param>
	/// <returns>The converted character.</returns>
	private static char ToUpperInvariant(char ch) => char.ToUpperInvariant(ch);

	/// <summary>
	/// Gets or sets a value indicating whether the start and stop characters are visible in the encoded data.
	/// </summary>
	/// <value>
	/// <c>true</c> if the start and stop characters are visible in the encoded data; otherwise, <c>false</c>.
	/// </value>
	public bool AreStartStopCharactersVisible {
		get => this.areStartStopCharactersVisible;
		set => this.SetProperty(ref this.areStartStopCharactersVisible, value);
	}

	/// <summary>
	/// Creates render data which will contain the instructions to render a barcode for the specified request.
	/// </summary>
	/// <param name="request">The request.</param>
	/// <returns>The render data which will contain the instructions to render a barcode.</returns>
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request);

		var value = request.Value;

		// Validate
		var validationResult = this.Validate(value);
		// Validate already rejects null and empty values, but checking the returned value as well
		// keeps the empty-value path out of the encoding loop.
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		var instructions = new List<LinearBarcodeSymbologyInstruction>();

		// The setters already store uppercase letters, so this only matters if the backing field
		// changes another way; AppendInstructions needs uppercase because the dictionary keys are
		// uppercase.
		var upperStartCharacter = ToUpperInvariant(this.StartCharacter);
		var upperStopCharacter = ToUpperInvariant(this.StopCharacter);

		// Add the start marker
		instructions.Add(
			this.AreStartStopCharactersVisible 
			? LinearBarcodeSymbologyInstruction.AlphaNumericControlCharacterStart 
			: LinearBarcodeSymbologyInstruction.ControlCharacterStart );
		encoding.Value.AppendInstructions(instructions, upperStartCharacter);
		instructions.Add(
			this.AreStartStopCharactersVisible
			? LinearBarcodeSymbologyInstruction.AlphaNumericControlCharacterEnd
			: LinearBarcodeSymbologyInstruction.ControlCharacterEnd );

		// Loop and optionally output characters
		foreach (var ch in value) {
			// Add the delimiter
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			// Each character is set off by one narrow space, giving bar, delimiter, bar across
			// every character boundary.
			instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
			// The characters are not case-folded here; the value has passed validation, so it
			// contains only digits and symbols, whose keys need no case change.
			encoding.Value.AppendInstructions(instructions, ch);
			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
		}

		// The check character sits after the data and before the stop character, and it is always
		// drawn as a control character, so it never appears in the human-readable text.
		if (this.IsChecksumEnabled) {
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
			instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
			instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

			// The checksum covers the start character, the data characters and the stop character.
			var checkCharacter = GetChecksumCharacter($"{upperStartCharacter}{value}{upperStopCharacter}");
			instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterStart);
			encoding.Value.AppendInstructions(instructions, checkCharacter);
			instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterEnd);
		}

		// Add the end marker
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterStart);
		instructions.Add(LinearBarcodeSymbologyInstruction.Space1);
		instructions.Add(LinearBarcodeSymbologyInstruction.DelimiterEnd);

		instructions.Add(
			this.AreStartStopCharactersVisible 
			? LinearBarcodeSymbologyInstruction.AlphaNumericControlCharacterStart 
			: LinearBarcodeSymbologyInstruction.ControlCharacterStart );
		encoding.Value.AppendInstructions(instructions, upperStopCharacter);
		instructions.Add(
			this.AreStartStopCharactersVisible
			? LinearBarcodeSymbologyInstruction.AlphaNumericControlCharacterEnd
			: LinearBarcodeSymbologyInstruction.ControlCharacterEnd );

		// The readable text shows the uppercase start and stop letters only when they are visible;
		// the check character is never included.
		var displayValue = this.AreStartStopCharactersVisible
			? $"{upperStartCharacter}{value}{upperStopCharacter}"
			: value;

		// Create the render data
		return this.CreateRenderDataCore(request, validationResult, instructions, displayValue, null);
	}

	/// <summary>
	/// Gets an example of a value which can be encoded by the symbology.
	/// </summary>
	public override string ExampleValue => "12345-678";

	/// <summary>
	/// Gets or sets a value indicating whether the control character checksum should be calculated and included.
	/// </summary>
	/// <value>
	/// <c>true</c> if the control character checksum should be calculated and included; otherwise, <c>false</c>.
	/// </value>
	public bool IsChecksumEnabled {
		get => this.isChecksumEnabled;
		set => this.SetProperty(ref this.isChecksumEnabled, value);
	}

	/// <summary>
	/// Gets the name of the barcode symbology.
	/// </summary>
	public override string Name => "Codabar";

	/// <summary>
	/// Gets or sets the start character.
	/// </summary>
	/// <value>
	/// The start character to be encoded. It must be one of A, B, C, or D.
	/// </value>
	public char StartCharacter {
		get => this.startCharacter;
		set {
			// Lowercase a to d are accepted and stored as uppercase, so the getter always returns
			// A, B, C or D.
			var valueCheck = ToUpperInvariant(value);
			if (!CodabarEncoding.IsStartStopCharacter(valueCheck))
				throw new ArgumentException("Start character must be one of A, B, C, or D.", nameof(value));

			this.SetProperty(ref this.startCharacter, valueCheck);
		}
	}

	/// <summary>
	/// Gets or sets the stop character.
	/// </summary>
	/// <value>
	/// The stop character to be encoded. It must be one of A, B, C, or D.
	/// </value>
	public char StopCharacter {
		get => this.stopCharacter;
		set {
			// Lowercase a to d are accepted and stored as uppercase, so the getter always returns
			// A, B, C or D.
			var valueCheck = ToUpperInvariant(value);
			if (!CodabarEncoding.IsStartStopCharacter(valueCheck))
				throw new ArgumentException("Stop character must be one of A, B, C, or D.", nameof(value));

			this.SetProperty(ref this.stopCharacter, valueCheck);
		}
	}

	/// <summary>
	/// Validates that a value may be encoded by the symbology.
	/// </summary>
	/// <param name="value">The value to validate.</param>
	/// <returns>The result of the validation.</returns>
	public override BarcodeValidationResult Validate(string? value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");

		// The comparison is against the uppercase form, and IsCharacterValid rejects A to D in
		// either case, so start or stop letters inside the data are refused. Only A to D can be
		// case-folded into a match, so lowercase input fails on its own for any other reason.
		var invalidChar = value.FirstOrDefault(s => !encoding.Value.IsCharacterValid(char.ToUpperInvariant(s)));
		if (!value.All(s => encoding.Value.IsCharacterValid(char.ToUpperInvariant(s))))
			return BarcodeValidationResult.Error(value, $"The {this.Name} symbology does not support encoding the character '{invalidChar}' (U+{(int)invalidChar:X4}).");

		return BarcodeValidationResult.Success(value);
	}

	/// <summary>
	/// Gets or sets the ratio of wide to narrow bars and spaces.
	/// </summary>
	/// <value>
	/// The ratio of wide to narrow bars and spaces. The default is 2.
	/// </value>
	public double WideToNarrowRatio {
		get => this.wideToNarrowRatio;
		// The value is stored without bounds checks; GetModulesWidth returns it as-is for every
		// wide element, so a ratio of 1 or less makes wide elements no wider than narrow ones.
		set => this.SetProperty(ref this.wideToNarrowRatio, value);
	}

	/// <summary>
	/// Gets the width of rendered modules based on the specified count of modules.
	/// </summary>
	/// <param name="moduleCount">The number of modules (must be 0, 1, or 2).</param>
	/// <exception cref="ArgumentOutOfRangeException">
	/// Thrown when <paramref name="moduleCount"/> is not 0, 1, or 2.
	/// </exception>
	protected override double GetModulesWidth(int moduleCount) => moduleCount switch {
		0 => 0,
		1 => 1,
		2 => this.WideToNarrowRatio,
		_ => throw new ArgumentOutOfRangeException(nameof(moduleCount)),
	};
}
