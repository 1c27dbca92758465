using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.UI.Avalonia.Controls.Barcodes.Implementation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Barcodes;

/// <summary>
/// Represents the Code 93 symbology that can be rendered with a barcode.
/// </summary>
/// <remarks>
/// See <a href="https://en.wikipedia.org/wiki/Code_93">Code 93 on Wikipedia</a>
/// </remarks>
public class Code93Symbology : LinearBarcodeSymbologyBase {
	/// <summary>
	/// Lazily-initialized, global cache.
	/// </summary>
	private static readonly Lazy<Code93Cache> cache = new Lazy<Code93Cache>(() => new Code93Cache());
	
	internal const char ShiftDollar = '\u0080';
	internal const char ShiftPercent = '\u0081';
	internal const char ShiftSlash = '\u0082';
	internal const char ShiftPlus = '\u0083';
	
	private bool areStartStopCharactersVisible;
	
	/// <summary>
	/// Contains cached state.
	/// </summary>
	private class Code93Cache {
		private readonly Dictionary<char, uint> entries;
		private readonly char[] indicesToCharacters;
		
		/// <summary>
		/// Packs the character's index into bits 12 and up, and six element widths into bits 0-11,
		/// two bits each, stored minus one so widths 1-4 fit. For '0' (1,3,1,1,1,2) the low bits
		/// are 0b00_10_00_00_00_01 = 0x201. The widths of every entry add up to 9 modules.
		/// </summary>
		private static uint CreateEntry(byte encoded, byte b1, byte s1, byte b2, byte s2, byte b3, byte s3) {
			// Each value is 1-based
			var value = (ushort)(((b1 - 1) << 10) |
				((s1 - 1) << 8) |
				((b2 - 1) << 6) |
				((s2 - 1) << 4) |
				((b3 - 1) << 2) |
				((s3 - 1) << 0));
			
			return (uint)(encoded << 12) | value;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Code93Cache"/> class.
		/// </summary>
		public Code93Cache() {
			this.entries = new Dictionary<char, uint>() {
				/* 0  */ ['0'] = CreateEntry(encoded: 0, b1: 1, s1: 3, b2: 1, s2: 1, b3: 1, s3: 2),
				/* 1  */ ['1'] = CreateEntry(encoded: 1, b1: 1, s1: 1, b2: 1, s2: 2, b3: 1, s3: 3),
				/* 2  */ ['2'] = CreateEntry(encoded: 2, b1: 1, s1: 1, b2: 1, s2: 3, b3: 1, s3: 2),
				/* 3  */ ['3'] = CreateEntry(encoded: 3, b1: 1, s1: 1, b2: 1, s2: 4, b3: 1, s3: 1),
				/* 4  */ ['4'] = CreateEntry(encoded: 4, b1: 1, s1: 2, b2: 1, s2: 1, b3: 1, s3: 3),
				/* 5  */ ['5'] = CreateEntry(encoded: 5, b1: 1, s1: 2, b2: 1, s2: 2, b3: 1, s3: 2),
				/* 6  */ ['6'] = CreateEntry(encoded: 6, b1: 1, s1: 2, b2: 1, s2: 3, b3: 1, s3: 1),
				/* 7  */ ['7'] = CreateEntry(encoded: 7, b1: 1, s1: 1, b2: 1, s2: 1, b3: 1, s3: 4),
				/* 8  */ ['8'] = CreateEntry(encoded: 8, b1: 1, s1: 3, b2: 1, s2: 2, b3: 1, s3: 1),
				/* 9  */ ['9'] = CreateEntry(encoded: 9, b1: 1, s1: 4, b2: 1, s2: 1, b3: 1, s3: 1),
				/* A  */ ['A'] = CreateEntry(encoded: 10, b1: 2, s1: 1, b2: 1, s2: 1, b3: 1, s3: 3),
				/* B  */ ['B'] = CreateEntry(encoded: 11, b1: 2, s1: 1, b2: 1, s2: 2, b3: 1, s3: 2),
				/* C  */ ['C'] = CreateEntry(encoded: 12, b1: 2, s1: 1, b2: 1, s2: 3, b3: 1, s3: 1),
				/* D  */ ['D'] = CreateEntry(encoded: 13, b1: 2, s1: 2, b2: 1, s2: 1, b3: 1, s3: 2),
				/* E  */ ['E'] = CreateEntry(encoded: 14, b1: 2, s1: 2, b2: 1, s2: 2, b3: 1, s3: 1),
				/* F  */ ['F'] = CreateEntry(encoded: 15, b1: 2, s1: 3, b2: 1, s2: 1, b3: 1, s3: 1),
				/* G  */ ['G'] = CreateEntry(encoded: 16, b1: 1, s1: 1, b2: 2, s2: 1, b3: 1, s3: 3),
				/* H  */ ['H'] = CreateEntry(encoded: 17, b1: 1, s1: 1, b2: 2, s2: 2, b3: 1, s3: 2),
				/* I  */ ['I'] = CreateEntry(encoded: 18, b1: 1, s1: 1, b2: 2, s2: 3, b3: 1, s3: 1),
				/* J  */ ['J'] = CreateEntry(encoded: 19, b1: 1, s1: 2, b2: 2, s2: 1, b3: 1, s3: 2),
				/* K  */ ['K'] = CreateEntry(encoded: 20, b1: 1, s1: 3, b2: 2, s2: 1, b3: 1, s3: 1),
				/* L  */ ['L'] = CreateEntry(encoded: 21, b1: 1, s1: 1, b2: 1, s2: 1, b3: 2, s3: 3),
				/* M  */ ['M'] = CreateEntry(encoded: 22, b1: 1, s1: 1, b2: 1, s2: 2, b3: 2, s3: 2),
				/* N  */ ['N'] = CreateEntry(encoded: 23, b1: 1, s1: 1, b2: 1, s2: 3, b3: 2, s3: 1),
				/* O  */ ['O'] = CreateEntry(encoded: 24, b1: 1, s1: 2, b2: 1, s2: 1, b3: 2, s3: 2),
				/* P  */ ['P'] = CreateEntry(encoded: 25, b1: 1, s1: 3, b2: 1, s2: 1, b3: 2, s3: 1),
				/* Q  */ ['Q'] = CreateEntry(encoded: 26, b1: 2, s1: 1, b2: 2, s2: 1, b3: 1, s3: 2),
				/* R  */ ['R'] = CreateEntry(encoded: 27, b1: 2, s1: 1, b2: 2, s2: 2, b3: 1, s3: 1),
				/* S  */ ['S'] = CreateEntry(encoded: 28, b1: 2, s1: 1, b2: 1, s2: 1, b3: 2, s3: 2),
				/* T  */ ['T'] = CreateEntry(encoded: 29, b1: 2, s1: 1, b2: 1, s2: 2, b3: 2, s3: 1),
				/* U  */ ['U'] = CreateEntry(encoded: 30, b1: 2, s1: 2, b2: 1, s2: 1, b3: 2, s3: 1),
				/* V  */ ['V'] = CreateEntry(encoded: 31, b1: 2, s1: 2, b2: 2, s2: 1, b3: 1, s3: 1),
				/* W  */ ['W'] = CreateEntry(encoded: 32, b1: 1, s1: 1, b2: 2, s2: 1, b3: 2, s3: 2),
				/* X  */ ['X'] = CreateEntry(encoded: 33, b1: 1, s1: 1, b2: 2, s2: 2, b3: 2, s3: 1),
				/* Y  */ ['Y'] = CreateEntry(encoded: 34, b1: 1, s1: 2, b2: 2, s2: 1, b3: 2, s3: 1),
				/* Z  */ ['Z'] = CreateEntry(encoded: 35, b1: 1, s1: 2, b2: 3, s2: 1, b3: 1, s3: 1),
				/* -  */ ['-'] = CreateEntry(encoded: 36, b1: 1, s1: 2, b2: 1, s2: 1, b3: 3, s3: 1),
				/* .  */ ['.'] = CreateEntry(encoded: 37, b1: 3, s1: 1, b2: 1, s2: 1, b3: 1, s3: 2),
				/*    */ [' '] = CreateEntry(encoded: 38, b1: 3, s1: 1, b2: 1, s2: 2, b3: 1, s3: 1),
				/* $  */ ['$'] = CreateEntry(encoded: 39, b1: 3, s1: 2, b2: 1, s2: 1, b3: 1, s3: 1),
				/* /  */ ['/'] = CreateEntry(encoded: 40, b1: 1, s1: 1, b2: 2, s2: 1, b3: 3, s3: 1),
				/* +  */ ['+'] = CreateEntry(encoded: 41, b1: 1, s1: 1, b2: 3, s2: 1, b3: 2, s3: 1),
				/* %  */ ['%'] = CreateEntry(encoded: 42, b1: 2, s1: 1, b2: 1, s2: 1, b3: 3, s3: 1),
				/* \q (SHIFT DOLLAR)  */ [ShiftDollar] = CreateEntry(encoded: 43, b1: 1, s1: 2, b2: 1, s2: 2, b3: 2, s3: 1),
				/* \? (SHIFT PERCENT)  */ [ShiftPercent] = CreateEntry(encoded: 44, b1: 3, s1: 1, b2: 2, s2: 1, b3: 1, s3: 1),
				/* \/ (SHIFT SLASH)  */ [ShiftSlash] = CreateEntry(encoded: 45, b1: 3, s1: 1, b2: 1, s2: 1, b3: 2, s3: 1),
				/* \+ (SHIFT PLUS)  */ [ShiftPlus] = CreateEntry(encoded: 46, b1: 1, s1: 2, b2: 2, s2: 2, b3: 1, s3: 1),
				/* *  */ ['*'] = CreateEntry(encoded: 47, b1: 1, s1: 1, b2: 1, s2: 1, b3: 4, s3: 1)
			};
			
			// Build the reverse lookup table
			this.indicesToCharacters = new char[entries.Count];
			// Every index 0-47 appears once, so the 48-slot table is filled completely. The bounds
			// check only guards against an index past the table.
			foreach ((char c, uint v) in entries) {
				byte i = (byte)(v >> 12);
				if (i < this.indicesToCharacters.Length)
					this.indicesToCharacters[i] = c;
			}
		}
			
		/// <summary>
		/// Appends the room needed to output the specified character to the list of instructions.
		/// </summary>
		/// <param name="output">The output to write to.</param>
		/// <param name="ch">The character to encode.</param>
		public void AppendCharacter(IList<LinearBarcodeSymbologyInstruction> output, char ch) {
			if (!this.entries.TryGetValue(ch, out var entry))
				throw new ArgumentException($"Character '{ch}' (U+{(int)ch:X4}) is not supported in this symbology.", nameof(ch));
			
			// To maximize the performance of this code, use a technique where we pre-store encoding data
			// for each character so we don't have significant branching in a time-sensitive area of
			// code.  Such techniques are used all over the place to achieve extremely fast conversions
			// (e.g. convert/revert endian-ness, manipulate bits and bytes, etc.).

			var parity = (ushort)(entry & 0b1111_11111111);
			var isBar = true;  // Initial state is a bar
			// Reads the widths from the most significant pair down, alternating bar, space, bar,
			// space, bar, space. Each character therefore starts with a bar and ends with a space.
			for (var shr = 10; shr >= 0; shr -= 2) {
				var width = ((parity >> shr) & 0b11) + 1;  // width is stored as a 1-based number, e.g. 0 encodes 1

				if (isBar) {
					var output2 = width switch {
						1 => LinearBarcodeSymbologyInstruction.Bar1,
						2 => LinearBarcodeSymbologyInstruction.Bar2,
						3 => LinearBarcodeSymbologyInstruction.Bar3,
						4 => LinearBarcodeSymbologyInstruction.Bar4,
						_ => throw new InvalidOperationException()
					};
					output.Add(output2);
				}
				else {
					var output2 = width switch {
						1 => LinearBarcodeSymbologyInstruction.Space1,
						2 => LinearBarcodeSymbologyInstruction.Space2,
						3 => LinearBarcodeSymbologyInstruction.Space3,
						4 => LinearBarcodeSymbologyInstruction.Space4,
						_ => throw new InvalidOperationException()
					};
					output.Add(output2);
				}

				isBar = !isBar;
			}
		}
			
		/// <summary>
		/// Appends the room needed to output the termination bar to the list of instructions.
		/// </summary>
		/// <param name="output">The output to write to.</param>
		public void AppendTerminationBar(IList<LinearBarcodeSymbologyInstruction> output) {
			// A single closing bar after the stop '*' ends the symbol on a bar, because the last
			// element of '*' is a space.
			output.Add(LinearBarcodeSymbologyInstruction.Bar1);
		}
		
		/// <summary>
		/// Returns the character at the specified index.
		/// </summary>
		/// <param name="index">The index to lookup.</param>
		/// <returns>The character.</returns>
		public char GetCharacterByIndex(int index) {
			if (0 <= index && index < this.indicesToCharacters.Length)
				return this.indicesToCharacters[index];
			
			// Only indices 0-47 are valid. The check-digit sums are reduced modulo 47, so they
			// always land in this range.
			throw new ArgumentException($"Index '{index}' is not valid for this symbology.", nameof(index));
		}
			
		/// <summary>
		/// Returns the index value for the specified character.
		/// </summary>
		/// <param name="ch">The character to look up.</param>
		/// <returns>The char's encoded index value.</returns>
		public byte GetIndexByCharacter(char ch)
			=> this.entries.TryGetValue(ch, out var entry) ? (byte)(entry >> 12) : throw new ArgumentException($"Character '{ch}' (U+{(int)ch:X4}) is not supported in this symbology.", nameof(ch));
		
		/// <summary>
		/// Gets whether the specified char is supported by this symbology.
		/// </summary>
		/// <param name="ch">The character to check.</param>
		/// <returns>If the character is supported, <see langword="true"/>; otherwise, <see langword="false"/>.</returns>
		public bool IsCharacterSupported(char ch)
			=> this.entries.ContainsKey(ch) && ch != '*';
		
		/// <summary>
		/// Returns the number of characters supported by this symbology.
		/// </summary>
		/// <returns>The character count.</returns>
		public int CharacterCount
			=> this.entries.Count - 1;  // The asterisk character is considered a termination bar
	}
	
	/// <summary>
	/// Gets whether the start and stop control characters are visible in the human readable text.
	/// </summary>
	/// <value><see langword="true"/> if the start and stop control characters are visible in the human readable text; otherwise, <see langword="false"/>.</value>
	public bool AreStartStopCharactersVisible {
		get => this.areStartStopCharactersVisible;
		set => base.SetProperty(ref this.areStartStopCharactersVisible, value, nameof(AreStartStopCharactersVisible));
	}
	
	/// <summary>
	/// Calculates check digits for a message as per the original AIM specification.
	/// </summary>
	/// <param name="value">The value to calculate check digits for.</param>
	private static (char digit1, char digit2) CalculateCheckDigits(string value) {
		// Calculate C (check digit character #1)
		var cSum = 0;  // Sum of weighted values
		var weight = 1;  // Weights start at 1 and are 20 max
		for (var j = value.Length - 1; j >= 0; --j) {  // Iterate backwards per the spec
			// Weights run 1 to 20 from the last character back, then wrap to 1. For "AB": B(11)*1
			// + A(10)*2 = 31, and 31 % 47 = 31 gives 'V'.
			cSum += cache.Value.GetIndexByCharacter(value[j]) * weight;
			++weight;
			if (weight > 20)
				weight = 1;
		}
		// The sum is reduced modulo 47, so the result always falls inside the 48-entry reverse
		// table.
		var encodedC = cSum % 47;
		var digit1 = cache.Value.GetCharacterByIndex(encodedC);

		// Calculate K (check digit character #2)
		var kSum = encodedC;
		// K counts C as its last character at weight 1, since kSum starts at encodedC. The
		// characters then take weights 2 to 15 and wrap to 1. For "AB": 31 + B(11)*2 + A(10)*3 =
		// 83, and 83 % 47 = 36 gives '-'.
		weight = 2;  // Weights start at 2 and are 15 max
		for (var i = value.Length - 1; i >= 0; --i) {  // Iterate backwards per the spec
			kSum += cache.Value.GetIndexByCharacter(value[i]) * weight;
			++weight;
			if (weight > 15)
				weight = 1;
		}
		var encodedK = kSum % 47;
		var digit2 = cache.Value.GetCharacterByIndex(encodedK);

		return (digit1, digit2);
	}

	/// <inheritdoc />
	public override BarcodeRenderData CreateRenderData(BarcodeEncodingRequest request) {
		ArgumentNullException.ThrowIfNull(request, nameof(request));
		
		var value = request.Value;
		var validationResult = Validate(value);
		if (!validationResult.IsValid || string.IsNullOrEmpty(validationResult.Value))
			return this.CreateRenderDataForValidationError(request, validationResult);

		// Create encoding instructions
		var instructions = new List<LinearBarcodeSymbologyInstruction>();
		// The start '*' gets its own start and end markers, so its caption can be shown or hidden
		// apart from the message.
		instructions.Add(this.AreStartStopCharactersVisible ? LinearBarcodeSymbologyInstruction.HumanReadableStartControlCharacterStart : LinearBarcodeSymbologyInstruction.HumanNonReadableStartControlCharacterStart);  // * = Visible or invisible start controlled character
		cache.Value.AppendCharacter(instructions, '*');
		instructions.Add(this.AreStartStopCharactersVisible ? LinearBarcodeSymbologyInstruction.HumanReadableStartControlCharacterEnd : LinearBarcodeSymbologyInstruction.HumanNonReadableStartControlCharacterEnd);	// * = Visible or invisible start controlled character
		
		// The check digits are computed over the preprocessed characters, because those are the
		// ones actually encoded.
		var checkDigitCalculationText = new StringBuilder(value.Length);
		// The raw value is encoded here rather than validationResult.Value. Each character is
		// preprocessed on its own, so its marker pair spans everything it expands to.
		foreach (var ch in value) {
			var preprocessedCh = this.PreprocessCharacter(ch);
			
			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterStart);
			// An override of PreprocessCharacter may return several characters for one input. All
			// of them sit inside one encoded-character group, and each one counts toward the check
			// digits.
			foreach (var ch2 in preprocessedCh) {  // First character can expand to multiple
				checkDigitCalculationText.Append(ch2);
				
				cache.Value.AppendCharacter(instructions, ch2);
			}
			
			instructions.Add(LinearBarcodeSymbologyInstruction.EncodedCharacterEnd);
		}
		
		// Add check digits
		var (digit1, digit2) = CalculateCheckDigits(checkDigitCalculationText.ToString());
		
		instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterStart);
		cache.Value.AppendCharacter(instructions, digit1);
		instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterEnd);
		instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterStart);
		cache.Value.AppendCharacter(instructions, digit2);
		instructions.Add(LinearBarcodeSymbologyInstruction.ControlCharacterEnd);
		
		instructions.Add(this.AreStartStopCharactersVisible ? LinearBarcodeSymbologyInstruction.HumanReadableStartControlCharacterStart : LinearBarcodeSymbologyInstruction.HumanNonReadableStartControlCharacterStart);  // * = Visible or invisible start controlled character
		cache.Value.AppendCharacter(instructions, '*');
		instructions.Add(this.AreStartStopCharactersVisible ? LinearBarcodeSymbologyInstruction.HumanReadableStartControlCharacterEnd : LinearBarcodeSymbologyInstruction.HumanNonReadableStartControlCharacterEnd);  // * = Visible or invisible start controlled character
		
		cache.Value.AppendTerminationBar(instructions);
		
		// The caption shows the value as supplied, not the preprocessed value, wrapped in
		// asterisks only when start and stop are visible.
		var displayValue = this.AreStartStopCharactersVisible ? $"*{value}*" : value;
		return this.CreateRenderDataCore(request, validationResult, instructions, displayValue, null);
	}

	/// <inheritdoc />
	public override string ExampleValue => "ABC-123";
	
	/// <inheritdoc />
	public override string Name => "Code 93";
	
	/// <summary>
	/// Preprocesses an actual character to its preferred character representation before encoding.
	/// </summary>
	/// <param name="ch">The character to preprocess.</param>
	/// <returns>The preprocessed characters.</returns>
	/// <remarks>
	/// This method explicitly doesn't modify the human readable text passed into the method by
	/// <see cref="CreateRenderData"/> since it reports the original text exactly as suppled.
	/// </remarks>
	protected virtual string PreprocessCharacter(char ch)
		=> ch.ToString().ToUpperInvariant();
	
	/// <inheritdoc />
	public override BarcodeValidationResult Validate(string? value) {
		if (string.IsNullOrEmpty(value))
			return BarcodeValidationResult.Error(value, "Value cannot be null or empty.");
		
		// Preprocessing may change or drop characters, so it can come out empty even when the
		// input is not.
		var valuePreprocessed = string.Concat(value.Select(this.PreprocessCharacter));
		if (string.IsNullOrEmpty(valuePreprocessed))
			return BarcodeValidationResult.Error(valuePreprocessed, "Preprocessed value cannot be null or empty.");
		
		// Check for unsupported characters
		var invalidChar = value.FirstOrDefault(ch => !cache.Value.IsCharacterSupported(ch));
		var invalidCharPreprocessed = valuePreprocessed.FirstOrDefault(ch => !cache.Value.IsCharacterSupported(ch));
		
		// Raw text that only becomes valid after preprocessing, such as lowercase letters, yields
		// a warning carrying the preprocessed value rather than an error.
		if (!value.All(cache.Value.IsCharacterSupported)) {
			if (!valuePreprocessed.All(cache.Value.IsCharacterSupported))  // Not supported even after preprocessing
				return BarcodeValidationResult.Error(value, $"The {Name} symbology does not support encoding the character '{invalidChar}' (U+{(int)invalidChar:X4}).");
			
			return BarcodeValidationResult.Warning(valuePreprocessed, $"The {Name} symbology does not support encoding the character '{invalidChar}' (U+{(int)invalidChar:X4}) in its raw form, but it is encodable after preprocessing.");
		}
		else if (!valuePreprocessed.All(cache.Value.IsCharacterSupported))
			return BarcodeValidationResult.Error(valuePreprocessed, $"The {Name} symbology does not support encoding the character '{invalidCharPreprocessed}' (U+{(int)invalidCharPreprocessed:X4}) that is present after preprocessing.");
			
		return BarcodeValidationResult.Success(valuePreprocessed);
	}

}
